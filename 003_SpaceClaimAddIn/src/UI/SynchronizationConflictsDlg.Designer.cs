namespace SpaceClaimAddIn.UI
{
    partial class SynchronizationConflictsDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.mCancelButton = new System.Windows.Forms.Button();
            this.mMessageLabel = new System.Windows.Forms.Label();
            this.mConflictsDataGridView = new System.Windows.Forms.DataGridView();
            this.mFileNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mConflictType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mActionColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.mSynchronizeButton = new System.Windows.Forms.Button();
            this.mSelectAllButton = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.mConflictsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // mCancelButton
            // 
            this.mCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancelButton.Location = new System.Drawing.Point(667, 365);
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.Size = new System.Drawing.Size(75, 23);
            this.mCancelButton.TabIndex = 3;
            this.mCancelButton.Text = "Cancel";
            this.mCancelButton.UseVisualStyleBackColor = true;
            this.mCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // mMessageLabel
            // 
            this.mMessageLabel.Location = new System.Drawing.Point(12, 9);
            this.mMessageLabel.Name = "mMessageLabel";
            this.mMessageLabel.Size = new System.Drawing.Size(730, 28);
            this.mMessageLabel.TabIndex = 4;
            this.mMessageLabel.Text = "There are some conflicts between files on the server and files in the your drafts folder:";
            this.mMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mConflictsDataGridView
            // 
            this.mConflictsDataGridView.AllowUserToAddRows = false;
            this.mConflictsDataGridView.AllowUserToDeleteRows = false;
            this.mConflictsDataGridView.AllowUserToResizeRows = false;
            this.mConflictsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mConflictsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mConflictsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mConflictsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mFileNameColumn,
            this.mConflictType,
            this.mActionColumn});
            this.mConflictsDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.mConflictsDataGridView.Location = new System.Drawing.Point(12, 40);
            this.mConflictsDataGridView.Name = "mConflictsDataGridView";
            this.mConflictsDataGridView.RowHeadersVisible = false;
            this.mConflictsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.mConflictsDataGridView.Size = new System.Drawing.Size(730, 319);
            this.mConflictsDataGridView.TabIndex = 5;
            this.mConflictsDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.FilesDataGridView_CellValueChanged);
            // 
            // mFileNameColumn
            // 
            this.mFileNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.mFileNameColumn.HeaderText = "File path";
            this.mFileNameColumn.Name = "mFileNameColumn";
            this.mFileNameColumn.ReadOnly = true;
            // 
            // mConflictType
            // 
            this.mConflictType.HeaderText = "Conflict type";
            this.mConflictType.Name = "mConflictType";
            this.mConflictType.ReadOnly = true;
            this.mConflictType.Width = 200;
            // 
            // mActionColumn
            // 
            this.mActionColumn.AutoComplete = false;
            this.mActionColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mActionColumn.HeaderText = "Action";
            this.mActionColumn.MaxDropDownItems = 2;
            this.mActionColumn.Name = "mActionColumn";
            this.mActionColumn.Width = 200;
            // 
            // mSynchronizeButton
            // 
            this.mSynchronizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mSynchronizeButton.Location = new System.Drawing.Point(586, 365);
            this.mSynchronizeButton.Name = "mSynchronizeButton";
            this.mSynchronizeButton.Size = new System.Drawing.Size(75, 23);
            this.mSynchronizeButton.TabIndex = 7;
            this.mSynchronizeButton.Text = "Synchronize";
            this.mSynchronizeButton.UseVisualStyleBackColor = true;
            this.mSynchronizeButton.Click += new System.EventHandler(this.SynchronizeButton_Click);
            // 
            // mSelectAllButton
            // 
            this.mSelectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mSelectAllButton.Location = new System.Drawing.Point(12, 365);
            this.mSelectAllButton.Name = "mSelectAllButton";
            this.mSelectAllButton.Size = new System.Drawing.Size(82, 23);
            this.mSelectAllButton.TabIndex = 8;
            this.mSelectAllButton.Text = "Select All";
            this.mSelectAllButton.UseVisualStyleBackColor = true;
            this.mSelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "File path";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // SynchronizationConflictsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(754, 392);
            this.Controls.Add(this.mSelectAllButton);
            this.Controls.Add(this.mSynchronizeButton);
            this.Controls.Add(this.mConflictsDataGridView);
            this.Controls.Add(this.mMessageLabel);
            this.Controls.Add(this.mCancelButton);
            this.MinimumSize = new System.Drawing.Size(500, 400);
            this.Name = "SynchronizationConflictsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Synchronization conflicts";
            this.Load += new System.EventHandler(this.SynchronizeWithServerDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.mConflictsDataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button mCancelButton;
        private System.Windows.Forms.Label mMessageLabel;
        private System.Windows.Forms.DataGridView mConflictsDataGridView;
        private System.Windows.Forms.Button mSynchronizeButton;
        private System.Windows.Forms.Button mSelectAllButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn mFileNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn mConflictType;
        private System.Windows.Forms.DataGridViewComboBoxColumn mActionColumn;
    }
}
