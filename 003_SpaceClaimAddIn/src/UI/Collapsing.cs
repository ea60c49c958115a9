/*
 * Handler signature for a Collapsing event, which carries its own event args type.
 */
namespace SpaceClaimAddIn.UI
{
  delegate void CollapsingEventHandler(object sender, CollapsingEventArgs e);
}
