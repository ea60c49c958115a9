/*
 * Translates between a server's items and files under the draft folder that the add-in's settings
 * assign to that server, and reads or sets the write times of those local files. The draft folder
 * is found by matching a settings entry's Location to the server's Name, so every path method here
 * depends on such an entry existing. GetLocalPath and RelativeUrlToLocalPath build local paths
 * from server-relative URLs, and LocalPathToRelativeUrl goes the other way. GetLastModifiedLocal
 * and UpdateLocalDate for a file trace failures rather than throw.
 */
using System;
using System.Linq;
using SharePoint = Microsoft.SharePoint.Client;
using System.IO;
using Utils;
using Utils.SpaceClaimDocument;

namespace SpaceClaimAddIn.Server
{
    internal static class Extensions
    {
        /// <summary>
        /// Returns null when no settings entry has a Location equal to the server's Name; the
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        public static ServerSettings GetSettings(this IServer server)
        {
            return Addin.Settings.ServersSettings.Where(setting => setting.Location == server.Name).FirstOrDefault();
        }

        public static string GetLocalPath(this IServer server)
        {
            var settings = GetSettings(server);
            return settings.DraftFolder;
        }

        public static string GetLocalPath(this IFolder folder)
        {
            var relativeUrl = folder.RelativeUrl;
            // Only %20 is decoded; any other percent escape stays literally in the local path.
            relativeUrl = relativeUrl.Replace("%20", " ");
            relativeUrl = relativeUrl.Replace('/', Path.DirectorySeparatorChar);
            return GetSettings(folder.Server).DraftFolder.MakeEndWithSeparator(true) + relativeUrl.MakeStartWithSeparator(false);
        }

        public static string GetLocalPath(this IFile file)
        {
            var relativeUrl = file.RelativeUrl;
            relativeUrl = relativeUrl.Replace("%20", " ");
            relativeUrl = relativeUrl.Replace('/', Path.DirectorySeparatorChar);
            return GetSettings(file.Server).DraftFolder.MakeEndWithSeparator(true) + relativeUrl.MakeStartWithSeparator(false);
        }

        public static string LocalPathToRelativeUrl(this IServer server, string localPath)
        {
            // Both strings are lowercased before the draft folder is cut out, so the result is all
            // lower case: C:\Drafts\Docs\A.scdoc with draft folder C:\Drafts gives \docs\a.scdoc,
            // then /docs/a.scdoc.
            var relativeUrl = localPath.ToLower().Replace(server.GetLocalPath().ToLower(), string.Empty);
            relativeUrl = relativeUrl.Replace("\\", "/");
            return relativeUrl;
        }

        public static string RelativeUrlToLocalPath(this IServer server, string relativeUrl)
        {
            var localPath = relativeUrl.Replace('/', Path.DirectorySeparatorChar).MakeStartWithSeparator(false);
            localPath = server.GetLocalPath().MakeEndWithSeparator(true) + localPath;
            return localPath;
        }

        /// <summary>
        /// Returns null both when the local copy is absent and when reading it fails, so callers
        /// cannot tell these cases apart.
        /// </summary>
        public static DateTime? GetLastModifiedLocal(this IFile file)
        {
            try
            {
                var localPath = file.GetLocalPath();
                var localFile = new System.IO.FileInfo(localPath);
                if (localFile.Exists)
                {
                    return localFile.LastWriteTimeUtc;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exp)
            {
                Log.Trace(exp);
                return null;
            }            
        }

        /// <summary>
        /// Stamps the local copy with the given UTC time, or with the server's last modified time
        /// when none is given; a missing local copy is left alone and errors are only traced.
        /// </summary>
        public static void UpdateLocalDate(this IFile file, DateTime? utcTime = null)
        {
            try
            {
                var localPath = file.GetLocalPath();
                var localFile = new System.IO.FileInfo(localPath);
                if (localFile.Exists)
                {
                    localFile.LastWriteTimeUtc = utcTime ?? file.TimeLastModifiedUtc;  
                }
            }
            catch (Exception exp)
            {
                Log.Trace(exp);
            }
        }

        /// <summary>
        /// Applies this version's creation time, converted to UTC, to the local copy of the file
        /// returned by LastVersion.
        /// </summary>
        public static void UpdateLocalDate(this IFileVersion version)
        {
            version.LastVersion.UpdateLocalDate(version.CreationDate.ToUniversalTime());
        }
    }
}
