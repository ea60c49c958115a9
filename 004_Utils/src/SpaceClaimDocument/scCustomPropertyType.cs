/*
 * Names four value kinds: text, true/false, number and date.
 */
namespace Utils.SpaceClaimDocument
{
    public enum scCustomPropertyType
    {
        Text,
        Bool,
        Number,
        Date
    }
}
