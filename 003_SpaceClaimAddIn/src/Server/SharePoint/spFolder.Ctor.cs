/*
 * Creates the folder wrapper from a SharePoint folder, the server it came from, and the document
 * library that holds it.
 */
using Microsoft.SharePoint.Client;

namespace SpaceClaimAddIn.Server.SharePoint
{
    partial class spFolder
    {
        public spFolder(spServer server, Folder folder, List library)
        {
            ServerSP = server;
            mFolder = folder;
            Library = library;
        }
    }
}
