/*
 * Wraps a SharePoint client Folder together with the List that owns it and exposes it as an
 * IFolder of the add-in. Child folders and files are read through spUtils and wrapped again on
 * every property access. New folders and uploads go through spUtils extension methods on the
 * underlying Folder. Two instances are equal when the name, the server-relative URL and the server
 * name all match, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using Utils;
using System.IO;

namespace SpaceClaimAddIn.Server.SharePoint
{
    partial class spFolder : IFolder
    {
        protected Folder mFolder;
        public List Library { get; private set; }
        public string RelativeUrl { get { return mFolder.ServerRelativeUrl; } }

         public spServer ServerSP { get; private set; }

        public IServer Server { get { return ServerSP; } }

        public string Name { get { return mFolder.Name; } }

        public IFolder[] Folders
        {
            get
            {
                // Each access builds new spFolder wrappers, and each one shares this folder's
                // server and library.
                return spUtils.GetAllFolders(mFolder).Select(folder => new spFolder(ServerSP, folder, Library)).ToArray();
            }
        }

        public IFile[] Files
        {
            get
            {
                return spUtils.GetAllFiles(mFolder).Select(file => new spFile(ServerSP, file)).ToArray();
            }
        }

        public IFolder CreateFolder(string name)
        {
            // spUtils.CreateFolder returns an existing child whose name matches ignoring case, or
            // else a newly queued folder. Callers such as EnsureFolderExists then run
            // Context.ExecuteQuery.
            return new spFolder(ServerSP, mFolder.CreateFolder(name), Library);
        }

        public IFile UploadFile(string name, Stream fileStream)
        {
            return new spFile(ServerSP, mFolder.UploadFile(Server.Name, name, fileStream));
        }


        public ILibraryItem ToLibraryItem()
        {
            return new spLibraryItem(mFolder.ToListItem(Library), ServerSP);
        }

        public override bool Equals(object obj)
        {
            if (obj is spFolder)
            {
                var other = obj as spFolder;
                if (other.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)
                    && other.mFolder.ServerRelativeUrl.Equals(mFolder.ServerRelativeUrl, StringComparison.OrdinalIgnoreCase)
                    && other.Server.Name.Equals(Server.Name, StringComparison.OrdinalIgnoreCase))
                    return true;
                return false;
            }

            return false;
        }
        public override int GetHashCode()
        {
            return (Name + mFolder.ServerRelativeUrl + Server.Name).GetHashCode();
        }
    
    }
}
