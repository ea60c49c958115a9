/*
 * Callback that receives an expand box's new state after a click.
 */
namespace SpaceClaimAddIn.UI
{
	public delegate void ExpandBoxClickedHandler(bool state);
}
