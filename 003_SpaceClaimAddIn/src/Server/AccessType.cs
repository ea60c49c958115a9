/*
 * Tells whether a file can be reached on its server, or why it cannot. Vault builds these when a
 * lookup fails.
 */
namespace SpaceClaimAddIn.Server
{
  enum AccessType
  {
    Online,
    Offline,
    NotOnServer,
    NotInDraftFolder
  }
}
