/*
 * A grid whose rows form a tree: each row is a DataGridTreeViewNode with child nodes. Only the
 * rows of expanded parents are in the grid; a node's cells exist as soon as it is added, so its
 * values can be set while it is still hidden. The first column is a DataGridTreeViewColumn whose
 * cells draw the indentation, the expand glyph and the node image before the text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SpaceClaimAddIn.UI
{
    internal class DataGridTreeView : DataGridView
    {
        public DataGridTreeView()
        {
            Nodes = new DataGridTreeViewNodeCollection(this, null);
        }

        public ImageList ImageList { get; set; }

        public DataGridTreeViewNodeCollection Nodes { get; private set; }
    }

    internal class DataGridTreeViewNodeCollection : IEnumerable<DataGridTreeViewNode>
    {
        /// <summary>
        /// Holds every child in add order, whether or not its row is in the grid; a null mParent
        /// marks the grid's root collection.
        /// </summary>
        private readonly List<DataGridTreeViewNode> mNodes = new List<DataGridTreeViewNode>();
        private readonly DataGridTreeView mGrid;
        private readonly DataGridTreeViewNode mParent;

        internal DataGridTreeViewNodeCollection(DataGridTreeView grid, DataGridTreeViewNode parent)
        {
            mGrid = grid;
            mParent = parent;
        }

        /// <summary>Adds a node with the text in its first cell; it shows when its parent is expanded.</summary>
        public DataGridTreeViewNode Add(string text)
        {
            var node = new DataGridTreeViewNode(mGrid, mParent);
            // Cells are built from the grid's current columns, so the columns must exist before
            // Add, and Cells[0] is set even while the node has no row in the grid.
            node.CreateCells(mGrid);
            node.Cells[0].Value = text;
            mNodes.Add(node);
            // Root nodes are appended to the grid. A child gets a row only if its parent is
            // expanded and has a row; otherwise its row is inserted later by Expand. For example,
            // if the parent is at row 3 and its one shown child is at row 4 with collapsed
            // children, the new node is inserted at row 5.
            if (mParent == null)
                mGrid.Rows.Add(node);
            else if (mParent.IsExpanded && mParent.Index >= 0)
                mGrid.Rows.Insert(mParent.LastShownDescendant(node).Index + 1, node);
            return node;
        }

        public int Count { get { return mNodes.Count; } }

        public IEnumerator<DataGridTreeViewNode> GetEnumerator()
        {
            // Enumerating a copy lets callers add nodes to this collection inside a foreach
            // without breaking the enumerator.
            return mNodes.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal class DataGridTreeViewNode : DataGridViewRow
    {
        private readonly DataGridTreeView mGrid;

        internal DataGridTreeViewNode(DataGridTreeView grid, DataGridTreeViewNode parent)
        {
            mGrid = grid;
            // Root nodes are at level 0 and each child is one level deeper than its parent; the
            // cell uses the level to indent.
            Level = parent == null ? 0 : parent.Level + 1;
            // An index of -1 means the node has no image of its own, so NodeImage falls back to
            // the column's default.
            ImageIndex = -1;
            Nodes = new DataGridTreeViewNodeCollection(grid, this);
        }

        public DataGridTreeViewNodeCollection Nodes { get; private set; }
        public int Level { get; private set; }
        public bool IsExpanded { get; private set; }
        public int ImageIndex { get; set; }

        internal Image NodeImage
        {
            get
            {
                // The image is taken from the grid's ImageList when the index is in range.
                // Otherwise it comes from the first column, if that column is a
                // DataGridTreeViewColumn; if not, there is no image.
                if (mGrid.ImageList != null && ImageIndex >= 0 && ImageIndex < mGrid.ImageList.Images.Count)
                    return mGrid.ImageList.Images[ImageIndex];
                var column = mGrid.Columns.Count > 0 ? mGrid.Columns[0] as DataGridTreeViewColumn : null;
                return column != null ? column.DefaultNodeImage : null;
            }
        }

        /// <summary>The last row shown below this node, or the node itself (leaving out one being added).</summary>
        internal DataGridTreeViewNode LastShownDescendant(DataGridTreeViewNode except = null)
        {
            // The method descends through the last child that has a row, and stops at a collapsed
            // node or a leaf. Children with no row (Index -1) are skipped.
            var shown = IsExpanded ? Nodes.Where(n => n != except && n.Index >= 0).LastOrDefault() : null;
            return shown == null ? this : shown.LastShownDescendant();
        }

        public void Expand()
        {
            if (IsExpanded)
                return;
            IsExpanded = true;
            if (Index >= 0)
            {
                // Each child goes in after the last row of the previous child, because show
                // returns the last index it used. For example, with the node at row 2 and child A
                // having two shown children, A goes to row 3 and its children to rows 4 and 5;
                // show returns 5, so the next sibling goes to row 6.
                int index = Index;
                foreach (var node in Nodes)
                    index = node.show(index + 1);
            }
            // When the node has no row, row 0 is invalidated instead.
            mGrid.InvalidateRow(Math.Max(Index, 0));
        }

        public void Collapse()
        {
            if (!IsExpanded)
                return;
            // Children keep their own IsExpanded flags, so a later Expand shows their subtrees
            // again as they were.
            foreach (var node in Nodes)
                node.hide();
            IsExpanded = false;
            if (Index >= 0)
                mGrid.InvalidateRow(Index);
        }

        /// <summary>Inserts this node's row (and its shown descendants) at index; returns the last row index used.</summary>
        private int show(int index)
        {
            mGrid.Rows.Insert(index, this);
            // Descendants are shown only when this node is itself expanded; collapsed subtrees add
            // no rows.
            if (IsExpanded)
                foreach (var node in Nodes)
                    index = node.show(index + 1);
            return index;
        }

        private void hide()
        {
            // Rows are removed depth-first, so the whole subtree leaves the grid. A node with no
            // row is skipped.
            foreach (var node in Nodes)
                node.hide();
            if (Index >= 0)
                mGrid.Rows.Remove(this);
        }
    }

    internal class DataGridTreeViewCell : DataGridViewTextBoxCell
    {
        private const int INDENT = 16;
        private const int GLYPH = 9;

        private DataGridTreeViewNode Node
        {
            get { return OwningRow as DataGridTreeViewNode; }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            var node = Node;
            if (node == null)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            var image = node.NodeImage;
            // Each level adds one INDENT to the text offset, plus one more slot for the glyph; for
            // example, level 2 gives 16*2+16 = 48 pixels.
            int left = node.Level * INDENT + INDENT;
            // The left padding pushes the text past the glyph slot and past the image plus a
            // 2-pixel gap, so base.Paint draws the text clear of what is drawn over it afterwards.
            cellStyle.Padding = new Padding(left + (image != null ? image.Width + 2 : 0), cellStyle.Padding.Top, cellStyle.Padding.Right, cellStyle.Padding.Bottom);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (node.Nodes.Count > 0)
            {
                // An 8x8 box is placed in the last indent slot (3 pixels in, centred vertically).
                // The horizontal bar is always drawn; a collapsed node adds a vertical bar, which
                // makes a plus sign.
                var glyph = new Rectangle(cellBounds.X + left - INDENT + 3, cellBounds.Y + (cellBounds.Height - GLYPH) / 2, GLYPH - 1, GLYPH - 1);
                graphics.FillRectangle(Brushes.White, glyph);
                graphics.DrawRectangle(Pens.Gray, glyph);
                graphics.DrawLine(Pens.Black, glyph.Left + 2, glyph.Top + GLYPH / 2, glyph.Right - 2, glyph.Top + GLYPH / 2);
                if (!node.IsExpanded)
                    graphics.DrawLine(Pens.Black, glyph.Left + GLYPH / 2, glyph.Top + 2, glyph.Left + GLYPH / 2, glyph.Bottom - 2);
            }
            if (image != null)
                graphics.DrawImage(image, cellBounds.X + left, cellBounds.Y + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
        }

        /// <summary>A click on the glyph expands or collapses the node.</summary>
        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseDown(e);
            var node = Node;
            if (node == null || node.Nodes.Count == 0)
                return;
            // The hit area is the glyph slot drawn by Paint, Level*INDENT to Level*INDENT+15 in
            // cell coordinates; for example, x from 16 to 31 at level 1. Leaf nodes ignore clicks.
            int left = node.Level * INDENT;
            if (e.X >= left && e.X < left + INDENT)
            {
                if (node.IsExpanded)
                    node.Collapse();
                else
                    node.Expand();
            }
        }
    }

    /// <summary>
    /// Adds nothing to CancelEventArgs; its Cancel flag is the only state it carries.
    /// </summary>
    internal class ExpandingEventArgs : CancelEventArgs
    {
    }

    internal class ExpandedEventArgs : TreeGridViewNodeEventBase
    {
        /// <summary>
        /// The node is passed to the base class, which is outside this grid's code.
        /// </summary>
        public ExpandedEventArgs(DataGridTreeViewNode node) : base(node)
        {
        }
    }
}
