/*
 * Summarizes how a whole synchronization run ended, from full success through cancellation to
 * failure.
 */
namespace SpaceClaimAddIn
{
  enum OverallSynchResult
  {
    CompleteSuccess,
    PartialSuccess,
    Cancelled,
    Failed
  }
}
