/*
 * Creates the spServer implementation of IServer for a location string.
 */
namespace SpaceClaimAddIn.Server.Factory
{
    class ServerFactory
    {
        public ServerFactory()
        {
        }

        public IServer GetServer(string location)
        {
            return new global::SpaceClaimAddIn.Server.SharePoint.spServer(location);
        }
    }
}
