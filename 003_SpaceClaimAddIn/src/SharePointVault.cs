/*
 * Maps local draft-folder paths to SharePoint library names and URLs, and creates folder chains on
 * the active SharePoint server. IsConnected reads the client context and credentials from
 * Addin.ActiveServer into the fields, so it has to succeed before CreateFolder touches
 * mClientContext. CreateFolder calls it first and returns silently when there is no connected
 * SharePoint server. The path helpers remove ServerSettings.DraftFolder from the path and swap
 * backslashes for slashes, so a path under the draft folder becomes a server-side URL.
 */
using System;
using System.IO;
using Microsoft.SharePoint.Client;
using SpaceClaimAddIn.Server;
using SpaceClaimAddIn.Server.SharePoint;
using System.Collections.Generic;


namespace SpaceClaimAddIn {

    class SharePointVault {

        private string mUserName;

        private string mServerLocation;

        private string mPassword;

        /// <summary>
        /// Assigned only in IsConnected; CreateFolder relies on it being filled there.
        /// </summary>
        private ClientContext mClientContext;

        /// <summary>
        /// Check whether an activated SharePoint server is selected.
        /// </summary>
        /// <returns></returns>
        public bool IsConnected() {
            // The cached fields are refreshed on every call, so they follow whichever server is
            // active right now.
            if (Addin.ActiveServer != null) {
                if (Addin.ActiveServer.Status == eServerStatus.Connected) {
                    var spServer = Addin.ActiveServer as spServer;
                    if (spServer != null) {
                        mClientContext = spServer.Context;
                        mUserName = Addin.ActiveServer.GetCredential().UserName;
                        mPassword = Addin.ActiveServer.GetCredential().Password;
                        mServerLocation = Addin.ActiveServer.RelativeUrl;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Obsolete
        /// </summary>
        /// <param name="serverLocation"></param>
        /// <param name="userName"></param>
        public void GetConnectionInfo(out string serverLocation, out string userName) {
            // Returns whatever IsConnected or Connect last stored; both are null before either has
            // run.
            serverLocation = mServerLocation;
            userName = mUserName;
        }

        /// <summary>
        /// Obsolete
        /// </summary>
        /// <param name="serverLocation"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Connect(string serverLocation, string userName, string password) {
            // Only records the values; nothing is contacted, so the result is always true.
            mPassword = password;
            mUserName = userName;
            mServerLocation = serverLocation;
            return true;
        }
        public void CreateFolder(string folderPath) {
            if (!IsConnected()) {
                return;
            }
            var serverSettings = Addin.Settings.GetServerSettingsByFile(folderPath);

            string folderUrl = FilePathToFileUrl(serverSettings, folderPath);
            // Forces exactly one trailing slash so the trimming loop below always removes whole
            // segments.
            folderUrl = folderUrl.TrimEnd(new char[] { '/' }) + "/";
            string libName = FilePathToLibraryName(serverSettings, folderPath);

            List<string> folders = new List<string>();
            while (folderUrl.Length > serverSettings.Location.Length + libName.Length + 1) {
                folders.Add(folderUrl);
                // The first Substring drops the trailing slash and the second cuts back to the end
                // of the parent segment.
                folderUrl = folderUrl.Substring(0, folderUrl.LastIndexOf("/"));
                folderUrl = folderUrl.Substring(0, folderUrl.LastIndexOf("/") + 1);
            }
            // Parents must be created before their children, so the list is reversed to run root
            // first.
            folders.Reverse();
            foreach (string folder in folders) {
                Microsoft.SharePoint.Client.Folder folderObj = mClientContext.Web.Folders.Add(folder);
                folderObj.Update();
            }
            // All queued folder additions go to the server in this single round trip.
            mClientContext.ExecuteQuery();
        }
        /// <summary>
        /// Converts file path (LibraryName/Root/Folders/SubFolders/LibraryName1/File.name ) to LibraryName1
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string FilePathToLibraryName(ServerSettings srvSettings, string filePath) {
            // "C:\Drafts\Docs\A\f.scdoc" with DraftFolder "C:\Drafts" gives "\Docs\A\f.scdoc",
            // then "Docs\A\f.scdoc", then "Docs": the first segment under the draft folder.
            string result = filePath.Replace(srvSettings.DraftFolder, "");
            result = result.TrimStart(new char[] { '/', '\\' });
            if (result.IndexOf("\\") >= 0)
                result = result.Substring(0, result.IndexOf("\\"));
            return result;
        }
        /// <summary>
        /// Converts local file path to relative url
        /// /LibraryName/Folders/SubFolders/file.name
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string FilePathToFileRelativeUrl(ServerSettings srvSettings, string filePath) {
            // "C:\Drafts\Docs\f.scdoc" becomes "/Docs/f.scdoc"; the leading slash is kept.
            string rel = filePath.Replace(srvSettings.DraftFolder, string.Empty);
            rel = rel.Replace("\\", "/");

            return rel;
        }
        /// <summary>
        /// converts path to file
        /// dir/test.png to http://host/dir/test.png
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string FilePathToFileUrl(ServerSettings srvSettings, string filePath) {
            string rel = filePath.Replace(srvSettings.DraftFolder, string.Empty);
            rel = rel.Replace("\\", "/");
            rel = srvSettings.Location.TrimEnd(new char[] { '/', '\\' }) + rel;
            return rel;
        }
        private string FilePathToRelativeFolderUrl(ServerSettings srvSettings, string filePath) {
            // Only the directory part is used and both ends are trimmed, so
            // "C:\Drafts\Docs\A\f.scdoc" yields "Docs/A".
            string relFolder = Path.GetDirectoryName(filePath).Replace(srvSettings.DraftFolder, string.Empty);
            relFolder = relFolder.Replace("\\", "/");
            relFolder = relFolder.Trim(new char[] { '/', '\\' });
            return relFolder;
        }


    }
}
