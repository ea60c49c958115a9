/*
 * Check box cell that can be shown as disabled. Setting Enabled to false also makes the cell
 * read-only. While disabled, Paint skips the base painter and draws the background, border and a
 * greyed check box centred in the cell itself. DataGridViewDisabledCheckBoxColumn installs this
 * cell as its template, so new rows get it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace SpaceClaimAddIn.UI
{
    public class DataGridViewDisabledCheckBoxCell : DataGridViewCheckBoxCell
    {
        private bool mEnabledValue = true;
        /// <summary>
        /// Disabled cells this wide or narrower paint nothing at all, not even their background.
        /// </summary>
        private const int MIN_WIDTH_TO_REDRAW = 16;

        public bool Enabled
        {
            get
            {
                return this.mEnabledValue;
            }
            set
            {
                this.mEnabledValue = value;
                // Tying ReadOnly to Enabled keeps a disabled cell from being edited.
                this.ReadOnly = !value;
            }
        }

        public DataGridViewDisabledCheckBoxCell()
        {

        }

        public override object Clone()
        {
            DataGridViewDisabledCheckBoxCell cell =
            (DataGridViewDisabledCheckBoxCell)base.Clone();
            // Writes the field directly, so the Enabled setter and its ReadOnly update do not run
            // on the clone.
            cell.mEnabledValue = this.Enabled;
            return cell;
        }

        protected override void Paint(System.Drawing.Graphics graphics,
            System.Drawing.Rectangle clipBounds,
            System.Drawing.Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value,
            object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            if (Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState,
                value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
            else
            {
                if (cellBounds.Width > MIN_WIDTH_TO_REDRAW)
                {
                    SolidBrush cellBackground;
                    // Draw the cell background, if specified.
                    if ((paintParts & DataGridViewPaintParts.Background) ==
                    DataGridViewPaintParts.Background)
                    {
                        cellBackground = null;
                        // A selected cell is filled with the selection colour, others with the
                        // normal back colour.
                        if (this.Selected)
                        {
                            cellBackground =
                            new SolidBrush(cellStyle.SelectionBackColor);
                        }
                        else
                        {
                            cellBackground = new SolidBrush(cellStyle.BackColor);
                        }
                        graphics.FillRectangle(cellBackground, cellBounds);
                        cellBackground.Dispose();
                    }

                    // Draw the cell borders, if specified.
                    if ((paintParts & DataGridViewPaintParts.Border) ==
                    DataGridViewPaintParts.Border)
                    {
                        PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                    }

                    // Convert.ToBoolean turns null into false. Strings such as "True" parse, and
                    // values that cannot be converted throw.
                    bool cellChecked = Convert.ToBoolean(value);

                    CheckBoxState checkBoxState = cellChecked ?
                    CheckBoxState.CheckedDisabled :
                    CheckBoxState.UncheckedDisabled;

                    //Centers the check box
                    Point checkLocation = cellBounds.Location;
                    // Centring example: a 40-pixel cell and a 13-pixel glyph give X = left + (40 −
                    // 13)/2 = left + 13.
                    checkLocation.X = checkLocation.X +
                        (cellBounds.Width - CheckBoxRenderer.GetGlyphSize(graphics, checkBoxState).Width) / 2;
                    checkLocation.Y = checkLocation.Y +
                        (cellBounds.Height - CheckBoxRenderer.GetGlyphSize(graphics, checkBoxState).Height) / 2;

                    CheckBoxRenderer.DrawCheckBox(graphics, checkLocation, checkBoxState);
                } 
            }
        }
    }

    public class DataGridViewDisabledCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewDisabledCheckBoxColumn() : base()
        {
            // New rows and cells created by the grid copy this template.
            this.CellTemplate = new DataGridViewDisabledCheckBoxCell();
        }
    }
}
