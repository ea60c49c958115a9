/*
 * Extends ListView to stretch its last column across the remaining client width on every paint
 * message. The designer is skipped. This only happens in Details view and only when there is at
 * least one column.
 */
using System.Windows.Forms;

namespace SpaceClaimAddIn.UI
{
    /// <summary>
    /// Represents a Windows list view control that does not have the last line
    /// in its list of columns.
    /// </summary>
    internal class NoLastColumnListView : ListView
    {
        #region Constants

        private const int WM_PAINT = 0x0F;
        private const int COLUMN_HEADER_AUTOSIZE = -2;

        #endregion

        #region Private methods

        /// <summary>
        /// Auto-resizes the last column of the list view to take up
        /// the whole client area.
        /// </summary>
        private void AutoResizeLastColumn()
        {
            if (View == View.Details && Columns.Count > 0)
            {
                // A single column is set to the exact client width, and the check avoids setting
                // the same width again on each paint.
                if (Columns.Count == 1)
                {
                    if (Columns[0].Width != ClientRectangle.Width)
                    {
                        Columns[0].Width = ClientRectangle.Width;
                    }
                }
                else
                {
                    // With two or more columns, the -2 width lets the list view fill the space
                    // that the earlier columns leave.
                    Columns[Columns.Count - 1].Width = COLUMN_HEADER_AUTOSIZE;
                }
            }
        }

        #endregion

        #region Overriding 

        /// <summary>
        /// See base class.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            // Resizing happens before the base paint, so each paint already uses the new width.
            if (msg.Msg == WM_PAINT && !DesignMode)
            {
                AutoResizeLastColumn();
            }

            base.WndProc(ref msg);
        }

        #endregion
    }
}
