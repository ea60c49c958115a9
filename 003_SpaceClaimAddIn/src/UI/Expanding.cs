/*
 * Handler signature for an Expanding event, which carries its own event args type.
 */
namespace SpaceClaimAddIn.UI
{
  delegate void ExpandingEventHandler(object sender, ExpandingEventArgs e);
}
