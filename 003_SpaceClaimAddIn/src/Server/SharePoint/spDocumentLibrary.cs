/*
 * Presents a SharePoint document library, held as a client object model List, through the add-in's
 * IFolder interface. Listing, folder creation and upload all work on the list's root folder and
 * wrap the SharePoint objects in spFolder and spFile instances tied to the same spServer.
 * Properties are not available: reading them throws NotImplementedException, and every SetProperty
 * overload and ToLibraryItem throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using Utils;

using Utils.SpaceClaimDocument;

namespace SpaceClaimAddIn.Server.SharePoint
{
    using SharePoint = Microsoft.SharePoint.Client;

    internal class spDocumentLibrary : IFolder
    {
        /// <summary>
        /// Stores the server and the list as given, with no SharePoint request made here.
        /// </summary>
        public spDocumentLibrary(spServer server, SharePoint.List list)
        {
            ServerSP = server;
            List = list;
        }

        public spServer ServerSP
        {
            get { return mServer; }
            private set { mServer = value; }
        }

        public string RelativeUrl
        {
            get { return List.RootFolder.ServerRelativeUrl; }
        }

        public string Name
        {
            get { return List.Title; }
        }

        public string InnerFolderName
        {
            get { return List.RootFolder.Name; }
        }

        public IServer Server
        {
            get { return this.ServerSP; }
        }

        public IFolder[] Folders
        {
           get
            {
                // Folders whose server-relative URL ends with "/Forms" are dropped,
                // case-sensitively. For example, "/sites/a/Docs/Forms" and
                // "/sites/a/Docs/Sub/Forms" are excluded, while "/sites/a/Docs/Forms2" is kept.
                // Each read builds new spFolder wrappers.
                return  spUtils.GetAllFolders(List.RootFolder).Where(fold => !fold.ServerRelativeUrl.EndsWith("/Forms")).Select(
                      folder => new spFolder(ServerSP, folder, List)
                    ).ToArray();
            }
        }

        public IFile[] Files
        {
            get
            {              
                // Each read calls spUtils again and wraps every returned file in a new spFile, so
                // repeated reads build new arrays.
                return spUtils.GetAllFiles(List.RootFolder).Select(
                    file => new spFile(ServerSP, file)
                ).ToArray();
            }
        }

        public IProperty[] Properties
        {
            get { throw new NotImplementedException(); }
        }

        public SharePoint.List List { get; private set; }

        private spServer mServer;

        public IFolder CreateFolder(string name)
        {
            return new spFolder(ServerSP, spUtils.CreateFolder(List.RootFolder, name), List);
        }

        public IFile UploadFile(string name, Stream fileStream)
        {
            // The upload targets the root folder and passes the server's name along with the file
            // name and content.
            return new spFile(ServerSP, spUtils.UploadFile(List.RootFolder, this.Server.Name, name, fileStream));
        }

        /// <summary>
        /// Document Library can not have any properties
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void SetProperty(string name, ePropertyType type, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Document Library can not have any properties
        /// </summary>
        /// <param name="property"></param>
        public void SetProperty(IProperty property)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Document Library can not have any properties
        /// </summary>
        /// <param name="property"></param>
        public void SetProperty(scCustomProperty property)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Document Library can not be converted to library item
        /// </summary>
        public ILibraryItem ToLibraryItem()
        {
            throw new NotSupportedException();
        }
    }    
}
