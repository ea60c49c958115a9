/*
 * Handler signature for a Collapsed event, which carries its own event args type.
 */
namespace SpaceClaimAddIn.UI
{

  delegate void CollapsedEventHandler(object sender, CollapsedEventArgs e);
}
