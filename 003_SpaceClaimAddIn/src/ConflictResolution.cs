/*
 * Lists the ways a conflict between a local copy and the server copy can be resolved.
 */
namespace SpaceClaimAddIn
{
  enum ConflictResolution
  {
    RemoveLocalCopy,
    UploadToServer,
    OverwriteLocalCopy,
    UpdateWithLocalVersion
  }
}
