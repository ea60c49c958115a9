/*
 * Extension methods that turn Windows Forms collections into lazy sequences, build a screen region
 * from an image's non-background pixels, and take the last segment of a slash-separated path.
 * Descendants walks a tree depth-first and yields each node before its subtree, while the
 * ToEnumerable overloads yield only the direct items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace SpaceClaimAddIn.UI
{
    internal static class WorkspaceUIExtensions
    {
        /// <summary>
        /// Recursion nests one iterator per tree level, so nodes come out in pre-order: A, A's
        /// children in full, then A's next sibling.
        /// </summary>
        public static IEnumerable<TreeNode> Descendants(this TreeNodeCollection nodes)
        {
            if (nodes.Count > 0)
            {
                foreach (TreeNode child in nodes)
                {
                    yield return child;
                    foreach (TreeNode descendant in child.Nodes.Descendants())
                        yield return descendant;
                }
            }
        }

        public static IEnumerable<TreeNode> ToEnumerable(this TreeNodeCollection nodes)
        {
            if (nodes.Count > 0)
            {
                foreach (TreeNode child in nodes)
                    yield return child;
            }
        }

        public static IEnumerable<object> ToEnumerable(this ComboBox.ObjectCollection collection)
        {
            if (collection.Count > 0)
            {
                foreach (var item in collection)
                    yield return item;
            }
        }

        /// <summary>
        /// The top-left pixel sets the background colour, so an image that starts with a foreground
        /// pixel would treat that colour as background everywhere.
        /// </summary>
        public static Region TransparentRegion(this Image im)
        {
            GraphicsPath gp = new GraphicsPath();
            using (Bitmap bm = new Bitmap(im))
            {
                Color mask = bm.GetPixel(0, 0);
                for (int x = 0; x <= bm.Width - 1; x++)
                {
                    for (int y = 0; y <= bm.Height - 1; y++)
                    {
                        // Colours must match exactly, alpha included; each differing pixel adds a
                        // 1x1 rectangle, so a 3x2 image with one odd pixel gives a one-pixel
                        // region.
                        if (!bm.GetPixel(x, y).Equals(mask))
                            gp.AddRectangle(new Rectangle(x, y, 1, 1));
                    }
                }
            }
            var region = new Region(gp);
            gp.Dispose();
            return region;
        }

        public static string GetNameFromRelativePath(this string path)
        {
            // A path with no '/' is returned unchanged.
            string[] pathParts = path.Split('/');
            return pathParts[pathParts.Length - 1];// return the "Name" part from "Folder/Subfolder/Name"
        }

    }
}
