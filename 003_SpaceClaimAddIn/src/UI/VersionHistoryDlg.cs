/*
 * Shows a document's stored versions in a list, newest first, and restores one when the user
 * clicks its date cell. The constructor fills the list with one row per version, keeping the
 * version object in the row's Tag, then localizes the texts and turns on owner drawing and the
 * mouse and selection handlers. The date column is drawn as an underlined blue link and shows a
 * hand cursor under the mouse. A confirmed click writes that version's stream over the active
 * document's file, calls Extensions.UpdateLocalDate, reopens the document and closes the dialog.
 * Selection is cleared whenever it changes, so rows do not stay highlighted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using SpaceClaimAddIn.Server;

namespace SpaceClaimAddIn.UI
{
internal class VersionHistoryDlg : Form
{
    public VersionHistoryDlg(IFileVersion[] versions, string filename)
    {
        InitializeComponent();

        mFilename = filename;

        // Fill list
        foreach (IFileVersion ver in versions.Reverse())
        {
            // The version number is subitem 0, so the date added next is subitem 1, the index that
            // the drawing and hit-test code treat as the link.
            ListViewItem lvi = new ListViewItem(ver.Version.ToString());

            lvi.SubItems.AddRange(new ListViewItem.ListViewSubItem[]
                {
                   new ListViewItem.ListViewSubItem(lvi, ver.CreationDate.ToString()),
                   new ListViewItem.ListViewSubItem(lvi, ver.Author),
                   new ListViewItem.ListViewSubItem(lvi, ver.Comment)
                });

            // The click handler reads the version back from this Tag after a hit-test.
            lvi.Tag = ver;

            mVersionsListView.Items.Add(lvi);
        }

        // This runs after mFilename is set, because the label text is formatted with it.
        LocalizeDialog();

        // connect handler to get subitem drawing events 
        mVersionsListView.OwnerDraw = true;
        // With OwnerDraw on, the header also raises draw events, so its handler has to ask for
        // default drawing or the header is left blank.
        mVersionsListView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(mVersionsListView_DrawColumnHeader);
        mVersionsListView.DrawSubItem += new DrawListViewSubItemEventHandler(mVersionsListView_DrawSubItem);
        mVersionsListView.MouseMove += new MouseEventHandler(mVersionsListView_MouseMove);
        mVersionsListView.SelectedIndexChanged += new EventHandler(mVersionsListView_SelectedIndexChanged);
        mVersionsListView.MouseClick += new MouseEventHandler(mVersionsListView_MouseClick);
    }

    #region Handlers

    void mVersionsListView_MouseClick(object sender, MouseEventArgs e)
    {
        // Clicks anywhere outside a date cell are ignored.
        if (isPointOverDateItem(e.Location))
        {
            // The hit-test cannot return a null item here, because isPointOverDateItem has just
            // required one at the same point.
            ListViewItem lvItem = mVersionsListView.HitTest(e.Location).Item;

            IFileVersion ver = lvItem.Tag as IFileVersion;

            if (MessageBox.Show(
                string.Format(Properties.Resources.VersionHistoryDlg_Msg_GetVersion,
                    ver.Version,
                    ver.Comment),
                Properties.Resources.Addin_MsgBoxTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
                ) == DialogResult.Yes)
            {
                try
                {
                    string pathToFile = Addin.ActiveDoc.Path;

                    Utils.FileClient fc = new Utils.FileClient();
                    // The steps run in order: save, update the local date, reopen, close. If any
                    // step throws, the rest are skipped, a warning is shown and the dialog stays
                    // open.
                    using (var stream = ver.FileStream)
                        fc.SaveFile(stream, pathToFile);
                    Extensions.UpdateLocalDate(ver);
                    DocumentHelper.ReopenDocuments(
                        new string[] { pathToFile },
                        pathToFile);

                    Close();
                }
                catch (Exception exc)
                {
                    Utils.Log.Trace(exc);
                    MessageBox.Show(
                        string.Format(Properties.Resources.VersionHistoryDlg_Msg_UnableToGetVersion,
                            ver.Version,
                            ver.Comment),
                        Properties.Resources.Addin_MsgBoxTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning
                        );
                }
            }
        }
    }

    void mVersionsListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Resets the selection, i.e. removes selection from items that were selected by the user
        mVersionsListView.SelectedItems.Clear();
    }

    void mVersionsListView_MouseMove(object sender, MouseEventArgs e)
    {
        if (isPointOverDateItem(e.Location))
        {
            // Show the hand cursor if the mouse is over the Date column item
            mVersionsListView.Cursor = Cursors.Hand;
            return;
        }

        mVersionsListView.Cursor = Cursors.Default;
    }

    void mVersionsListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
    {
        // Only the date column is painted by hand; every other cell falls through to default
        // drawing.
        if (e.ColumnIndex == 1)
        {
            // The background is drawn first, because the text and underline are painted over it.
            e.DrawBackground();

            // Get the text size as drawn in the Date column
            SizeF size = e.Graphics.MeasureString(e.SubItem.Text, e.SubItem.Font);

            // Calculate the start of the text in the Date column
            float y = e.Bounds.Y + (e.Bounds.Height - size.Height) / 2;

            // Calculate the bottom of the text
            float bottom = y + size.Height;

            // Get the left boundary of the Date column
            int left = e.SubItem.Bounds.Location.X;

            Brush brush = null;
            Pen pen = null;

            // A selected row gets white text on the system highlight colour; any other row gets
            // blue text, which looks like a link.
            if (e.Item.Selected)
            {
                // Use different colors if the subitem is selected
                brush = new SolidBrush(Color.White);
                pen = new Pen(brush);

                SolidBrush backBrush = new SolidBrush(SystemColors.Highlight);

                e.Graphics.FillRectangle(backBrush, e.Bounds);
                backBrush.Dispose();
            }
            else
            {
                brush = new SolidBrush(Color.Blue);
                pen = new Pen(brush);
            }

            // The text starts at the subitem's own left edge and at the centred y. For example, a
            // row at Y 20 and 17 pixels high, with text 13 pixels high, gives y = 20 + (17 - 13) /
            // 2 = 22.
            e.Graphics.DrawString(e.SubItem.Text, e.SubItem.Font, brush, left, y);

            // Add an underline
            e.Graphics.DrawLine(pen, left, bottom - 1, left + size.Width, bottom - 1);
            pen.Dispose();
            brush.Dispose();
        }
        else
        {
            // The control draws these cells itself.
            e.DrawDefault = true;
        }
    }

    void mVersionsListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
    {
        e.DrawDefault = true;
    }

    #endregion

    #region Local functions

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Returns true only when the point hits both a row and a subitem, and that subitem's index in
    /// the row is 1, the date column. MouseMove and MouseClick both use it, so the hand cursor and
    /// the clickable area always match.
    /// </summary>
    private bool isPointOverDateItem(Point location)
    {
        // test where the mouse is over
        ListViewHitTestInfo info = mVersionsListView.HitTest(location);

        if (info.Item != null && info.SubItem != null && info.Item.SubItems.IndexOf(info.SubItem) == 1)
        {
            return true;
        }

        return false;
    }

    private void CloseButton_Click(object sender, EventArgs e)
    {
        // This gives the same result as pressing Escape, since the same button is the
        // CancelButton.
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void VersionHistoryDlg_Resize(object sender, EventArgs e)
    {
        // A width of -2 makes the list view stretch the Comments column to fill the remaining
        // width after a resize.
        mCommentsColumnHeader.Width = -2;
    }
    #endregion

    #region Initializing dialog
    /// <summary>
    /// The list is a NoLastColumnListView in Details view, with full-row select and single
    /// selection. The texts set here are replaced from resources by LocalizeDialog.
    /// </summary>
    private void InitializeComponent()
    {
        this.mVersionOnFileLabel = new System.Windows.Forms.Label();
        this.mVersionsListView = new NoLastColumnListView();
        this.mNumColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.mDateColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.mModifiedByColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.mCommentsColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.mCloseButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // mVersionOnFileLabel
        // 
        this.mVersionOnFileLabel.Location = new System.Drawing.Point(9, 9);
        this.mVersionOnFileLabel.Name = "mVersionOnFileLabel";
        this.mVersionOnFileLabel.Size = new System.Drawing.Size(563, 13);
        this.mVersionOnFileLabel.TabIndex = 0;
        this.mVersionOnFileLabel.Text = "Version history on file:";
        // 
        // mVersionsListView
        // 
        this.mVersionsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.mVersionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mNumColumnHeader,
            this.mDateColumnHeader,
            this.mModifiedByColumnHeader,
            this.mCommentsColumnHeader});
        this.mVersionsListView.FullRowSelect = true;
        this.mVersionsListView.GridLines = true;
        this.mVersionsListView.Location = new System.Drawing.Point(12, 25);
        this.mVersionsListView.MultiSelect = false;
        this.mVersionsListView.Name = "mVersionsListView";
        this.mVersionsListView.Size = new System.Drawing.Size(650, 196);
        this.mVersionsListView.TabIndex = 1;
        this.mVersionsListView.UseCompatibleStateImageBehavior = false;
        this.mVersionsListView.View = System.Windows.Forms.View.Details;
        // 
        // mNumColumnHeader
        // 
        this.mNumColumnHeader.Text = "No";
        this.mNumColumnHeader.Width = 36;
        // 
        // mDateColumnHeader
        // 
        this.mDateColumnHeader.Text = "Date";
        this.mDateColumnHeader.Width = 123;
        // 
        // mModifiedByColumnHeader
        // 
        this.mModifiedByColumnHeader.Text = "Modified by";
        this.mModifiedByColumnHeader.Width = 194;
        // 
        // mCommentsColumnHeader
        // 
        this.mCommentsColumnHeader.Text = "Comments";
        this.mCommentsColumnHeader.Width = 263;
        // 
        // mCloseButton
        // 
        this.mCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.mCloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.mCloseButton.Location = new System.Drawing.Point(587, 227);
        this.mCloseButton.Name = "mCloseButton";
        this.mCloseButton.Size = new System.Drawing.Size(75, 23);
        this.mCloseButton.TabIndex = 2;
        this.mCloseButton.Text = "Close";
        this.mCloseButton.UseVisualStyleBackColor = true;
        this.mCloseButton.Click += new System.EventHandler(this.CloseButton_Click);
        // 
        // VersionHistoryDlg
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.mCloseButton;
        this.ClientSize = new System.Drawing.Size(674, 262);
        this.Controls.Add(this.mCloseButton);
        this.Controls.Add(this.mVersionsListView);
        this.Controls.Add(this.mVersionOnFileLabel);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(350, 250);
        this.Name = "VersionHistoryDlg";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Version history";
        this.Resize += new System.EventHandler(this.VersionHistoryDlg_Resize);
        this.ResumeLayout(false);

    }

    /// <summary>
    /// The label's resource string is a format string that receives the file name.
    /// </summary>
    private void LocalizeDialog()
    {
        this.Text = Properties.Resources.VersionHistoryDlg_Title;
        mVersionOnFileLabel.Text = string.Format(Properties.Resources.VersionHistoryDlg_VersionHistoryOnFile,
                    mFilename);
        mNumColumnHeader.Text = Properties.Resources.VersionHistoryDlg_VersionNoColumnHeader;
        mDateColumnHeader.Text = Properties.Resources.VersionHistoryDlg_DateColumnHeader;
        mModifiedByColumnHeader.Text = Properties.Resources.VersionHistoryDlg_ModifiedByColumnHeader;
        mCommentsColumnHeader.Text = Properties.Resources.VersionHistoryDlg_CommentsColumnHeader;
        mCloseButton.Text = Properties.Resources.Button_Close;
    }

    #endregion

    #region Private variables
    
    /// <summary>
    /// This is shown in the label through LocalizeDialog.
    /// </summary>
    private string mFilename = string.Empty;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label mVersionOnFileLabel;
    private NoLastColumnListView mVersionsListView;
    private System.Windows.Forms.Button mCloseButton;
    private System.Windows.Forms.ColumnHeader mNumColumnHeader;
    private System.Windows.Forms.ColumnHeader mDateColumnHeader;
    private System.Windows.Forms.ColumnHeader mModifiedByColumnHeader;
    private System.Windows.Forms.ColumnHeader mCommentsColumnHeader;

    #endregion

}
}
