/*
 * Connection state of a server. Vault's connect loop keeps going until the state is Connected.
 */
namespace SpaceClaimAddIn.Server
{
  enum eServerStatus
  {
    Connected,
    NotConnected,
    Connecting,
    Failed
  }
}
