/*
 * Represents one version of a SharePoint file. When NativeVersion is null, the object stands for
 * the current version and reads its stream, comment, author, date and label from the host file;
 * otherwise each comes from the stored FileVersion. Creation dates are returned in local time.
 */
using System;
using System.IO;
using Utils;

namespace SpaceClaimAddIn.Server.SharePoint
{
    using SharePoint = Microsoft.SharePoint.Client;

    internal class spFileVersion :IFileVersion 
    {
        private spFile HostFile
        {
            get;
            set;
        }

        public IFile LastVersion
        {
            get { return HostFile; }
        }

        public SharePoint.FileVersion NativeVersion
        {
            get;
            private set;
        }

        public Stream FileStream
        {
            get 
            {
                if (this.NativeVersion == null)
                {
                    return LastVersion.FileStream;
                }
                
                // Older versions are opened through a FileClient that carries the server's
                // credentials, at an address built from the server's relative URL followed by the
                // version's own URL.
                var webClient = new FileClient();
                var path = LastVersion.Server.RelativeUrl.MakeEndWithWebSeparator() + NativeVersion.Url.MakeStartWithWebSeparator(false);
                webClient.AddCredentials(HostFile.ServerSP.GetCredential());
                return webClient.OpenFile(path);
            }
        }

        public string Comment
        {
            get 
            {                
                if (this.NativeVersion != null)
                {
                    return NativeVersion.CheckInComment;
                }
                else
                {
                    return HostFile.NativeFile.CheckInComment;
                }
            }
        }
       
        public string Author
        {
            get
            {
                if (this.NativeVersion != null)
                {
                    return NativeVersion.CreatedBy.Title;
                }
                else
                {
                    return HostFile.NativeFile.ModifiedBy.Title;
                }
            }
        }

        public DateTime CreationDate
        {
            get 
            {
                if (this.NativeVersion != null)
                {
                    return NativeVersion.Created.ToLocalTime();
                }
                else
                {
                    return HostFile.NativeFile.TimeLastModified.ToLocalTime();
                }
            }
        }

        public Version Version
        {
            get
            {
                if (this.NativeVersion != null)
                {
                    // Version.Parse needs a label with at least two numeric parts, such as "3.0"
                    // or "1.2". A label with only one number, like "3", or any non-numeric label
                    // makes it throw.
                    return Version.Parse(NativeVersion.VersionLabel);
                }
                else
                {
                    return Version.Parse(HostFile.NativeFile.UIVersionLabel);
                }
            }
        }

        public spFileVersion(spFile lastVersion)
        {
            HostFile = lastVersion;
        }

        /// <summary>
        /// Pairs a stored version with its host file. The host file still serves as LastVersion and
        /// supplies the credentials for downloads.
        /// </summary>
        public spFileVersion(SharePoint.FileVersion version, spFile lastVersion)
        {
            NativeVersion = version;
            HostFile = lastVersion;
        }      
    }
}
