/*
 * Check-out state of a server file as seen by the current user.
 */
namespace SpaceClaimAddIn.Server
{
  enum CheckedOutType
  {
    NotCheckedOut,
    CheckedOutByYou,
    CheckedOutByOther
  }
}
