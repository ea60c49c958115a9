/*
 * Builds a file's version list, checks the file in, and reads the files it depends on.
 * Dependencies are stored as text in a note field on the file's list item, named by
 * DependencyFieldName. getDependencies reads that field, or uses getDependencyFromLocalFile when
 * the field is blank, and turns each entry into a server file. CheckIn writes dependencies, when
 * given, before checking the file in.
 */
using System;
using System.Linq;
using Utils;

namespace SpaceClaimAddIn.Server.SharePoint
{
    using SharePoint = Microsoft.SharePoint.Client;

    internal partial class spFile
    {
        public spFile(spServer server, SharePoint.File file)
            : base(file.ListItemAllFields, server)
        {
            mFile = file;
            ServerSP = server;
        }

        public string RelativeUrl
        {
            get { return mFile.ServerRelativeUrl; }
        }

        /// <summary>
        /// The earlier versions, oldest first, then the current one.
        /// </summary>
        public IFileVersion[] Versions
        {
            get
            {
                // A new array of wrappers is built on each read; a version made from the file
                // itself is appended after those from mFile.Versions.
                return mFile.Versions.Select(v => (IFileVersion)new spFileVersion(v, this))
                    .Concat(new[] { new spFileVersion(this) }).ToArray();
            }
        }

        public void CheckIn(string comment, IFile[] dependencyFiles = null, ContentsType type = ContentsType.Indefinite)
        {
            // Checked before any dependency change, so a disconnected server leaves the item
            // untouched.
            if (Server.Status != eServerStatus.Connected)
            {
                throw new ServerNotConnectedException();
            }
            if (dependencyFiles != null)
            {
                updateDependencies(dependencyFiles, type);
            }
            // A major check-in; the request only goes to the server with the ExecuteQuery that
            // follows.
            mFile.CheckIn(comment, SharePoint.CheckinType.MajorCheckIn);
            mFile.Context.ExecuteQuery();
        }

        private void createDependencyField()
        {
            var list = ParentList;
            // The field is added only if the parent list lacks one with this internal name, so
            // repeated calls add it once.
            if (!list.Fields.Any(f => f.InternalName == DependencyFieldName))
            {
                list.Fields.AddFieldAsXml("<Field Type='Note' Name='" + DependencyFieldName + "' DisplayName='" + DependencyFieldName + "' />",
                                   false, SharePoint.AddFieldOptions.AddFieldInternalNameHint);
                mFile.Context.ExecuteQuery();
            }
        }

        /// <summary>
        /// The files named by the Dependency field, or read from the document itself when the field
        /// is unknown; a file the server lacks is an spNoFile.
        /// </summary>
        private IFile[] getDependencies()
        {
            var value = mFile.ListItemAllFields[DependencyFieldName] as string;
            var urls = string.IsNullOrWhiteSpace(value) ? getDependencyFromLocalFile() : parseDependency(value);
            return (urls ?? new string[0]).Select(url =>
            {
                // Resolving against a placeholder base turns relative and absolute URLs alike into
                // a decoded server path: Docs/a%20b.scdoc becomes /Docs/a b.scdoc, and the host of
                // an absolute URL is dropped.
                url = Uri.UnescapeDataString(new Uri(new Uri("http://server/"), url).AbsolutePath);
                try
                {
                    return ServerSP.GetFileByRelativePath(url);
                }
                catch (FileNotFoundException)
                {
                    // A dependency missing on the server still appears in the result as an
                    // spNoFile for its path, so there is one result per entry read.
                    return new spNoFile(ServerSP, url);
                }
            }).ToArray();
        }
    }
}
