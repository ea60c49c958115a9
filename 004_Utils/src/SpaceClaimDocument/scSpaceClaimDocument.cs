/*
 * Reads a document file. A document is an OPC package; each document it references is a
 * package-level relationship of type urn:document-reference with an external target relative to
 * the document's folder. A file that is no package raises System.IO.FileFormatException.
 */
using System.IO;
using System.IO.Packaging;
using System.Linq;

namespace Utils.SpaceClaimDocument
{
    public class scSpaceClaimDocument
    {
        public const string DEPENDENCY_RELATIONSHIP_TYPE = "urn:document-reference";

        public scDependency[] Dependencies { get; private set; }

        /// <param name="writable">whether the file is opened for writing as well as reading</param>
        public scSpaceClaimDocument(string path, bool writable)
        {
            using (var package = Package.Open(path, FileMode.Open, writable ? FileAccess.ReadWrite : FileAccess.Read,
                                              writable ? FileShare.None : FileShare.Read))
                load(package);
        }

        public scSpaceClaimDocument(Stream stream, bool writable)
        {
            using (var package = Package.Open(stream, FileMode.Open, writable ? FileAccess.ReadWrite : FileAccess.Read))
                load(package);
        }

        private void load(Package package)
        {
            Dependencies = package.GetRelationshipsByType(DEPENDENCY_RELATIONSHIP_TYPE)
                .Where(r => r.TargetMode == TargetMode.External)
                .Select(r => scDependency.FromRelativePath(System.Uri.UnescapeDataString(r.TargetUri.OriginalString)))
                .ToArray();
        }
    }
}
