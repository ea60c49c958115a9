/*
 * Column header cell that paints a check box at the left of its header text and toggles it on a
 * click inside the box. Paint prefixes the text with three spaces and lets the base draw the
 * header. It then computes the box position and caches it with the glyph size in grid coordinates.
 * OnMouseClick tests clicks against that cache, so before the first paint the box is taken as an
 * empty area at the origin. A toggle calls OnCheckBoxClicked with the new state as a bool.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace SpaceClaimAddIn.UI
{
    /// <summary>
    /// Carries a checked flag that is set once in the constructor and only read afterwards.
    /// </summary>
    public class DataGridViewCheckBoxHeaderCellEventArgs : EventArgs
    {
        private bool _bChecked;  // True, if CheckBox is checked.

        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="bChecked">True, if CheckBox is checked.</param>
        public DataGridViewCheckBoxHeaderCellEventArgs(bool bChecked)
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

    class DatagridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        private Point mCellLocation = new Point();
        /// <summary>
        /// Recomputed from mChecked on every paint.
        /// </summary>
        private CheckBoxState mState = CheckBoxState.UncheckedNormal;
        private Point mCheckBoxLocation;
        private Size mCheckBoxSize;
        private bool mChecked = false;

        public event CheckBoxClickedHandler OnCheckBoxClicked;

        /// <summary>
        /// Setting this neither repaints nor raises OnCheckBoxClicked; the new state appears on the
        /// next paint.
        /// </summary>
        public bool Checked
        {
            get
            {
                return mChecked;
            }
            set
            {
                mChecked = value ;
            }
        }

        /// <summary>
        /// Build a CheckBox with the same properties and use it to draw a CheckBox in the cell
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
                // The spaces make room for the box drawn over the left edge. Null, empty or
                // non-string values are passed to the base unchanged.
                strData = "   " + strData;
                formattedValue = strData;
                value = strData;
            }

            base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                dataGridViewElementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);

            // Calculate the top left location of the check box. 
            Point currentPoint = new Point();
            Size glyph = CheckBoxRenderer.GetGlyphSize(graphics,
                CheckBoxState.UncheckedNormal);
            // The box sits 2 pixels in from the left and is centred vertically. For a 24-pixel
            // header and a 13-pixel glyph, Y = top + 12 − 6 = top + 6.
            currentPoint.X = cellBounds.Location.X + 2;
            currentPoint.Y = cellBounds.Location.Y + cellBounds.Height / 2 -
                glyph.Height / 2;

            // Cache the location and the size of the CheckBox.
            mCellLocation = cellBounds.Location;
            mCheckBoxLocation = currentPoint;
            mCheckBoxSize = glyph;

            // Draw the CheckBox.
            if (mChecked == true)
                this.mState = CheckBoxState.CheckedNormal;
            else
                this.mState = CheckBoxState.UncheckedNormal;

            CheckBoxRenderer.DrawCheckBox(
                graphics,
                this.mCheckBoxLocation,
                this.mState);
        }

        /// <summary>
        /// Handle the MouseClick event on the Cell.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // e.X and e.Y are relative to the cell, so adding the cached cell location puts the
            // click in the same coordinates as mCheckBoxLocation. The edges count as hits.
            Point pPoint = new Point(e.X + mCellLocation.X, e.Y + mCellLocation.Y);
            // Check to see if the location of the click was on the CheckBox.
            if (pPoint.X >= mCheckBoxLocation.X && pPoint.X <= mCheckBoxLocation.X +
                mCheckBoxSize.Width && pPoint.Y >= mCheckBoxLocation.Y && pPoint.Y <=
                mCheckBoxLocation.Y + mCheckBoxSize.Height)
            {
                // Invert the checked value.
                mChecked = !mChecked;
                // The state flips even with no subscriber, but a repaint is requested only when a
                // handler exists.
                if (OnCheckBoxClicked != null)
                {
                    OnCheckBoxClicked(mChecked);
                    this.DataGridView.InvalidateCell(this);
                }
            }
            // Base click handling runs for every click, inside the box or not.
            base.OnMouseClick(e);
        }
    }
}
