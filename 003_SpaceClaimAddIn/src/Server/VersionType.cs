/*
 * Compares a local copy with the server version, including the case where no local copy exists.
 */
namespace SpaceClaimAddIn.Server
{
  enum VersionType
  {
    LatestVersion,
    ServerIsNewer,
    LocalIsNewer,
    NoLocalCopy
  }
}
