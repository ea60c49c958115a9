/*
 * FileStatus holds a file's check-out, version, access and contents state, and its constructors
 * fill different subsets of it. spFile wraps one SharePoint client File: it reads status through
 * the server, streams content with OpenBinaryDirect, checks out or discards a check-out after
 * confirming the server is connected, and uploads replacements through its parent folder.
 * Dependencies are stored in a "Dependency" field of the file's list item, either as
 * newline-separated paths relative to the file's folder or as one of two marker strings when there
 * are none. Writes to that field are attempted up to three times.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Utils;

using Utils.SpaceClaimDocument;
using System.Threading;

namespace SpaceClaimAddIn.Server.SharePoint
{
    using SharePoint = Microsoft.SharePoint.Client;

    internal class FileStatus :IFileStatus
    {
        public CheckedOutType CheckedOut
        {
            get;
            set;
        }

        public VersionType Version
        {
            get;
            set;
        }

        public AccessType Access
        {
            get;
            set;
        }

        public ContentsType Contents
        {
            get;
            set;
        }  

        public bool ForceCheckout
        {
            get;
            set;
        }

        public string LockedBy
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="checkType"></param>
        /// <param name="versionType"></param>
        /// <param name="accessType"></param>
        public FileStatus(CheckedOutType checkType, VersionType versionType, AccessType accessType)
        {
            CheckedOut = checkType;
            Version = versionType;
            Access = accessType;
            // Only this constructor sets Contents; the others leave it at the enum's default
            // value.
            Contents = ContentsType.Indefinite;
        }

        public FileStatus()
        {
        }

        /// <summary>
        /// Version is always set to NoLocalCopy here, while CheckedOut and Contents keep their
        /// default values.
        /// </summary>
        public FileStatus(AccessType accessType)
        {
            Access = accessType;
            Version = VersionType.NoLocalCopy;
        }

        public override string ToString()
        {
            // The fields are joined with two spaces: access first, then version, then check-out
            // state.
            return Access.ToString() + "  " + Version.ToString() + "  " + CheckedOut.ToString();
        }
    }

    internal partial class spFile : spLibraryItem, IFile
    {
        private const string DependencyFieldName = "Dependency";
        private const string DepSeparator = "\n";
        private const string NoDependency = "NoDependency";
        private const string OnlyInternalComponents = "OnlyInternalComponents";
        private SharePoint.File mFile;

        /// <summary>
        /// Asks the server about this one file by putting its server-relative URL into a dictionary
        /// with a null value, then reads back the value stored for that key. Any exception is
        /// logged and replaced by a default status of online, latest version, not checked out.
        /// </summary>
        public IFileStatus Status
        {
            get 
            {
                var defaultStatus = new FileStatus(CheckedOutType.NotCheckedOut, VersionType.LatestVersion, AccessType.Online);
                
                IFileStatus res;
                try
                {
                    var urlStatuses = new Dictionary<string, IFileStatus>();
                    urlStatuses.Add(mFile.ServerRelativeUrl, null);

                    Server.GetFileStatuses(urlStatuses);
                    res = urlStatuses.First().Value;
                    
                }
                catch (Exception ex)
                {
                    Utils.Log.Trace(ex);
                    res = defaultStatus;
                }

                return res;
            }
        }

        public spServer ServerSP { get; private set; }

        public IServer Server
        {
            get { return this.ServerSP; }
        }

        public string Name
        {
            get { return mFile.Name; }
        }

        public DateTime TimeLastModifiedUtc
        {
            get { return mFile.TimeLastModified; } // SharePoint DateTimes are already in UTC format
        }

        public IFile[] Dependencies
        {
            get { return getDependencies(); }
            // Only null is accepted; any array throws NotImplementedException. Null writes a
            // single space into the Dependency field after createDependencyField runs.
            set
            {
                if (value != null)
                {
                    throw new NotImplementedException();
                }
                createDependencyField();
                const int TryCount = 3;
                // Attempts 1 and 2 log the failure and wait 100 ms before retrying. A failure on
                // attempt 3 is rethrown with its original stack, and a success breaks out early.
                for (int i = 0; i < TryCount; ++i) try
                {                    
                    var li = mFile.ListItemAllFields;
                    li[DependencyFieldName] = " ";
                    li.Update();
                    mFile.Context.ExecuteQuery();
                    break;
                }
                catch (Exception ex)
                {
                    if(i == TryCount - 1)
                    {
                        throw;
                    }
                    Log.Trace("set Dependency Exception");
                    Log.Trace(ex);
                    Thread.Sleep(100);
                }
            }
        }

        public IFolder ParentFolder
        {
            get
            {
                // The parent URL is the file URL minus the file name, keeping the trailing slash.
                // For example, "/sites/a/Docs/part.scdoc" with the name "part.scdoc" gives
                // "/sites/a/Docs/". A new spFolder is built on every read.
                var parentFolderUrl = mFile.ServerRelativeUrl.Substring(0, mFile.ServerRelativeUrl.Length - mFile.Name.Length);
                var parentFolder = ServerSP.Context.Web.GetFolderByServerRelativeUrl(parentFolderUrl.MakeStartWithWebSeparator(true));
                return new spFolder(ServerSP, parentFolder, ParentList);
            }
        }

        public SharePoint.File NativeFile
        {
            get { return mFile; }
        }

        public Stream FileStream
        {
            get
            {
                try
                {
                    // Pending requests on the shared context are sent first. A failure there is
                    // only logged, and the download is still attempted.
                    ServerSP.Context.ExecuteQuery();
                } catch (Exception e)
                {
                    Log.Trace(e);
                }
                // The caller owns the returned stream; getDependencyFromLocalFile disposes it with
                // a using block.
                SharePoint.FileInformation fileInfo = SharePoint.File.OpenBinaryDirect(ServerSP.Context, mFile.ServerRelativeUrl);
                return fileInfo.Stream;
            }
        }

        public void Update(Stream fileStream)
        {
            // Uploads the new content under the same name into the parent folder, then keeps the
            // file object returned by that upload.
            mFile = (ParentFolder.UploadFile(mFile.Name, fileStream) as spFile).mFile;
        }    

        public void UpdateDependency(IFile[] dependencyFiles, ContentsType type)
        {
            if (Server.Status != eServerStatus.Connected)
            {
                throw new ServerNotConnectedException();
            }

            updateDependencies(dependencyFiles,type);
        }

        public void CheckOut()
        {
            if (Server.Status != eServerStatus.Connected)
            {
                throw new ServerNotConnectedException();
            }

            // The check-out is queued on the client context and sent at once with ExecuteQuery, so
            // a server refusal throws here.
            mFile.CheckOut();
            mFile.Context.ExecuteQuery();
        }

        public void DiscardCheckOut()
        {
            if (Server.Status != eServerStatus.Connected)
            {
                throw new ServerNotConnectedException();
            }

            mFile.UndoCheckOut();
            mFile.Context.ExecuteQuery();
        }

        /// <summary>
        /// Downloads the file to a temporary path, reads it as a SpaceClaim document and turns its
        /// dependency records into server-relative URLs. On any failure it logs and returns null.
        /// The temporary file is deleted in the finally block.
        /// </summary>
        private string[] getDependencyFromLocalFile()
        {
            string[] dependencies = null;
            string path = System.IO.Path.GetTempFileName();
            try
            {
                var fClient = new FileClient();
                using (var source = FileStream)
                    fClient.SaveFile(source, path);
                using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Open))
                {
                    var document = new scSpaceClaimDocument(stream, false);
                    dependencies = parseDependency(document.Dependencies);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Trace(ex);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
            return dependencies;
        }

        private string[] parseDependency(scDependency[] scDep)
        {
            List<string> deps = new List<string>();

            string url = mFile.ServerRelativeUrl;
            string parentUrl = url.Substring(0, url.Length - mFile.Name.Length);
            foreach (var depItem in scDep)
            {
                // Each URL is the file's folder URL followed by the record's relative web path and
                // file name. For example, folder "/s/Docs/", relative path "sub/" and name
                // "a.scdoc" give "/s/Docs/sub/a.scdoc".
                deps.Add(parentUrl + depItem.RelativeTargetWebPath + depItem.FileName);
            }
            return deps.ToArray();
        }

        /// <summary>
        /// Only the NoDependency marker maps to Part; the other marker and any path list map to
        /// Assembly.
        /// </summary>
        private static ContentsType parseType(string dependency)
        {
            if (dependency == NoDependency)
            {
                return ContentsType.Part;
            }
            if (dependency == OnlyInternalComponents)
            {
                return ContentsType.Assembly;
            }

            return ContentsType.Assembly;
        }

        /// <summary>
        /// Splits a stored field value on newlines and prefixes each piece with the file's folder
        /// URL; either marker gives an empty array. For the file "/s/Docs/asm.scdoc", the value
        /// "sub/a.scdoc\nb.scdoc\n" gives "/s/Docs/sub/a.scdoc" and "/s/Docs/b.scdoc". The trailing
        /// newline leaves an empty remainder, which ends the loop without adding an entry.
        /// </summary>
        private string[] parseDependency(string dependency)
        {
            List<string> deps = new List<string>();
            if (dependency == NoDependency || dependency == OnlyInternalComponents)
            {
                return deps.ToArray();
            }
            
            string url = mFile.ServerRelativeUrl;
            string parentUrl = url.Substring(0, url.Length - mFile.Name.Length);

            while (dependency.Length > 0)
            {
                int idx = dependency.IndexOf(DepSeparator);
                if (idx >= 0)
                {
                    deps.Add(parentUrl + dependency.Substring(0, idx));
                    dependency = dependency.Substring(idx + 1, dependency.Length - idx - 1);
                }
                else
                {
                    deps.Add(parentUrl + dependency);
                    dependency = string.Empty;
                }
            }
            return deps.ToArray();
        }

        /// <summary>
        /// Builds the field value. A null or empty list becomes OnlyInternalComponents for an
        /// assembly and NoDependency otherwise. Every other path is made relative to this file's
        /// folder and followed by a newline, so a non-empty result always ends with the separator,
        /// which parseDependency handles.
        /// </summary>
        private string combineDependency(string[] depFileUrlList, ContentsType type)
        {            
            if (depFileUrlList == null || !depFileUrlList.Any())
            {
                if (type == ContentsType.Assembly)
                {
                    return OnlyInternalComponents;
                }
                else
                {
                    return NoDependency;
                }
            }

            var url = mFile.ServerRelativeUrl;
            var parentUrl = url.Substring(0, url.Length - mFile.Name.Length);
            StringBuilder res = new StringBuilder();

            foreach (string filePath in depFileUrlList)
            {
                var rpath = new scDependency(parentUrl, filePath);
                res.Append(rpath.RelativeTargetWebPath + System.IO.Path.GetFileName(filePath));
                res.Append(DepSeparator);
            }

            string result = res.ToString();

            if (string.IsNullOrEmpty(result))
            {
                return NoDependency;
            }
            else
            {
                return result;
            }           
        }

        /// <summary>
        /// Converts the files to their relative URLs and encodes them with combineDependency. It
        /// then runs createDependencyField and writes the value with the same three-attempt retry
        /// as the Dependencies setter.
        /// </summary>
        private void updateDependencies(IFile[] dependencyList, ContentsType type)
        {
            string depFieldValue = string.Empty;

            var relativeUrlsList = new List<string>();

            foreach(var file in dependencyList)
            {
                relativeUrlsList.Add(file.RelativeUrl);
            }

            depFieldValue = combineDependency(relativeUrlsList.ToArray(), type);

            createDependencyField();

            const int TryCount = 3;
            for (int i = 0; i < TryCount; ++i) try
            {
               var li = mFile.ListItemAllFields;
               li[DependencyFieldName] = depFieldValue;
               li.Update();
               mFile.Context.ExecuteQuery();
                break;
            }
            catch (Exception ex)
            {
                if (i == TryCount - 1)
                {
                    throw;
                }
                Log.Trace("CheckIn Dependency Exception");
                Log.Trace(ex);
                Thread.Sleep(100);
            }
        }
    }    
}
