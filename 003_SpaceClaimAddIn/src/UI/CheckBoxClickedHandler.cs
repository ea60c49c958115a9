/*
 * Callback that receives a check box's new checked state after a click.
 */
namespace SpaceClaimAddIn.UI
{
    public delegate void CheckBoxClickedHandler(bool state);
}
