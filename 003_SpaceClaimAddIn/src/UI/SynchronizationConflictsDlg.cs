/*
 * Shows a list of synchronization conflicts and lets the user pick a resolution for each one
 * before choosing Synchronize or Cancel. The caller assigns Conflicts before showing the form, and
 * the Load handler then fills one grid row per conflict. Each row's Tag holds its Conflict, and
 * its action combo box lists ResolutionWrapper items for that conflict's own resolutions. Changing
 * a combo value passes the chosen resolution to Conflict.SetResolution, so the caller reads the
 * user's choices back from the same Conflict objects and checks DialogResult. A context menu built
 * from every resolution found across all conflicts applies one resolution to all selected rows
 * that offer it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utils;
using SpaceClaimAddIn.Properties;

namespace SpaceClaimAddIn.UI
{
    internal partial class SynchronizationConflictsDlg : Form
    {
        /// <summary>
        /// Wraps conflict resolution value of item and string used to display
        /// resolution value within combobox item.
        /// </summary>
        internal class ResolutionWrapper
        {
            /// <summary>
            /// These strings must match the property names Value and Text below, because the combo
            /// cell binds to members by name; renaming either property breaks the binding.
            /// </summary>
            public const string VALUE_MEMBER = "Value";
            public const string DISPLAY_MEMBER = "Text";

            ConflictResolution mResolutionTypeValue;

            string mResolutionTypeText;

            /// <summary>
            /// Return resolution value for combobox item.
            /// Corresponds to VALUE_MEMBER attribute of combobox.
            /// </summary>
            public ConflictResolution Value
            {
                get { return mResolutionTypeValue; }
            }

            /// <summary>
            /// Returns resolution string for combobox item.
            /// Corresponds to DISPLAY_MEMBER attribute of combobox.
            /// </summary>
            public string Text
            {
                get { return mResolutionTypeText; }
            }

            /// <summary>
            /// Creates new instance of ResolutionWrapper with corresponding fields set.
            /// </summary>
            /// <param name="resolution"></param>
            public ResolutionWrapper(ConflictResolution resolution)
            {
                mResolutionTypeValue = resolution;
                // The display text comes from the same map that labels the context menu items, so
                // both show identical wording.
                mResolutionTypeText = Conflict.ResolutionsMap[resolution];
            }
        }

        /// <summary>
        /// DataGridView reports header cells with row index -1, so events carrying this index do
        /// not belong to a conflict row.
        /// </summary>
        const int HEADERS_ROW_INDEX = -1;
        
        /// <summary>
        /// These three indexes must follow the column order given to Columns.AddRange in
        /// InitializeComponent.
        /// </summary>
        const int FILENAME_COLUMN_INDEX = 0;
        
        const int CONFLICT_TYPE_COLUMN_INDEX = 1;

        const int ACTION_COLUMN_INDEX = 2;

        /// <summary>
        /// Must be set before the form loads; when it is null, the grid stays empty and no context
        /// menu is attached.
        /// </summary>
        List<Conflict> mConflicts;

        public List<Conflict> Conflicts
        {
            get { return mConflicts; }
            set { mConflicts = value; }
        }

        ContextMenuStrip mActionsContextMenu;

        /// <summary>
        /// Creates new instance of SynchronizationConflictsDlg.
        /// </summary>
        public SynchronizationConflictsDlg()
        {
            // Localization runs after InitializeComponent because it overwrites texts on controls
            // that the designer creates.
            InitializeComponent();
            LocalizeDialog();
        }

        /// <summary>
        /// Sets localization strings for dialog.
        /// </summary>
        void LocalizeDialog()
        {
            this.Text = Resources.SynchConflictsDlg_DialogTitle;
            mConflictsDataGridView.Columns[FILENAME_COLUMN_INDEX].HeaderText = Resources.SynchConflictsDlg_FilesListColumnTitle_FilePath;
            mConflictsDataGridView.Columns[ACTION_COLUMN_INDEX].HeaderText = Resources.SynchConflictsDlg_FilesListColumnTitle_Action;
            mConflictsDataGridView.Columns[CONFLICT_TYPE_COLUMN_INDEX].HeaderText = Resources.SynchConflictsDlg_FilesListColumnTitle_ConflictType;
            mSelectAllButton.Text = Resources.SynchConflictsDlg_Button_SelectAll;
            mSynchronizeButton.Text = Resources.SynchConflictsDlg_Button_Synchronize;
            mCancelButton.Text = Resources.Button_Cancel;
            mMessageLabel.Text = Resources.SynchConflictsDlg_Message;
        }

        /// <summary>
        /// Fills list of conflicts, adds context menu with conflict resolution options to 
        /// all list items.
        /// </summary>
        void FillData()
        {
            try
            {
                if (mConflicts != null)
                {
                    //we will create single context list containing all resolutions
                    List<ConflictResolution> allResolutions = new List<ConflictResolution>();
                    // Every conflict adds exactly one row, so rows and conflicts line up in list
                    // order.
                    foreach (Conflict conflict in mConflicts)
                    {
                        int newRowIndex = mConflictsDataGridView.Rows.Add();
                        DataGridViewRow row = mConflictsDataGridView.Rows[newRowIndex];
                        row.Tag = conflict;
                        row.Cells[FILENAME_COLUMN_INDEX].Value = conflict.FilePath;
                        row.Cells[CONFLICT_TYPE_COLUMN_INDEX].Value = conflict.Description;
                        DataGridViewComboBoxCell boxCell = row.Cells[ACTION_COLUMN_INDEX] as DataGridViewComboBoxCell;
                        foreach (ConflictResolution resolution in conflict.Resolutions)
                        {
                            // Collects each resolution once, in first-seen order, and that order
                            // becomes the context menu order.
                            if (!allResolutions.Contains(resolution))
                            {
                                allResolutions.Add(resolution);
                            }
                            ResolutionWrapper wrapper = new ResolutionWrapper(resolution);
                            boxCell.Items.Add(wrapper);
                        }
                        // With ValueMember set to "Value", the cell's value is the
                        // ConflictResolution itself rather than the wrapper. That lets the next
                        // line assign SelectedResolution directly and lets the change handler cast
                        // the value back.
                        boxCell.ValueMember = ResolutionWrapper.VALUE_MEMBER;
                        boxCell.DisplayMember = ResolutionWrapper.DISPLAY_MEMBER;
                        boxCell.Value = conflict.SelectedResolution;
                    }
                    AddContextMenu(allResolutions);
                    allResolutions.Clear();
                }
            }
            catch (Exception e)
            {
                // Rows added before the failure remain in the grid; only the context menu may be
                // missing.
                Log.Trace(e);
                MessageBox.Show("Failed to display conflicts list!", Resources.Addin_MsgBoxTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Adds context menu containing all possible conflict resolutions for all items.
        /// </summary>
        /// <param name="actions"></param>
        void AddContextMenu(List<ConflictResolution> actions)
        {
            try
            {
                mActionsContextMenu = new ContextMenuStrip();
                mActionsContextMenu.ItemClicked += ActionsContextMenu_ItemClicked;
                mActionsContextMenu.Opened += ActionsContextMenu_Opened;
                foreach (ConflictResolution resolution in actions)
                {
                    // Each menu item keeps its resolution in Tag, and the click handler reads it
                    // back from there.
                    ToolStripMenuItem item = new ToolStripMenuItem(Conflict.ResolutionsMap[resolution]);
                    item.Tag = resolution;
                    mActionsContextMenu.Items.Add(item);
                }
                mConflictsDataGridView.ContextMenuStrip = mActionsContextMenu;
            }
            catch (Exception e)
            {
                Log.Trace(e);
            }
        }

        /// <summary>
        /// Deselects all selected rows.
        /// </summary>
        void DeselectAll()
        {
            // Runs backwards because unselecting a row removes it from SelectedRows, which would
            // shift the indexes of a forward loop.
            for (int i = mConflictsDataGridView.SelectedRows.Count - 1; i >= 0; i--)
            {
                mConflictsDataGridView.SelectedRows[i].Selected = false;
            }
        }

        /// <summary>
        /// Cancel button click handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CancelButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult lets a ShowDialog caller tell Cancel apart from Synchronize
            // after Close.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Synchronize button click handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SynchronizeButton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Select all button click handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectAllButton_Click(object sender, EventArgs e)
        {
            mConflictsDataGridView.SelectAll();
        }

        /// <summary>
        /// SynchronizationConflictsDlg load handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SynchronizeWithServerDlg_Load(object sender, EventArgs e)
        {
            FillData();
        }

        /// <summary>
        /// Cell value changed handler.
        /// Applied when action combobox value changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FilesDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {

                // Only value changes in the action column of a real row are routed to the tagged
                // Conflict.
                if (e.RowIndex != HEADERS_ROW_INDEX)
                {
                    if (e.ColumnIndex == ACTION_COLUMN_INDEX)
                    {
                        Conflict conflict = mConflictsDataGridView.Rows[e.RowIndex].Tag as Conflict;
                        DataGridViewComboBoxCell comboBoxCell = mConflictsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewComboBoxCell;
                        // The cell value is a ConflictResolution because ValueMember points to
                        // ResolutionWrapper.Value.
                        ConflictResolution resolution = (ConflictResolution)comboBoxCell.Value;
                        if (conflict != null)
                        {
                            conflict.SetResolution(resolution);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Trace(ex);
                MessageBox.Show("Failed to change action for selected item!", Resources.Addin_MsgBoxTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Context menu opened handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ActionsContextMenu_Opened(object sender, EventArgs e)
        {
            // With no rows selected, the menu opens disabled, since a click would have nothing to
            // apply to.
            if (mConflictsDataGridView.SelectedRows.Count == 0)
            {
                mActionsContextMenu.Enabled = false;
            }
            else
            {
                mActionsContextMenu.Enabled = true;
            }
        }

        /// <summary>
        /// Context menu item clicked handler.
        /// Ser cell value for all selected items.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ActionsContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == null)
            {
                return;
            }
            try
            {
                // The Tag was set in AddContextMenu, so it always holds a ConflictResolution.
                ConflictResolution actionToPerform = (ConflictResolution)e.ClickedItem.Tag;
                foreach (DataGridViewRow row in mConflictsDataGridView.SelectedRows)
                {
                    DataGridViewComboBoxCell boxCell = row.Cells[ACTION_COLUMN_INDEX] as DataGridViewComboBoxCell;
                    if (boxCell != null)
                    {
                        // A row receives the resolution only if its own combo box offers it; other
                        // selected rows keep their current choice.
                        foreach (object item in boxCell.Items)
                        {
                            ResolutionWrapper resolution = item as ResolutionWrapper;
                            if (resolution != null && resolution.Value == actionToPerform)
                            {
                                // Assigning the cell value raises CellValueChanged, which passes
                                // the resolution on to the row's Conflict through
                                // FilesDataGridView_CellValueChanged.
                                boxCell.Value = actionToPerform;
                                break;
                            }
                        }
                    }
                }
                // Clearing the selection afterwards shows that the action has been applied.
                DeselectAll();
            }
            catch (Exception ex)
            {
                Log.Trace(ex);
                MessageBox.Show("Failed to change action for selected items", Resources.Addin_MsgBoxTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
