/*
 * Handler signature for an Expanded event, which carries its own event args type.
 */
namespace SpaceClaimAddIn.UI
{
  delegate void ExpandedEventHandler(object sender, ExpandedEventArgs e);
}
