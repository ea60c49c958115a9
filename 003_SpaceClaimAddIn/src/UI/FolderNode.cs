/*
 * A tree node for a library folder that displays the folder's last path segment with the
 * "winFolder" image, keeps the full relative path, and collects the relative paths of files added
 * to it.
 */
namespace SpaceClaimAddIn.UI
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Microsoft.SharePoint.Client;

    class FolderNode : TreeNode
    {
        private string mFolderPath;
        private List<string> mFiles;

        public string FolderPath { get { return mFolderPath; } }
        public IEnumerable<string> Files { get { return mFiles; } }

        public FolderNode(string relativePath)
        {
            ImageKey = "winFolder";
            SelectedImageKey = "winFolder";
            mFolderPath = relativePath;
            mFiles = new List<string>();
            // Stores the name of the folder as is displayed in SpaceClaim
            Name = relativePath.GetNameFromRelativePath();
            Text = Name;
        }

        public void AddFile(string relativePath)
        {
            // Paths are kept as given and in order, with no check for duplicates.
            mFiles.Add(relativePath);
        }
    }
}
