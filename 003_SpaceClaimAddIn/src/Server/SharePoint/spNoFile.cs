/*
 * Stands for a file that is known only by its server-relative URL and has no item on the server.
 * It derives from spLibraryItem with a null list item. Its status is fixed as not checked out, no
 * local copy and not on the server, so callers can handle a missing file through the same IFile
 * interface as a real one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.SharePoint.Client;

namespace SpaceClaimAddIn.Server.SharePoint
{
    class spNoFile: spLibraryItem,IFile
    {
        private string mFileRelUrl;
        private string mFileName;
        public IFileStatus Status
        {
            // A new FileStatus is built on each read, but its three values are the same every
            // time.
            get {return new FileStatus(CheckedOutType.NotCheckedOut,VersionType.NoLocalCopy,AccessType.NotOnServer); }
        }

        public spServer ServerSP { get; private set; }

        public IServer Server { get { return ServerSP; } }

        public string Name { get { return mFileName; } }
         public string RelativeUrl { get { return mFileRelUrl; } }
        public DateTime TimeLastModifiedUtc
        {
            get { throw new NotImplementedException(); }
        }

        public IFileVersion[] Versions
        {
            get 
            {
                // A file that is not on the server has no version history, so this returns an
                // empty array rather than null.
                List<spFileVersion> res = new List<spFileVersion>();
                return res.ToArray();
            }
        }
        public IFile[] Dependencies
        {
            get
            {
                // There is no dependency list to report, so the getter returns null.
                return null;
            }
            set
            {
                if (value != null)
                {
                    throw new NotImplementedException();
                }
            }
        }

        public IFolder ParentFolder
        {
            get { throw new NotImplementedException(); }
        }


        /// <summary>
        /// The base spLibraryItem gets null as its list item because no server item exists.
        /// </summary>
        public spNoFile(spServer server, string fileRelUrl)
            :base(null,server)
        {
            ServerSP = server;
            mFileRelUrl = fileRelUrl;
            // The name is the text after the last '/'. For example, "/sites/a/Docs/bolt.scdoc"
            // gives "bolt.scdoc". A URL with no '/' gives LastIndexOf -1, so Substring(0) keeps
            // the whole string.
            int lastIndex = fileRelUrl.LastIndexOf('/');
            mFileName = mFileRelUrl.Substring(lastIndex + 1); 
        }

        public Stream FileStream
        {
            get { throw new NotImplementedException(); }
        }

        public void Update(Stream fileStream)
        {
            throw new NotImplementedException();
        }

        public void UpdateDependency(IFile[] dependencyFiles, ContentsType type = ContentsType.Indefinite)
        {
            throw new NotImplementedException();
        }

        public void CheckIn(string comment, IFile[] dependencyList, ContentsType type)
        {
            throw new NotImplementedException();
        }
        public void CheckOut()
        {
            throw new NotImplementedException();
        }

        public void DiscardCheckOut()
        {
            throw new NotImplementedException();
        }
    }
}
