/*
 * Column header cell that draws a tree-view expand glyph at the left of its header text and flips
 * Expanded on a click inside the glyph area. Paint indents the text, lets the base draw the header
 * and caches the glyph area in grid coordinates for OnMouseClick to test against. The glyph is
 * drawn only when visual styles are supported, using two renderers created lazily and shared by
 * every instance. A flip calls OnCheckBoxClicked with the new expanded state as a bool.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace SpaceClaimAddIn.UI
{
    /// <summary>
    /// Carries a flag that is set once in the constructor and only read afterwards.
    /// </summary>
    public class DataGridViewExpandBoxHeaderCellEventArgs : EventArgs
    {
        private bool _bChecked;  // True, if CheckBox is checked.

        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="bChecked">True, if CheckBox is checked.</param>
        public DataGridViewExpandBoxHeaderCellEventArgs(bool bChecked)
        {
            _bChecked = bChecked;
        }

        /// <summary>
        /// This property indicates whether the DataGridColumnHeader's CheckBox is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                return _bChecked;
            }
        }
    }

    class DatagridViewExpandBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        private Point mCellLocation = new Point();
        /// <summary>
        /// Reassigned from Expanded on every paint, while the drawing itself goes through the
        /// shared static renderers.
        /// </summary>
        private VisualStyleElement mState = VisualStyleElement.TreeView.Glyph.Opened;
        private Point mExpandBoxLocation;
        private Size mExpandBoxSize;
        private bool mExpanded = false;

        /// <summary>
        /// These static renderers are shared across all cells of this type and built on the first
        /// paint with visual styles available.
        /// </summary>
        private static VisualStyleRenderer sOpened;
        private static VisualStyleRenderer sClosed;
        /// <summary>
        /// Bounds handed to the renderer, built from the same cached location and size that the
        /// click test uses.
        /// </summary>
        private Rectangle mExpandRectangle;

        public event ExpandBoxClickedHandler OnCheckBoxClicked;

        /// <summary>
        /// Setting this neither repaints nor raises the event; the change shows on the next paint.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return mExpanded;
            }
            set
            {
                mExpanded = value;
            }
        }

        /// <summary>
        /// Draw a tree view expand box in the cell
        /// </summary>
        protected override void Paint(System.Drawing.Graphics graphics,
            System.Drawing.Rectangle clipBounds,
            System.Drawing.Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates dataGridViewElementState,
            object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            string strData = value as string;
            // Add indent for Column cell, to visualize expand box
            if (!string.IsNullOrEmpty(strData))
            {
                // The three spaces keep the text clear of the glyph. Null, empty or non-string
                // values stay unchanged.
                strData = "   " + strData;
                formattedValue = strData;
                value = strData;
            }

            base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                dataGridViewElementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);

            // Calculate the top left location of the expand box. 
            Point currentPoint = new Point();
            // The glyph area is sized from the check box glyph, so the expand box takes a check
            // box's size.
            Size glyph = CheckBoxRenderer.GetGlyphSize(graphics,
                CheckBoxState.UncheckedNormal);
            // 2 pixels in from the left and centred vertically: a 24-pixel header and a 13-pixel
            // glyph give Y = top + 6.
            currentPoint.X = cellBounds.Location.X + 2;
            currentPoint.Y = cellBounds.Location.Y + cellBounds.Height / 2 -
                glyph.Height / 2;

            // Cache the location and the size of the expand box.
            mCellLocation = cellBounds.Location;
            mExpandBoxLocation = currentPoint;
            mExpandBoxSize = glyph;
            mExpandRectangle = new Rectangle(currentPoint, glyph);

            // Draw the expand box.
            if( Expanded )
                mState = VisualStyleElement.TreeView.Glyph.Opened;
            else
                mState = VisualStyleElement.TreeView.Glyph.Closed;

            // Without visual styles no glyph is drawn, but the area is still cached, so clicks
            // there still flip the state.
            if (VisualStyleRenderer.IsSupported)
            {
                if (sOpened == null)
                {
                    sOpened = new VisualStyleRenderer(VisualStyleElement.TreeView.Glyph.Opened);
                }
                if (sClosed == null)
                {
                    sClosed = new VisualStyleRenderer(VisualStyleElement.TreeView.Glyph.Closed);
                }

                if (Expanded)
                {
                    sClosed.DrawBackground(graphics, mExpandRectangle);
                }
                else
                {
                    sOpened.DrawBackground(graphics, mExpandRectangle);
                }
            }
        }

        /// <summary>
        /// Handle the MouseClick event on the Cell.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // Turns the cell-relative click into grid coordinates and tests it against the cached
            // area, with the edges inclusive.
            Point pPoint = new Point(e.X + mCellLocation.X, e.Y + mCellLocation.Y);
            // Check to see if the location of the click was on the expand box.
            if (pPoint.X >= mExpandBoxLocation.X && pPoint.X <= mExpandBoxLocation.X +
                mExpandBoxSize.Width && pPoint.Y >= mExpandBoxLocation.Y && pPoint.Y <=
                mExpandBoxLocation.Y + mExpandBoxSize.Height)
            {
                // Invert the expanded value.
                mExpanded = !mExpanded;
                // The state flips even with no subscriber, but a repaint is requested only when a
                // handler exists.
                if (OnCheckBoxClicked != null)
                {
                    OnCheckBoxClicked(mExpanded);
                    this.DataGridView.InvalidateCell(this);
                }
            }
            // Base click handling runs for every click.
            base.OnMouseClick(e);
        }
    }
}
