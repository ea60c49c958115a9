/*
 * Resolves a list item to the server file or folder at its FileRef path. With no item, the path is
 * null.
 */
namespace SpaceClaimAddIn.Server.SharePoint
{
    internal partial class spLibraryItem
    {
        public string RelativePath
        {
            get { return Item == null ? null : Item[spUtils.FILE_FILE_REF] as string; }
        }

        public IFile GetFile()
        {
            return ServerSP.GetFileByRelativePath(RelativePath);
        }

        public IFolder GetFolder()
        {
            return ServerSP.GetFolderByRelativePath(RelativePath);
        }
    }
}
