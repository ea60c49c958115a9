/*
 * Draws a text cell with up to two 16×16 icons in front of its text. Paint first widens the left
 * padding by one icon slot per non-null icon, so the base text drawing leaves room for them. It
 * then draws the icons itself inside a graphics container clipped to the cell. Clone copies both
 * icon references, so cells made from a template keep the same icons.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SpaceClaimAddIn.UI
{
    public class DataGridView2IconsCell : DataGridViewTextBoxCell
    {
        private const int INDENT = 1;
        private const int ICON_WIDTH = 16;
        private const int ICON_HEIGHT = 16;
        /// <summary>
        /// Cells this narrow or narrower get only the base text painting and no icons.
        /// </summary>
        private const int MIN_WIDTH_FOR_REPAINT = 3; 

        public Image Icon1;
        public Image Icon2;

        public override object Clone()
        {
            DataGridView2IconsCell c = base.Clone() as DataGridView2IconsCell;
            if (c != null)
            {
                c.Icon1 = Icon1;
                c.Icon2 = Icon2;
            }

            return c;
        }

        protected override void Paint(
               System.Drawing.Graphics graphics,
               System.Drawing.Rectangle clipBounds,
               System.Drawing.Rectangle cellBounds,
               int rowIndex,
               DataGridViewElementStates cellState,
               object value, object formattedValue, string errorText,
               DataGridViewCellStyle cellStyle,
               DataGridViewAdvancedBorderStyle advancedBorderStyle,
               DataGridViewPaintParts paintParts)
        {
            // Padding example: with both icons set, it is 1 + (16 + 1) + (16 + 1) = 35 pixels;
            // with neither, it is 1.
            int paddingIndent = INDENT;
            if (null != Icon1)
            {
                paddingIndent += ICON_WIDTH + INDENT;
            }

            if (null != Icon2)
            {
                paddingIndent += ICON_WIDTH + INDENT;
            }

            // This writes into the style object passed in, so the padding is in place before
            // base.Paint lays out the text.
            cellStyle.Padding = new Padding(paddingIndent, 0, 0, 0);

            base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                cellState, value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts);

            if (cellBounds.Width <= MIN_WIDTH_FOR_REPAINT)
            {
                return;
            }
            // The division is done on integers before widening to float. A height of 22 gives 3,
            // and a height of 21 gives (5)/2 = 2.
            float offset = (cellBounds.Height - ICON_HEIGHT) / 2;

            PointF iconPosition = new PointF(cellBounds.X + INDENT, cellBounds.Y);

            // The container scopes the SetClip below, so EndContainer restores the caller's clip
            // region.
            System.Drawing.Drawing2D.GraphicsContainer gc = graphics.BeginContainer();
            graphics.SetClip(cellBounds);

            if (null != Icon1)
            {
                // An icon is drawn only when more than 16 pixels remain to the right edge. The
                // position still advances afterwards, so Icon2 keeps its slot even when Icon1 was
                // skipped.
                if (ICON_WIDTH < cellBounds.Right - iconPosition.X)
                {
                    graphics.DrawImage(
                        Icon1, iconPosition.X, iconPosition.Y + offset, ICON_WIDTH, ICON_HEIGHT);
                }

                iconPosition.X += ICON_WIDTH + INDENT;
            }

            if (null != Icon2)
            {
                if (ICON_WIDTH < cellBounds.Right - iconPosition.X)
                {
                    graphics.DrawImage(
                        Icon2, iconPosition.X, iconPosition.Y + offset, ICON_WIDTH, ICON_HEIGHT);
                }

                iconPosition.X += ICON_WIDTH + INDENT;
            }

            graphics.EndContainer(gc);
        }
    }
}
