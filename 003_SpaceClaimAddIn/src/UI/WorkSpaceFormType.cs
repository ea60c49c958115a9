/*
 * Chooses whether the workspace form is used to open or to save a document.
 */
namespace SpaceClaimAddIn.UI
{
  enum WorkSpaceFormType
  {
    Open,
    Save
  }
}
