/*
 * The parts of a document URL on the server: http://server/Library/folder/file.scdoc gives the
 * server http://server, the library Library, the local folder path "folder\" and the file name.
 */
using System;
using System.IO;
using System.Linq;

namespace Utils.SpaceClaimDocument
{
    public class scFileLink
    {
        /// <summary>Absolute URL of the document.</summary>
        public string FullPath { get; private set; }
        /// <summary>Last segment of the URL.</summary>
        public string FileName { get; private set; }
        /// <summary>URL of the containing folder, ending with '/'.</summary>
        public string DirectoryPath { get; private set; }
        /// <summary>scheme://host[:port] with no trailing '/'.</summary>
        public string ServerName { get; private set; }
        /// <summary>First path segment: the document library.</summary>
        public string LibraryName { get; private set; }
        /// <summary>Folder path inside the library with local separators and a trailing one, or "".</summary>
        public string LocalPath { get; private set; }

        public scFileLink(string url)
        {
            var uri = new Uri(url);
            FullPath = uri.AbsoluteUri;
            ServerName = uri.GetLeftPart(UriPartial.Authority);
            var segments = uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            FileName = segments.LastOrDefault() ?? string.Empty;
            DirectoryPath = FullPath.Substring(0, FullPath.LastIndexOf('/') + 1);
            LibraryName = segments.Length > 1 ? segments[0] : string.Empty;
            LocalPath = string.Concat(segments.Skip(1).Take(Math.Max(segments.Length - 2, 0))
                .Select(s => s + Path.DirectorySeparatorChar));
        }
    }
}
