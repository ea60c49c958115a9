/*
 * Represents one SharePoint site reached through the client object model. It acts both as the
 * IServer connection and as the root IFolder, whose children are the site's document libraries.
 * The constructor creates a ClientContext, and Connect replaces it whenever the server is not
 * already connected. The connection state lives in Status, and a change of state raises
 * StatusChanged. EnsureFolderExists walks or creates a path below the libraries, and
 * GetFolderByRelativePath opens a folder directly. File, property and folder-creation calls at
 * this root level throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.SharePoint.Client;
using Utils;

namespace SpaceClaimAddIn.Server.SharePoint
{
    partial class spServer : IServer, IFolder
    {
        private const int DOC_LIBRARY_BASE_TEMPLATE = 101;
        string mLocation;
        public event Action<IServer> StatusChanged;
        
        public bool IsConnected { get { return Status == eServerStatus.Connected; } }

        public string Name { get { return mLocation; } }
        public string RelativeUrl { get { return mLocation; } }
        public IServer Server { get { return this; } }

        public ClientContext Context { get; private set; }

        private eServerStatus mStatus = eServerStatus.NotConnected;
        public eServerStatus Status
        {
            get { return mStatus; }
            private set
            {
                // The inequality check stops repeated assignments of the same state from raising
                // StatusChanged.
                if (mStatus != value)
                {
                    mStatus = value;
                    if (StatusChanged != null)
                        StatusChanged(this);
                }
            }
        }

        public IFolder[] Folders
        {
            get {
                // GetAllLibraries supplies the lists, and each one is wrapped as an
                // spDocumentLibrary, so the site root behaves like a folder whose children are
                // libraries.
                return GetAllLibraries().Select(list => new spDocumentLibrary(this, list)).ToArray();
            }
        }

        public IFile[] Files
        {
            get { return new IFile[0]; }
        }

        public IProperty[] Properties
        {
            get 
            {
                return new IProperty[0];
            }
        }

        /// <summary>
        /// The constructor only builds the context and sends no request to the server. Any failure
        /// is logged and rethrown as ServerNotFoundException.
        /// </summary>
        public spServer(string location)
        {
            try
            {
                mLocation = location;
                Context = createClientContext();
            }
            catch (Exception ex)
            {
                Log.Trace(ex);
                throw new ServerNotFoundException(ex);
            }
        }

        public void Connect(NetworkCredential credential)
        {
            if (Status == eServerStatus.Connected)
                return;
            // The old context is disposed and a fresh one is created, so that a context from an
            // earlier attempt is not reused.
            if (Context != null)
                Context.Dispose();

            Context = createClientContext();
          
            if (Status != eServerStatus.Connected)
            {
                Status = eServerStatus.Connecting;
                try
                {
                    // With no explicit credentials, the default credentials for the site URL are
                    // used, and the user name is set to the current user.
                    if (credential == null)
                    {

                        credential = CredentialCache.DefaultCredentials.GetCredential(new Uri(Context.Url), "Basic");
                        credential.UserName = Environment.UserName;
                    }

                    Context.Credentials = credential;
                    // An ExecuteQuery with nothing queued is a round trip that tests the URL and
                    // the credentials. Status becomes Connected only if it succeeds.
                    Context.ExecuteQuery();
                    Status = eServerStatus.Connected;

                }
                catch (WebException we)
                {

                    // Status is set to Failed before any exception leaves, so listeners see the
                    // failure. A message containing "(401)" becomes UnauthorizedException, and
                    // every other web error becomes ServerNotFoundException.
                    Status = eServerStatus.Failed;
                    if (we.Message.Contains("(401)"))
                        throw new UnauthorizedException();

                    throw new ServerNotFoundException(we);

                }
                catch (Exception ex)
                {
                    Log.Trace(ex);
                    Status = eServerStatus.Failed;
                    throw new ServerNotFoundException(ex);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no context. If the stored settings hold a credential, the
        /// context's credentials are returned cast to NetworkCredential, which gives null for other
        /// credential types. Otherwise a default credential with the current user name is built,
        /// the same way Connect builds it.
        /// </summary>
        public NetworkCredential GetCredential()
        {
            if (Context != null)
            {
                var settings = Server.GetSettings();
                if (settings.Credential != null)
                    return Context.Credentials as NetworkCredential;
                else
                {
                    var credential = CredentialCache.DefaultCredentials.GetCredential(new Uri(Context.Url), "Basic");
                    credential.UserName = Environment.UserName;
                    return credential;
                }
            }

            return null;
        }

        public void Disconnect()
        {
            // Only the state changes here. Context stays in place until the next Connect disposes
            // it.
            if (Status != eServerStatus.NotConnected)
                Status = eServerStatus.NotConnected;
        }
        public IFolder CreateFolder(string name)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Walks the path one segment at a time from the site root, matching children ignoring
        /// case, and creates any segment that is missing. For "Docs/Parts/Bolts", "Docs" is matched
        /// among the libraries, then "Parts" and "Bolts" inside it. If the first segment is
        /// missing, the root's CreateFolder is called and throws NotSupportedException, so the
        /// library must already exist.
        /// </summary>
        public IFolder EnsureFolderExists(string relativePath)
        {
            IFolder currentFolder = this;
            string fixedPath = relativePath.MakeStartWithWebSeparator(false).MakeEndWithWebSeparator(false);
            foreach (string folderName in fixedPath.Split('/'))
            {
                IFolder subfolder = null;
                foreach (IFolder f in currentFolder.Folders)
                {
                    string fn = f.Name;
                    // A library is matched on its InnerFolderName, so the path must name the
                    // library's folder rather than its Name.
                    if (f is spDocumentLibrary)
                        fn = (f as spDocumentLibrary).InnerFolderName;

                    if (fn.ToLower() == folderName.ToLower())
                    {
                        subfolder = f;
                        break;
                    }
                }
                if (subfolder == null)
                {
                    currentFolder = currentFolder.CreateFolder(folderName);
                    // The new folder is sent to the server at once, so the next segment can search
                    // inside it.
                    Context.ExecuteQuery();
                }
                else
                    currentFolder = subfolder;

            }
            return currentFolder;
        }

        public IFile UploadFile(string name, System.IO.Stream fileStream)
        {
            throw new NotSupportedException();     
        }

        public void SetProperty(string name, ePropertyType type, object value)
        {
            throw new NotSupportedException();     
            
        }

        public void SetProperty(IProperty property)
        {
            throw new NotSupportedException(); 
        }

        public void SetProperty(Utils.SpaceClaimDocument.scCustomProperty property)
        {
            throw new NotSupportedException();
        }
  

        public IFolder GetFolderByRelativePath(string localFolderPath)
        {
            // The server must be connected; otherwise ServerNotConnectedException is thrown before
            // any request is built.
            if (Status != eServerStatus.Connected)
                throw new ServerNotConnectedException();
            Folder f = Context.Web.GetFolderByServerRelativeUrl(localFolderPath.MakeStartWithWebSeparator(true));
            return new spFolder(this, f, f.GetLibrary(this));
        }

        public override string ToString()
        {
            return mLocation;
        }

        public ILibraryItem ToLibraryItem()
        {
            throw new NotSupportedException();
        }

        private ClientContext createClientContext()
        {
            ClientContext client = new ClientContext(mLocation);
            // RequestTimeout is in milliseconds, so each request may wait up to 10 seconds.
            client.RequestTimeout = 10000;
            return client;
        }

        private string getLibraryNameByRelativePath(string path)
        {
            // Returns the first path segment. For example, "Docs/Parts/a.scdoc" gives "Docs", and
            // a path with no '/' is returned whole.
            string res = path.MakeStartWithWebSeparator(false);
            if (res.Contains('/'))
                res = res.Substring(0, res.IndexOf('/'));
            return res;
        }

        private spLibraryItem castToSpLibraryItem(ListItem item)
        {
            return new spLibraryItem(item, this);
        }

        private static bool IsDocumentLibrary(List list)
        {
            // A list counts as a document library only when its base type is DocumentLibrary, its
            // template matches the constant and it is not hidden.
            return list.BaseType == BaseType.DocumentLibrary && list.BaseTemplate == DOC_LIBRARY_BASE_TEMPLATE && !list.Hidden;
        }
    }
}
