/*
 * Extension helpers over SharePoint folders: they list subfolders and files filtered by name
 * rules, upload a file over HTTP, and find the document library or list item a folder belongs to.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Microsoft.SharePoint.Client;
using Utils;

namespace SpaceClaimAddIn.Server.SharePoint
{
    static partial class spUtils
    {
        public static Folder[] GetAllFolders(Folder folder)
        {
            return folder.Folders.Where(f => isValid(f.Name)).ToArray();
        }

        public static File[] GetAllFiles(Folder folder)
        {
            return folder.Files.Where(isServerFile).ToArray();
        }

        /// <summary>
        /// Creates or replaces the file in the folder (HTTP PUT to the server) and returns it.
        /// </summary>
        public static File UploadFile(this Folder folder, string serverLocation, string name, System.IO.Stream content)
        {
            var serverRelativeUrl = folder.ServerRelativeUrl.MakeEndWithWebSeparator(false) + "/" + name;
            var url = new Uri(new Uri(serverLocation), serverRelativeUrl).AbsoluteUri;
            new FileClient().UploadFile(url, content, folder.Context.Credentials);
            return folder.Context.Web.GetFileByServerRelativeUrl(serverRelativeUrl);
        }

        public static List GetLibrary(this Folder folder, spServer server)
        {
            var url = folder.ServerRelativeUrl.MakeEndWithWebSeparator(true);
            // Returns the first library whose root folder URL is a prefix of the folder's URL,
            // ignoring case, or null when none is.
            return server.GetAllLibraries().FirstOrDefault(list =>
                url.StartsWith(list.RootFolder.ServerRelativeUrl.MakeEndWithWebSeparator(true), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The folder's item in the list; null for a library's root folder.
        /// </summary>
        public static ListItem ToListItem(this Folder folder, List list)
        {
            return folder.ListItemAllFields;
        }
    }
}
