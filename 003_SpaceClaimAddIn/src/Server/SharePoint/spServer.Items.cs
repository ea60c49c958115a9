/*
 * Looks up files, their check-out and sync status, and library items on a SharePoint site through
 * the client object model. GetFileByRelativePath and GetListItems throw when the server is not
 * connected; GetFileStatuses marks entries Offline instead. A file's status combines who has it
 * checked out, how the time of its local copy in the draft folder compares with the server copy,
 * and what its Dependency field says about its contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.SharePoint.Client;
using Utils;

namespace SpaceClaimAddIn.Server.SharePoint
{
    partial class spServer
    {
        /// <summary>
        /// Internal name of the list field that holds a file's dependency text.
        /// </summary>
        private const string DependencyFieldName = "Dependency";

        internal IEnumerable<List> GetAllLibraries()
        {
            return Context.Web.Lists.Where(IsDocumentLibrary).ToArray();
        }

        /// <summary>
        /// A server-side failure in the lookup is rethrown as FileNotFoundException, which
        /// spFile.getDependencies turns into an spNoFile.
        /// </summary>
        public IFile GetFileByRelativePath(string relativeWebPath)
        {
            if (Status != eServerStatus.Connected)
                throw new ServerNotConnectedException();
            try
            {
                return new spFile(this, Context.Web.GetFileByServerRelativeUrl(relativeWebPath.MakeStartWithWebSeparator(true)));
            }
            catch (ServerException e)
            {
                throw new FileNotFoundException(e);
            }
        }

        /// <summary>
        /// Fills in the status of every file named by a key (a server-relative URL, with or without
        /// the leading '/').
        /// </summary>
        public void GetFileStatuses(Dictionary<string, IFileStatus> statuses)
        {
            // Keys are copied first because the loop writes into the same dictionary. A key such
            // as Docs/a%20b.scdoc is looked up as /Docs/a b.scdoc.
            foreach (var key in statuses.Keys.ToArray())
            {
                // The connection is checked for each key, so once it drops, every remaining key
                // becomes Offline.
                if (Status != eServerStatus.Connected)
                {
                    statuses[key] = new FileStatus(AccessType.Offline);
                    continue;
                }
                Microsoft.SharePoint.Client.File file;
                try
                {
                    file = Context.Web.GetFileByServerRelativeUrl("/" + key.Replace("%20", " ").TrimStart('/'));
                }
                catch (ServerException)
                {
                    statuses[key] = new FileStatus(AccessType.NotOnServer);
                    continue;
                }
                statuses[key] = getFileStatus(file);
            }
        }

        private FileStatus getFileStatus(Microsoft.SharePoint.Client.File file)
        {
            // Starts as not checked out, no local copy and online; each later step overrides only
            // what it finds.
            var status = new FileStatus(CheckedOutType.NotCheckedOut, VersionType.NoLocalCopy, AccessType.Online);
            var owner = file.CheckedOutByUser;
            if (owner != null)
            {
                var credential = Context.Credentials as NetworkCredential;
                // Without an explicit NetworkCredential, the current Windows user name stands for
                // the caller.
                var user = credential == null ? Environment.UserName : credential.UserName;
                status.CheckedOut = sameLogin(owner.LoginName, user) ? CheckedOutType.CheckedOutByYou : CheckedOutType.CheckedOutByOther;
                status.LockedBy = owner.Title;
            }

            var localFile = new System.IO.FileInfo(this.RelativeUrlToLocalPath(file.ServerRelativeUrl));
            if (localFile.Exists)
            {
                // Both times are cut to whole seconds first, so 10:00:00.700 and 10:00:00.000
                // count as the same version.
                var local = truncateToSeconds(localFile.LastWriteTimeUtc);
                var server = truncateToSeconds(file.TimeLastModified);
                status.Version = local == server ? VersionType.LatestVersion
                               : local > server ? VersionType.LocalIsNewer : VersionType.ServerIsNewer;
            }

            var item = file.ListItemAllFields;
            var dependency = item[DependencyFieldName] as string;
            // A blank field means unknown contents, NoDependency means a part, and any other value
            // means an assembly.
            status.Contents = string.IsNullOrWhiteSpace(dependency) ? ContentsType.Indefinite
                            : dependency == "NoDependency" ? ContentsType.Part : ContentsType.Assembly;
            status.ForceCheckout = item.ParentList.ForceCheckout;
            return status;
        }

        public IEnumerable<ILibraryItem> GetListItems(string folderRelativeUrl = null, bool includeFolders = false)
        {
            if (Status != eServerStatus.Connected)
                throw new ServerNotConnectedException();
            var libraries = GetAllLibraries();
            var query = spUtils.GetRecursiveQuery(includeFolders);
            // With a folder, only libraries whose root folder name matches the name taken from the
            // path are queried, and the query is scoped to that folder.
            if (!string.IsNullOrEmpty(folderRelativeUrl))
            {
                var libraryName = getLibraryNameByRelativePath(folderRelativeUrl);
                libraries = libraries.Where(l => l.RootFolder.Name.Equals(libraryName, StringComparison.OrdinalIgnoreCase));
                query.FolderServerRelativeUrl = folderRelativeUrl.MakeStartWithWebSeparator(true).MakeEndWithWebSeparator(false);
            }
            var result = new List<ILibraryItem>();
            foreach (var library in libraries)
            {
                try
                {
                    result.AddRange(library.GetItems(query).Select(castToSpLibraryItem));
                }
                catch (ServerException e)
                {
                    Log.Trace(e);
                }
            }
            return result;
        }

        private static bool sameLogin(string a, string b)
        {
            Func<string, string> name = s => (s ?? "").Substring((s ?? "").LastIndexOfAny(new[] { '\\', '|' }) + 1);
            return name(a).Equals(name(b), StringComparison.OrdinalIgnoreCase);
        }

        private static DateTime truncateToSeconds(DateTime time)
        {
            // Drops the sub-second ticks and marks the result as UTC without converting it, so
            // each time keeps its own clock value.
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        }
    }
}
