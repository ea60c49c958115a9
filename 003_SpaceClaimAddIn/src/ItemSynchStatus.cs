/*
 * Records how a single item ended up after synchronization: one of several success kinds, or a
 * warning.
 */
namespace SpaceClaimAddIn
{
  enum ItemSynchStatus
  {
    SuccessUploaded,
    SuccessDeleted,
    SuccessDownloaded,
    Warning
  }
}
