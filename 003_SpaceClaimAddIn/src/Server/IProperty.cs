/*
 * A typed name and value property that converts itself to the scCustomProperty form.
 */
using Utils.SpaceClaimDocument;

namespace SpaceClaimAddIn.Server
{
	interface IProperty
	{
		string Name { get; }
		ePropertyType Type { get; }
		object Value { get; }

		scCustomProperty ToScProperty();
    }
}
