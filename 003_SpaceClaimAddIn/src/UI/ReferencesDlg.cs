/*
 * Shows the files of a document as a grid-tree, one row per TreeData item, with checkbox columns
 * that match one file operation, and writes every checkbox change straight back into the TreeData
 * items. The constructor fixes the operation type and builds that type's columns, plus a comment
 * box for CheckIn. Assigning Tree builds the rows, counts warning items, expands every node, sets
 * the OK button, and syncs cells and headers. After that, each cell click or header checkbox click
 * edits the TreeData first. UpdateCells then lets the tree apply its type-specific rules and
 * re-reads the cells, and UpdateHeaders recomputes the header checkboxes from the tree's common
 * states. Results leave the dialog through DialogResult, the edited TreeData and GetComments.
 */
namespace SpaceClaimAddIn.UI
{
    using System;
    using System.Windows.Forms;

    using Utils;

    using global::SpaceClaimAddIn.Properties;
    using System.Drawing;
    using System.Linq;
    using System.ComponentModel;
    using global::SpaceClaimAddIn.Server;

    /// <summary>
    /// References dialog for check in, out etc.
    /// </summary>
    internal class ReferencesDlg : Form
    {
        #region public enums

        /// <summary> Type of dialog </summary>
        public enum ReferencesDialogType
        {
            /// <summary> Undocumented enum member </summary>
            None,

            /// <summary> Undocumented enum member </summary>
            CheckIn,

            /// <summary> Undocumented enum member </summary>
            CheckOut,

            /// <summary> Undocumented enum member </summary>
            UndoCheckOut,

            /// <summary> Undocumented enum member </summary>
            SaveTo,

            /// <summary> Undocumented enum member </summary>
            OpenFrom,

            /// <summary> Undocumented enum member </summary>
            GetLatestVersion,

            /// <summary> Undocumented enum member </summary>
            Upload
        }

        #endregion public enums

        #region private constants

        // used for Image references index in ImageList
        private const int PART_IMG_INDEX = 0;
        /// <summary>
        /// Slots in mDocTypeIconsList. The constructor adds the part image first and the assembly
        /// image second, so changing that order would swap the icon on every node.
        /// </summary>
        private const int ASSM_IMG_INDEX = 1;

        // Common column indexes

        private const int FILE_NAME_COLUMN_INDEX = 0;
        /// <summary>
        /// Indexes 0 to 2 are the same for every dialog type, because each Add...DialogColumns
        /// method adds file name, selection and status first. Indexes from 3 onward depend on the
        /// type, which is why several constants below share a value.
        /// </summary>
        private const int CHECK_STATE_COLUMN_INDEX = 1;
        private const int STATUS_COLUMN_INDEX = 2;
        /// <summary>
        /// GetLatestVersion also uses this index, because its column list is the same as OpenFrom's
        /// and the local path lands at index 3 in both.
        /// </summary>
        private const int LOCAL_FILE_PATH_FOR_OPENFROM_COLUMN_INDEX = 3;

        // Column indexes for SaveTo
        private const int NEW_LOCATION_FOR_SAVETO_COLUMN_INDEX = 3;
        /// <summary>
        /// Upload reuses both SaveTo indexes, because its column list (file name, selection,
        /// status, new location, local path) is the same as SaveTo's.
        /// </summary>
        private const int LOCAL_FILE_PATH_FOR_SAVETO_COLUMN_INDEX = 4;

        // Column indexes for CheckIn
        private const int RETAIN_CHECKOUT_FOR_CHECKIN_COLUMN_INDEX = 3;
        /// <summary>
        /// AddCheckInDialogColumns adds retain checkout, upload, remove local copy and local path
        /// in that order, giving indexes 3, 4, 5 and 6. If that order changes and these constants
        /// do not, values land in the wrong cells.
        /// </summary>
        private const int UPLOAD_FOR_CHECKIN_COLUMN_INDEX = 4;
        private const int REMOVE_LOCAL_COPY_FOR_CHECKIN_COLUMN_INDEX = 5;
        private const int LOCAL_FILE_PATH_FOR_CHECKIN_COLUMN_INDEX = 6;

        // Column indexes for CheckOut
        private const int DOWNLOAD_FOR_CHECKOUT_COLUMN_INDEX = 3;
        /// <summary>
        /// CheckOut adds download and then local path, giving indexes 3 and 4.
        /// </summary>
        private const int LOCAL_FILE_PATH_FOR_CHECKOUT_COLUMN_INDEX = 4;

        // Column indexes for UndoCheckOut
        private const int REMOVE_LOCAL_COPY_FOR_UNDOCHECKOUT_COLUMN_INDEX = 3;
        /// <summary>
        /// UndoCheckOut adds remove local copy and then local path, giving indexes 3 and 4.
        /// </summary>
        private const int LOCAL_FILE_PATH_FOR_UNDOCHECKOUT_COLUMN_INDEX = 4;

        #endregion private constants

        #region private fields

        /// <summary>
        /// Last known height of the dialog, used for resizing
        /// </summary>
        private int mPrevHeight;

        /// <summary>
        /// Last known width of the dialog, used for resizing
        /// </summary>
        private int mPrevWidth;

        /// <summary>
        /// Set once in the constructor. It selects the columns, the title, which cells
        /// AddReferencesItem fills, which columns a click can toggle, and which TreeData rules
        /// UpdateCells runs.
        /// </summary>
        private ReferencesDialogType mDialogType;

        /// <summary>
        /// Created with the designer container, so components disposes it together with the form.
        /// The grid draws node icons from this list.
        /// </summary>
        private ImageList mDocTypeIconsList;
        /// <summary>
        /// Created only for CheckIn, by AddCommentsBlock, and null for every other type. That is
        /// why GetComments, LocalizeDialog and the resize handler only touch it after checking for
        /// CheckIn.
        /// </summary>
        private TextBox mCommentTextBox;
        private Label mCommentLabel;

        /// <summary>
        /// Backing store for Tree. Every toggle in the grid is written into this object. While it
        /// is null, UpdateOkButton, UpdateCells and UpdateHeaders return without doing anything.
        /// </summary>
        private TreeData mTree;
        #endregion private fields

        #region public fields

        #region columns
           
        /// <summary>
        /// Controls filename column
        /// </summary>
        private DataGridTreeViewColumn mFileNameColumn;
           
        /// <summary>
        /// Contains local file paths
        /// </summary>
        private DataGridViewTextBoxColumn mLocalFilePathColumn;
        /// <summary>
        /// Only SaveTo and Upload create this column. It stays null for every other type.
        /// </summary>
        private DataGridViewTextBoxColumn mNewLocationColumn;

        /// <summary>
        /// This column sits at CHECK_STATE_COLUMN_INDEX. Its cells mirror the CheckedState flag of
        /// each row's TreeData item.
        /// </summary>
        private DataGridViewDisabledCheckBoxColumn mSelectedItemsColumn;

        /// <summary>
        /// Remove local copy is created for CheckIn and UndoCheckOut, upload and retain checkout
        /// only for CheckIn, and download only for CheckOut. In any other type these fields stay
        /// null.
        /// </summary>
        private DataGridViewDisabledCheckBoxColumn mRemoveLocalCopyColumn;
        private DataGridViewDisabledCheckBoxColumn mUploadColumn;
        private DataGridViewDisabledCheckBoxColumn mRetainCheckoutColumn;
        private DataGridViewDisabledCheckBoxColumn mDownloadColumn;

        /// <summary>
        /// Status
        /// </summary>
        private DataGridView2IconsColumn mStatusColumn;
        #endregion columns

        #endregion public fields


        #region public properties

        /// <summary> The tree describing file dependencies</summary>
        public TreeData Tree
        {
            get
            {
                return mTree;
            }
            set
            {
                // Setting the tree runs a fixed sequence: build rows and count warnings, show or
                // hide the note, expand all nodes, set OK, apply rules to cells, then compute
                // headers. With null, GenerateReferencesView clears the rows, the count is 0 so
                // the note hides, and the three update calls return early.
                mTree = value;
                // The count includes every TreeData item whose Status.IsWarning is true, root
                // included. For example, a root with four children, two of them warnings, gives 2,
                // and the note shows that number.
                int warningCount = GenerateReferencesView();
                if (warningCount > 0)
                {
                    ShowNoteBlock(warningCount);
                }
                else
                {
                    HideNoteBlock();
                }
                // Expansion runs after the rows exist, because it walks the grid nodes that
                // GenerateReferencesView has just added.
                ExpandTree(null);
                UpdateOkButton(); 
                // The type's rules run inside UpdateCells before UpdateHeaders, so the header
                // checkboxes reflect the states after the rules are applied.
                UpdateCells();
                UpdateHeaders();
            }
        }

        #endregion public properties

        #region private properties
           
        #endregion private properties

        /// <summary>
        /// Keep root nodes expanded and collapse their direct children
        /// </summary>
        private void CollapseTree()
        {
            // Only the first two levels are touched: each root is expanded and its direct children
            // are collapsed. Deeper nodes keep whatever expand state they already had.
            foreach (DataGridTreeViewNode root in mReferencesDataGridTreeView.Nodes)
            {
                root.Expand(); // first level of tree should be expanded

                // the rest should be collapsed
                foreach (DataGridTreeViewNode node in root.Nodes)
                {
                    node.Collapse();
                }
            }
        }

        /// <summary>
        /// Expand directories recursively from current node
        /// </summary>
        /// <param name="root">current node</param>
        private void ExpandTree(DataGridTreeViewNode root = null)
        {
            // this is main active tree
            if (root == null)
            {
                // A null root means starting from every top-level grid node. From there the
                // recursion expands depth first down to the leaves, so the whole tree ends up
                // open.
                foreach (DataGridTreeViewNode startRoot in mReferencesDataGridTreeView.Nodes)
                {
                    ExpandTree(startRoot);
                }
                return;
            }

            // expand all nodes
            root.Expand();

            foreach (DataGridTreeViewNode node in root.Nodes)
            {
                ExpandTree(node);
            }
        }

        /// <summary>
        /// Returns the typed comment only for CheckIn. Other types never create mCommentTextBox, so
        /// the type test also stops the method from reading a null field.
        /// </summary>
        public string GetComments()
        {
            return (mDialogType == ReferencesDialogType.CheckIn) ? mCommentTextBox.Text : string.Empty;
        }

        #region public methods

        public ReferencesDlg(ReferencesDialogType dialogType)
        {
            // The order matters. InitializeComponent creates the grid, buttons and note controls
            // that everything below uses. AddSpecificUiItems must run before LocalizeDialog,
            // because for CheckIn LocalizeDialog writes to mCommentLabel, which AddCommentsBlock
            // creates.
            InitializeComponent();

            mDialogType = dialogType;

            // Seeds the baseline that ReferencesDlg_Resize subtracts from, so the first resize
            // measures its offsets from the designed size.
            mPrevHeight = Height;
            mPrevWidth = Width;

            Icon = Resources.scDocumentIco;

            // images for nodes
            mDocTypeIconsList = new ImageList(components);

            // we need only part and assm images in current version;
            mDocTypeIconsList.Images.Add(Resources.PartImg, Color.White);
            // The part image added just before this line lands in slot 0, and this assembly image
            // lands in slot 1, matching PART_IMG_INDEX and ASSM_IMG_INDEX. Color.White is the mask
            // colour, so white pixels draw as transparent.
            mDocTypeIconsList.Images.Add(Resources.AssemblyImg, Color.White);
            mReferencesDataGridTreeView.ImageList = mDocTypeIconsList;
            mReferencesDataGridTreeView.GridColor = Color.White;

            // Builds the columns, and the comment block for CheckIn. The grid needs these columns
            // before any row is added, or the cell indexes in AddReferencesItem would not exist.
            AddSpecificUiItems();
            LocalizeDialog(dialogType);
                
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Prepare data view from tree of data
        /// </summary>
        private int GenerateReferencesView()
        {
            // Returns how many TreeData items are flagged as warnings across the whole tree. New
            // rows are appended to the grid's nodes, and only a null tree clears the existing
            // rows.
            int warnings = 0;

            if (mTree != null)
            {           
                DataGridTreeViewNode root = null;

                try
                {
                    // add main item, with main item doc
                    root = AddReferencesItem(null, mTree, true);
                    // The root counts as well, so a single root flagged as a warning returns 1.
                    if (mTree.Value.Status.IsWarning)
                    {
                        warnings++;
                    }

                    // process all child items
                    if(mTree.Children != null)
                    {
                        // Each child of the root starts a depth-first walk that adds the child's
                        // subtree under the root node.
                        foreach (TreeData subTreeItem in mTree.Children)
                        {
                            GenerateReferencesItem(subTreeItem, root, ref warnings);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any failure stops the walk. Rows built so far stay in the grid, and the
                    // count reached so far is returned, so the note can show fewer warnings than
                    // the tree holds.
                    Log.Trace(exception);
                }
            }
            else
            {
                mReferencesDataGridTreeView.Rows.Clear();
            }

            return warnings;
        }

        /// <summary>
        /// Recursive function to generate data view from tree
        /// </summary>
        /// <param name="subTreeItem">new tree item</param>
        /// <param name="parentNode">parent node</param>
        /// <param name="warningsCount">current warning count</param>
        private void GenerateReferencesItem(TreeData subTreeItem, DataGridTreeViewNode parentNode, ref int warningsCount)
        {
            // Create new node for this item
            DataGridTreeViewNode nextLevel = null;
            // Each level passes its own new node as the parent for the next level, so the grid
            // nesting mirrors the TreeData nesting. warningsCount is passed by ref so the total
            // adds up across all branches.
            nextLevel = AddReferencesItem(parentNode, subTreeItem, false);
            if (subTreeItem.Value.Status.IsWarning)
            {
                warningsCount++;
            }

            // process all child items
            if (subTreeItem.Children != null)
            {
                foreach (TreeData child in subTreeItem.Children)
                {
                    GenerateReferencesItem(child, nextLevel, ref warningsCount);
                }
            }
        }

        /// <summary>
        /// Add node for a tree item, under the parent node or as a root
        /// </summary>
        /// <param name="parentNode">parent node, may be null only for root</param>
        /// <param name="newItem">tree item to add</param>
        /// <param name="isRoot">whether the item is a root node</param>
        /// <returns>created node</returns>
        private DataGridTreeViewNode AddReferencesItem(DataGridTreeViewNode parentNode, TreeData newItem, bool isRoot)
        {
            // A non-root item without a parent has nowhere to attach, so it is rejected before any
            // node is created. The root path ignores parentNode entirely.
            if (parentNode == null && !isRoot)
            {
                throw new NullReferenceException("Parent node is null");
            }

            // The new node's Tag will hold the TreeData item. CellClick and UpdateColumn read it
            // back through OwningRow.Tag to map a grid row to its data, so every row built here
            // carries its item.
            DataGridTreeViewNode newNode = null;

            // generate node
            if (isRoot)
            {
                // The file name is the node text, which the first column shows.
                newNode = mReferencesDataGridTreeView.Nodes.Add(newItem.Value.FileName);
            }
            else
            {
                newNode = parentNode.Nodes.Add(newItem.Value.FileName);
            }

            // the tag to reference the TreeData node we are using
            newNode.Tag = newItem; 

            // common
            newNode.Cells[CHECK_STATE_COLUMN_INDEX].Value = newItem.Value.CheckedState.Checked;
            (newNode.Cells[CHECK_STATE_COLUMN_INDEX] as DataGridViewDisabledCheckBoxCell).Enabled = newItem.Value.CheckedState.Enabled;

            // The status column shows the message text plus up to two icons. The divider
            // double-click handler measures these same values to size the column.
            newNode.Cells[STATUS_COLUMN_INDEX].Value = newItem.Value.Status.Message;
            (newNode.Cells[STATUS_COLUMN_INDEX] as DataGridView2IconsCell).Icon1 = newItem.Value.Status.Icon1;
            (newNode.Cells[STATUS_COLUMN_INDEX] as DataGridView2IconsCell).Icon2 = newItem.Value.Status.Icon2;

            // Fills only the columns this dialog type created. Each case must use the constants of
            // its own column layout, since an index beyond the row's cell count would throw.
            switch (mDialogType)
            {
                case ReferencesDialogType.CheckIn:
                    newNode.Cells[UPLOAD_FOR_CHECKIN_COLUMN_INDEX].Value = newItem.Value.Upload.Checked;
                    (newNode.Cells[UPLOAD_FOR_CHECKIN_COLUMN_INDEX] as DataGridViewDisabledCheckBoxCell).Enabled = newItem.Value.Upload.Enabled;
               
                    newNode.Cells[REMOVE_LOCAL_COPY_FOR_CHECKIN_COLUMN_INDEX].Value = newItem.Value.RemoveLocalCopy.Checked;
                    (newNode.Cells[REMOVE_LOCAL_COPY_FOR_CHECKIN_COLUMN_INDEX] as DataGridViewDisabledCheckBoxCell).Enabled = newItem.Value.RemoveLocalCopy.Enabled;
                    newNode.Cells[LOCAL_FILE_PATH_FOR_CHECKIN_COLUMN_INDEX].Value = newItem.Value.LocalFilePath;

                    newNode.Cells[RETAIN_CHECKOUT_FOR_CHECKIN_COLUMN_INDEX].Value = newItem.Value.RetainCheckout.Checked;
                    (newNode.Cells[RETAIN_CHECKOUT_FOR_CHECKIN_COLUMN_INDEX] as DataGridViewDisabledCheckBoxCell).Enabled = newItem.Value.RetainCheckout.Enabled;
                    break;

                case ReferencesDialogType.UndoCheckOut:
                    newNode.Cells[REMOVE_LOCAL_COPY_FOR_UNDOCHECKOUT_COLUMN_INDEX].Value = newItem.Value.RemoveLocalCopy.Checked;
                    (newNode.Cells[REMOVE_LOCAL_COPY_FOR_UNDOCHECKOUT_COLUMN_INDEX] as DataGridViewDisabledCheckBoxCell).Enabled = newItem.Value.RemoveLocalCopy.Enabled;

                    newNode.Cells[LOCAL_FILE_PATH_FOR_UNDOCHECKOUT_COLUMN_INDEX].Value = newItem.Value.LocalFilePath;
                    break;

                case ReferencesDialogType.CheckOut:
                    newNode.Cells[DOWNLOAD_FOR_CHECKOUT_COLUMN_INDEX].Value = newItem.Value.Download.Checked;
                    (newNode.Cells[DOWNLOAD_FOR_CHECKOUT_COLUMN_INDEX] as DataGridViewDisabledCheckBoxCell).Enabled = newItem.Value.Download.Enabled;
                    newNode.Cells[LOCAL_FILE_PATH_FOR_CHECKOUT_COLUMN_INDEX].Value = newItem.Value.LocalFilePath;
                    break;

                case ReferencesDialogType.SaveTo:
                    newNode.Cells[NEW_LOCATION_FOR_SAVETO_COLUMN_INDEX].Value = newItem.Value.NewLocalFilePath;
                    newNode.Cells[LOCAL_FILE_PATH_FOR_SAVETO_COLUMN_INDEX].Value = newItem.Value.LocalFilePath;
                    break;

                case ReferencesDialogType.OpenFrom:
                    newNode.Cells[LOCAL_FILE_PATH_FOR_OPENFROM_COLUMN_INDEX].Value = newItem.Value.LocalFilePath;
                    break;

                // GetLatestVersion has the same column layout as OpenFrom, so the OpenFrom index
                // points at its local path column.
                case ReferencesDialogType.GetLatestVersion:
                    newNode.Cells[LOCAL_FILE_PATH_FOR_OPENFROM_COLUMN_INDEX].Value = newItem.Value.LocalFilePath;
                    break;

                // Upload has the same layout as SaveTo, so the SaveTo indexes point at its new
                // location and local path columns.
                case ReferencesDialogType.Upload:
                    newNode.Cells[NEW_LOCATION_FOR_SAVETO_COLUMN_INDEX].Value = newItem.Value.NewLocalFilePath;
                    newNode.Cells[LOCAL_FILE_PATH_FOR_SAVETO_COLUMN_INDEX].Value = newItem.Value.LocalFilePath;
                    break;
            }

            // images for DataTreeView : if there are children, it's assembly
            if (newItem.Children != null && newItem.Children.Any())
            {
                // Any item with at least one child gets the assembly icon, whatever its Contents
                // says. For example, an item marked Part that has children still shows as an
                // assembly.
                newNode.ImageIndex = ASSM_IMG_INDEX;
            }
            else
            {
                // Leaf items choose their icon by Contents, and Indefinite also gets the part
                // icon. A Contents value not listed here leaves the node's ImageIndex unchanged.
                switch (newItem.Value.FileStatus.Contents)
                {
                    case ContentsType.Assembly:
                        newNode.ImageIndex = ASSM_IMG_INDEX;
                        break;

                    case ContentsType.Part:
                        newNode.ImageIndex = PART_IMG_INDEX;
                        break;

                    case ContentsType.Indefinite:
                        newNode.ImageIndex = PART_IMG_INDEX;
                        break;
                }
            }

            // return child node to continue processing
            return newNode;
        }

        #region UI columns stuff

        /// <summary>
        /// Method adds specific columns and ui stuff for each dialog type
        /// </summary>
        private void AddSpecificUiItems()
        {
            // The note stays hidden until Tree is assigned and warnings are counted, so the
            // designer's placeholder text never shows.
            HideNoteBlock();

            // Each type builds its own column set, and only CheckIn adds the comment block. None
            // matches no case, which leaves the grid with no columns at all.
            switch (mDialogType)
            {
                case ReferencesDialogType.CheckIn:
                    AddCheckInDialogColumns();
                    AddCommentsBlock();
                    break;

                case ReferencesDialogType.CheckOut:
                    AddCheckOutDialogColumns();
                    break;

                case ReferencesDialogType.UndoCheckOut:
                    AddUndoCheckOutDialogColumns();
                    break;

                case ReferencesDialogType.SaveTo:
                    AddSaveToDialogColumns();
                    break;

                case ReferencesDialogType.OpenFrom:
                    AddOpenFromDialogColumns();
                    break;

                case ReferencesDialogType.GetLatestVersion:
                    AddGetLatestVersionDialogColumns();
                    break;

                case ReferencesDialogType.Upload:
                    AddUploadDialogColumns();
                    break;
            }
        }

        /// <summary>
        /// Create and add to form elements for comment block
        /// </summary>
        private void AddCommentsBlock()
        {
            // A 6-pixel gap separates grid, label and text box. The block's total height is label
            // height + 100 + three gaps; for example, a 13-pixel label gives 13 + 100 + 18 = 131.
            int offset = 6; // standard offset: 6px

            
            // Layout is suspended while controls move and are added, so the form lays out once
            // when ResumeLayout runs at the end.
            this.SuspendLayout();

            mCommentLabel = new Label();

            mCommentLabel.Text = Resources.ReferencesDlg_CommentLabel;
            mCommentLabel.AutoSize = true;
            mCommentLabel.Left = mReferencesDataGridTreeView.Left;
            // The label is positioned against the grid as it stands. This runs from the
            // constructor before any user resize, so the positions follow the designed layout.
            mCommentLabel.Top = mReferencesDataGridTreeView.Bottom + offset;

            mCommentTextBox = new TextBox();
            mCommentTextBox.WordWrap = true;
            mCommentTextBox.Multiline = true;
            mCommentTextBox.Left = mReferencesDataGridTreeView.Left;
            // The text box sits one gap below the label and has the same width as the grid, so it
            // lines up with the grid's left and right edges.
            mCommentTextBox.Top = mCommentLabel.Bottom + offset;
            mCommentTextBox.Width = mReferencesDataGridTreeView.Width;
            mCommentTextBox.Height = 100;

            // This is the amount the form grows and the amount the buttons and note move down.
            int commentTextBoxH = mCommentLabel.Height + mCommentTextBox.Height + 3 * offset;

            // remove resize event before changing the dialog height
            Resize -= ReferencesDlg_Resize;
            // The resize handler is detached while the form grows, because otherwise it would
            // treat the added height as a user resize and stretch the grid by that much. Resetting
            // mPrevHeight before reattaching makes the next real resize start from the taller
            // size.
            Height += commentTextBoxH;
            mPrevHeight = Height;
            Resize += ReferencesDlg_Resize;

            // Buttons and the note move down by the block height, keeping their designed distance
            // to the bottom edge below the new block.
            mOkButton.Top += commentTextBoxH;
            mCancelButton.Top += commentTextBoxH;

            mNoteIcon.Top += commentTextBoxH;
            mNoteWarningsLabel.Top += commentTextBoxH;

            // The label and text box join Controls, so they are shown and are disposed with the
            // form like the designer controls.
            Controls.Add(mCommentLabel);
            Controls.Add(mCommentTextBox);


            ResumeLayout();

        }

        /// <summary>
        /// The count is passed as format argument 0 of the localized note text. Only the Tree
        /// setter calls this, with the count from GenerateReferencesView.
        /// </summary>
        private void ShowNoteBlock(int warningsNum)
        {
            mNoteIcon.Visible = true;
            mNoteWarningsLabel.Visible = true;
            // The text is rewritten on each call, so a second tree assignment replaces the old
            // number.
            mNoteWarningsLabel.Text = string.Format(Resources.ReferencesDlg_NoteThereAreNWarnings, warningsNum);
        }

        /// <summary>
        /// Clears the text as well as hiding both controls, so a later ShowNoteBlock always starts
        /// from a fresh text.
        /// </summary>
        private void HideNoteBlock()
        {
            mNoteIcon.Visible = false;
            mNoteWarningsLabel.Text = string.Empty;
            mNoteWarningsLabel.Visible = false;
        }

        /// <summary>
        /// Method adds columns for open from dialog
        /// </summary>
        private void AddOpenFromDialogColumns()
        {
            this.SuspendLayout();   // optimization

            // The columns are added in the exact order that the index constants assume: file name
            // 0, selection 1, status 2, local path 3.
            AddColumn_FileName();
            AddColumn_SelectedItems();
            AddColumn_Status();
            AddColumn_LocalFilePath();

            this.ResumeLayout();   // optimization
        }

        /// <summary>
        /// Method adds columns for save to dialog
        /// </summary>
        private void AddSaveToDialogColumns()
        {
            this.SuspendLayout();   // optimization

            // For SaveTo, new location is 3 and local path is 4, matching the SaveTo constants.
            AddColumn_FileName();
            AddColumn_SelectedItems();
            AddColumn_Status();
            AddColumn_NewLocation();
            AddColumn_LocalFilePath();

            this.ResumeLayout();   // optimization
        }

        /// <summary>
        /// Method adds columns for Undo Check Out dialog
        /// </summary>
        private void AddUndoCheckOutDialogColumns()
        {
            this.SuspendLayout();   // optimization

            // For UndoCheckOut, remove local copy is 3 and local path is 4.
            AddColumn_FileName();
            AddColumn_SelectedItems();
            AddColumn_Status();
            AddColumn_RemoveLocalCopy();
            AddColumn_LocalFilePath();

            this.ResumeLayout();   // optimization
        }

        /// <summary>
        /// Method adds columns for CheckOut dialog
        /// </summary>
        private void AddCheckOutDialogColumns()
        {
            this.SuspendLayout();   // optimization

            // For CheckOut, download is 3 and local path is 4.
            AddColumn_FileName();
            AddColumn_SelectedItems();
            AddColumn_Status();
            AddColumn_Download();
            AddColumn_LocalFilePath();

            this.ResumeLayout();   // optimization
        }

        /// <summary>
        /// Method adds columns for CheckIn dialog
        /// </summary>
        private void AddCheckInDialogColumns()
        {
            this.SuspendLayout();   // optimization

            // For CheckIn, retain checkout is 3, upload 4, remove local copy 5 and local path 6,
            // the same order AddReferencesItem and UpdateColumn expect.
            AddColumn_FileName();
            AddColumn_SelectedItems();
            AddColumn_Status();
            AddColumn_RetainCheckout();
            AddColumn_Upload();
            AddColumn_RemoveLocalCopy();
            AddColumn_LocalFilePath();

            this.ResumeLayout();   // optimization
        }

        /// <summary>
        /// Method adds columns for GetLatestVersion dialog
        /// </summary>
        private void AddGetLatestVersionDialogColumns()
        {
            this.SuspendLayout();   // optimization

            // GetLatestVersion has the same four columns as OpenFrom, which is why the two types
            // share the OpenFrom path index.
            AddColumn_FileName();
            AddColumn_SelectedItems();
            AddColumn_Status();
            AddColumn_LocalFilePath();

            this.ResumeLayout();   // optimization
        }

        /// <summary>
        /// Method adds columns for Upload dialog
        /// </summary>
        private void AddUploadDialogColumns()
        {
            this.SuspendLayout();   // optimization

            // Upload has the same five columns as SaveTo, which lets AddReferencesItem reuse the
            // SaveTo indexes for it.
            AddColumn_FileName();
            AddColumn_SelectedItems();
            AddColumn_Status();
            AddColumn_NewLocation();
            AddColumn_LocalFilePath();

            this.ResumeLayout();   // optimization
        }

        /// <summary>
        /// DataTree requires first column to be DataGridTreeViewColumn
        /// </summary>
        private void AddColumn_FileName()
        {
            // add subitems screen
            mFileNameColumn = new DataGridTreeViewColumn();

            // set custom header toggles everything
            DatagridViewExpandBoxHeaderCell checkBoxHeader = new DatagridViewExpandBoxHeaderCell();
            // The file name header is an expand box, not a selection checkbox. Its click runs
            // OnMainExpandBoxHeaderClicked, which expands or collapses the whole tree.
            checkBoxHeader.OnCheckBoxClicked += OnMainExpandBoxHeaderClicked;

            mFileNameColumn.HeaderCell = checkBoxHeader;
            // There is no default image, because AddReferencesItem gives each node its own
            // ImageIndex.
            mFileNameColumn.DefaultNodeImage = null;
            mFileNameColumn.HeaderText = Resources.ReferencesDlg_FileNameColumnHeader;
            mFileNameColumn.Name = "mFileNameColumn";
            // The column is not read-only, so clicks on it pass CellClick's read-only test. No
            // case toggles index 0, so such a click only refreshes cells and headers.
            mFileNameColumn.ReadOnly = false;
            mFileNameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            mFileNameColumn.Width = 250;
            mReferencesDataGridTreeView.Columns.Add(mFileNameColumn);
        }

        /// <summary>
        /// A click on the header checkbox runs OnMainUploadHeaderClicked, which sets the upload
        /// flag on every item. The header text comes from the overwrite resource.
        /// </summary>
        private void AddColumn_Upload()
        {
            // add subitems screen
            mUploadColumn = new DataGridViewDisabledCheckBoxColumn();
            DatagridViewCheckBoxHeaderCell checkBoxHeader = new DatagridViewCheckBoxHeaderCell();
            checkBoxHeader.OnCheckBoxClicked += OnMainUploadHeaderClicked;
            mUploadColumn.HeaderCell = checkBoxHeader;
            mUploadColumn.Name = "mUploadColumn";
            mUploadColumn.Width = 75;
            mUploadColumn.HeaderText = Resources.ReferencesDlg_OverwriteColumnHeader;
            mReferencesDataGridTreeView.Columns.Add(mUploadColumn);
        }

        /// <summary>
        /// A click on the header checkbox runs OnMainRetainCheckoutHeaderClicked, which sets the
        /// retain checkout flag across the tree. Only CheckIn adds this column.
        /// </summary>
        private void AddColumn_RetainCheckout()
        {
            // add subitems screen
            mRetainCheckoutColumn = new DataGridViewDisabledCheckBoxColumn();
            DatagridViewCheckBoxHeaderCell checkBoxHeader = new DatagridViewCheckBoxHeaderCell();
            checkBoxHeader.OnCheckBoxClicked += OnMainRetainCheckoutHeaderClicked;
            mRetainCheckoutColumn.HeaderCell = checkBoxHeader;
            mRetainCheckoutColumn.Name = "mRetainCheckoutColumn";
            mRetainCheckoutColumn.Width = 105;
            mRetainCheckoutColumn.HeaderText = Resources.ReferencesDlg_RetainCheckoutColumnHeader;
            mReferencesDataGridTreeView.Columns.Add(mRetainCheckoutColumn);
        }

        /// <summary>
        /// A click on the header checkbox runs OnMainDownloadHeaderClicked. Only CheckOut adds this
        /// column.
        /// </summary>
        private void AddColumn_Download()
        {
            // add subitems screen
            mDownloadColumn = new DataGridViewDisabledCheckBoxColumn();
            DatagridViewCheckBoxHeaderCell checkBoxHeader = new DatagridViewCheckBoxHeaderCell();
            checkBoxHeader.OnCheckBoxClicked += OnMainDownloadHeaderClicked;
            mDownloadColumn.HeaderCell = checkBoxHeader;
            mDownloadColumn.Name = "mDownloadColumn";
            mDownloadColumn.Width = 75;
            mDownloadColumn.HeaderText = Resources.ReferencesDlg_DownloadColumnHeader;
            mReferencesDataGridTreeView.Columns.Add(mDownloadColumn);
        }

        /// <summary>
        /// This selection column sits at index 1 in every type. Its header checkbox sets
        /// CheckedState on the whole tree through OnMainCheckBoxHeaderClicked.
        /// </summary>
        private void AddColumn_SelectedItems()
        {
            mSelectedItemsColumn = new DataGridViewDisabledCheckBoxColumn();
            DatagridViewCheckBoxHeaderCell checkBoxHeader = new DatagridViewCheckBoxHeaderCell();
            checkBoxHeader.OnCheckBoxClicked += OnMainCheckBoxHeaderClicked;
            mSelectedItemsColumn.HeaderCell = checkBoxHeader;
            mSelectedItemsColumn.Name = "mCheckBoxesColumn";
            mSelectedItemsColumn.Width = 75;

            // OpenFrom and GetLatestVersion share one header text. None matches no case and leaves
            // the header text unset.
            switch(mDialogType)
            {
                case ReferencesDialogType.CheckIn:
                    mSelectedItemsColumn.HeaderText = Resources.ReferencesDlg_CheckInColumnHeader;
                    break;
                case ReferencesDialogType.CheckOut:
                    mSelectedItemsColumn.HeaderText = Resources.ReferencesDlg_CheckOutColumnHeader;
                    break;
                case ReferencesDialogType.UndoCheckOut:
                    mSelectedItemsColumn.HeaderText = Resources.ReferencesDlg_DiscardColumnHeader;
                    break;
                case ReferencesDialogType.SaveTo:
                    mSelectedItemsColumn.HeaderText = Resources.ReferencesDlg_SaveColumnHeader;
                    break;
                case ReferencesDialogType.OpenFrom:
                    mSelectedItemsColumn.HeaderText = Resources.ReferencesDlg_GetLatestVersionColumnHeader;
                    break;
                case ReferencesDialogType.GetLatestVersion:
                    mSelectedItemsColumn.HeaderText = Resources.ReferencesDlg_GetLatestVersionColumnHeader;
                    break;
                case ReferencesDialogType.Upload:
                    mSelectedItemsColumn.HeaderText = Resources.ReferencesDlg_UploadColumnHeader;
                    break;
            }

            // The tag is set to false, and nothing in this class reads it back.
            mSelectedItemsColumn.Tag = false; // do not CheckedAll

            mReferencesDataGridTreeView.Columns.Add(mSelectedItemsColumn);
        }

        /// <summary>
        /// Status is read-only, so CellClick ignores clicks on it. It has no header checkbox, so
        /// UpdateHeaders never touches it.
        /// </summary>
        private void AddColumn_Status()
        {
            mStatusColumn = new DataGridView2IconsColumn();
            mStatusColumn.HeaderText = Resources.ReferencesDlg_StatusColumnHeader;
            mStatusColumn.Name = "mStatusColumn";
            mStatusColumn.ReadOnly = true;
            mReferencesDataGridTreeView.Columns.Add(mStatusColumn);
        }

        /// <summary>
        /// Shared by CheckIn (index 5) and UndoCheckOut (index 3). The same header handler serves
        /// both, since it marks the tree regardless of index.
        /// </summary>
        private void AddColumn_RemoveLocalCopy()
        {
            // informing column
            mRemoveLocalCopyColumn = new DataGridViewDisabledCheckBoxColumn();

            DatagridViewCheckBoxHeaderCell checkBoxHeader = new DatagridViewCheckBoxHeaderCell();
            checkBoxHeader.OnCheckBoxClicked += OnMainRemoveLocalCopyHeaderClicked;

            mRemoveLocalCopyColumn.HeaderCell = checkBoxHeader;
            mRemoveLocalCopyColumn.HeaderText = Resources.ReferencesDlg_RemoveLocalCopyColumnHeader;
            mRemoveLocalCopyColumn.Name = "mRemoveLocalCopyColumn";
            mRemoveLocalCopyColumn.Width = 125;
            mReferencesDataGridTreeView.Columns.Add(mRemoveLocalCopyColumn);
        }

        private void AddColumn_NewLocation()
        {
            // Read-only, so CellClick never edits it. It fills the leftover width but never
            // shrinks below 150 pixels.
            mNewLocationColumn = new DataGridViewTextBoxColumn();
            mNewLocationColumn.ReadOnly = true;
            mNewLocationColumn.HeaderText = Resources.ReferencesDlg_NewLocationColumnHeader;
            mNewLocationColumn.Name = "mNewLocationColumn";
            mNewLocationColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            mNewLocationColumn.MinimumWidth = 150;
            mNewLocationColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            mReferencesDataGridTreeView.Columns.Add(mNewLocationColumn);
        }

        private void AddColumn_LocalFilePath()
        {
            // Read-only and set to fill the width. In SaveTo and Upload it shares the spare width
            // with the new location column, and each keeps at least 150 pixels.
            mLocalFilePathColumn = new DataGridViewTextBoxColumn();
            mLocalFilePathColumn.ReadOnly = true;
            mLocalFilePathColumn.HeaderText = Resources.ReferencesDlg_LocalFilePathColumnHeader;
            mLocalFilePathColumn.Name = "mLocalFilePathColumn";
            mLocalFilePathColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            mLocalFilePathColumn.MinimumWidth = 150;
            mLocalFilePathColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            mReferencesDataGridTreeView.Columns.Add(mLocalFilePathColumn);

        }

        #endregion UI columns stuff

        #region handlers

        /// <summary>
        /// Process and keep dialog elements resizing
        /// </summary>
        private void ReferencesDlg_Resize(object sender, EventArgs e)
        {
            // Controls are moved by how much the form changed since the last event rather than by
            // anchoring. The grid stretches, OK and Cancel follow the bottom-right corner, and the
            // note follows the bottom edge. For example, going from 700 to 760 wide with the
            // height unchanged widens the grid by 60 and shifts both buttons 60 to the right.
            try
            {
                // Find offsets
                int offsetX = (Width - mPrevWidth); // horizontal offset
                int offsetY = (Height - mPrevHeight); // vertical offset

                // eliminate value changes in cases of minimization/maximization
                if (mPrevHeight == 0)
                {
                    // A stored size of zero gives no usable baseline, so that axis is left
                    // unmoved. The current size is still recorded at the end.
                    offsetY = 0;
                }
                if (mPrevWidth == 0)
                {
                    offsetX = 0;
                }

                // Resize the tree grid horizontally and/or vertically
                mReferencesDataGridTreeView.Width += offsetX;
                mReferencesDataGridTreeView.Height += offsetY;

                // move buttons right and/or down
                mOkButton.Left += offsetX;
                mOkButton.Top += offsetY;
                mCancelButton.Left += offsetX;
                mCancelButton.Top += offsetY;
                
                // move note icon and warning label down
                mNoteIcon.Top += offsetY;
                mNoteWarningsLabel.Top += offsetY;

                // Only CheckIn has a comment block. It moves down with the bottom edge and widens
                // with the grid, but never grows taller.
                if (mDialogType == ReferencesDlg.ReferencesDialogType.CheckIn)
                {
                    mCommentLabel.Top += offsetY;
                    mCommentTextBox.Top += offsetY;
                    mCommentTextBox.Width += offsetX;
                }

                // remember new width and height
                mPrevWidth = Width;
                // These become the baseline for the next resize event.
                mPrevHeight = Height;
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed. The stored size is then not updated, so the
                // next event measures from the older size.
                Log.Trace(exception);
            }
        }

        /// <summary>
        /// Cancel 
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                // DialogResult is set before Close, so ShowDialog returns Cancel. The same button
                // is also the form's CancelButton, so Escape closes the dialog too.
                DialogResult = DialogResult.Cancel;
                Close();
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }

        /// <summary>
        /// Save 
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                // OK can only be clicked while UpdateOkButton has left it enabled.
                DialogResult = DialogResult.OK;
                Close();

            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }

        /// <summary>
        /// Description: Size status column to fit all contents
        /// </summary>
        private void ReferencesDataGridTreeView_ColumnDividerDoubleClick(object sender, DataGridViewColumnDividerDoubleClickEventArgs e)
        {
            // Only the status column gets custom sizing. Leaving Handled false lets the grid apply
            // its default auto-fit for every other divider.
            if (e.ColumnIndex != STATUS_COLUMN_INDEX)
            {
                e.Handled = false;
                return;
            }

            int minWidth = 0;
            DataGridView2IconsCell cell = null;
            int cellWidth;
            
            // The width is that of the widest row: measured message text plus 17 pixels per icon,
            // plus 5 at the end. For example, text 120 wide with both icons gives 154 and a column
            // of 159. With no rows the column becomes 5 wide.
            foreach (DataGridViewRow row in mReferencesDataGridTreeView.Rows)
            {
                cell = (row.Cells[STATUS_COLUMN_INDEX] as DataGridView2IconsCell);
                cellWidth = TextRenderer.MeasureText(cell.Value as string, cell.Style.Font).Width;
                if (cell.Icon1 != null)
                {
                    cellWidth += 17;
                }
                if (cell.Icon2 != null)
                {
                    cellWidth += 17;
                }

                if (cellWidth > minWidth)
                {
                    minWidth = cellWidth;
                }
            }
            // Sizing only looks at rows currently in the collection, so the result follows
            // whatever tree is loaded at the moment.
            mReferencesDataGridTreeView.Columns[STATUS_COLUMN_INDEX].Width = minWidth + 5;

            // Handled
            e.Handled = true;
        }

        /// <summary>
        /// Localize dialog for different generation modes
        /// </summary>
        /// <param name="dialogType"></param>
        private void LocalizeDialog(ReferencesDialogType dialogType)
        {
            // Button texts come from resources and replace the literal texts set in
            // InitializeComponent.
            mOkButton.Text = Resources.Button_OK;
            mCancelButton.Text = Resources.Button_Cancel;

            // setup dialog specific text localization

            switch (dialogType)
            {
                // This needs mCommentLabel to exist already, which holds because the constructor
                // calls AddSpecificUiItems first.
                case ReferencesDialogType.CheckIn:
                    this.Text = Resources.ReferencesDlg_Title_CheckIn;
                    mCommentLabel.Text = Resources.ReferencesDlg_CommentLabel;
                    break;

                case ReferencesDialogType.CheckOut:
                    this.Text = Resources.ReferencesDlg_Title_CheckOut;
                    break;

                case ReferencesDialogType.UndoCheckOut:
                    this.Text = Resources.ReferencesDlg_Title_UndoCheckOut;
                    break;
                    
                case ReferencesDialogType.SaveTo:
                    this.Text = Resources.ReferencesDlg_Title_SaveTo;
                    break;
                    
                case ReferencesDialogType.OpenFrom:
                    this.Text = Resources.ReferencesDlg_Title_OpenFrom;
                    break;
                    
                case ReferencesDialogType.GetLatestVersion:
                    this.Text = Resources.ReferencesDlg_Title_GetLatestVersion;
                    break;

                case ReferencesDialogType.Upload:
                    this.Text = Resources.ReferencesDlg_Title_Upload;
                    break;

            }
        }

        /// <summary>
        /// OK is disabled only when the warning count equals the node count. For example, 4 nodes
        /// with 4 warnings disables it, while 4 nodes with 3 warnings enables it. Only the Tree
        /// setter calls this, so later toggles do not change the button, and a null tree leaves it
        /// as it was.
        /// </summary>
        private void UpdateOkButton()
        {
            if (mTree == null)
            {
                return;
            }

            int warningCount = TreeData.GetWarningCount(mTree);
            int totalCount = TreeData.GetNodeCount(mTree);

            if (warningCount == totalCount)
            {
                mOkButton.Enabled = false;
            }
            else
            {
                mOkButton.Enabled = true;
            }
        }

        /// <summary>
        /// Process toggling checkmarks
        /// </summary>
        private void ReferencesDataGridTreeView_CellClick(object sender, DataGridViewCellEventArgs e)
        {

            // get row
            if (e.RowIndex < 0)
            {
                // A click on a column header arrives with RowIndex -1 and is ignored here, without
                // the refresh in the finally block.
                return;
            }

            try
            {
                // get cell
                DataGridViewCell cell = mReferencesDataGridTreeView.Rows[e.RowIndex].Cells[e.ColumnIndex];

                TreeData cellCorrespondingTreeData = null;
                // Read-only cells (status, new location, local path) yield no TreeData, and
                // neither do rows without a tag. The method returns here, but the finally block
                // still refreshes cells and headers.
                if (cell != null && cell.ReadOnly == false)
                {
                    cellCorrespondingTreeData = cell.OwningRow.Tag as TreeData;
                }

                if (cellCorrespondingTreeData == null)
                {
                    return;
                }

                // process checkmarks toggling respectively to dialog type
                switch (mDialogType)
                {
                    // Each type toggles only its own checkbox columns, and a click on any other
                    // editable column changes nothing. SaveTo, OpenFrom, GetLatestVersion and
                    // Upload can only toggle the selection column.
                    case ReferencesDialogType.CheckIn:
                        switch (e.ColumnIndex)
                        {
                            case CHECK_STATE_COLUMN_INDEX:
                                // Convert.ToBoolean treats a null cell value as false, so an empty
                                // cell becomes checked on the first click. The new cell value is
                                // then copied into the matching TreeData flag.
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.CheckedState.Checked = Convert.ToBoolean(cell.Value);
                                break;

                            case REMOVE_LOCAL_COPY_FOR_CHECKIN_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.RemoveLocalCopy.Checked = Convert.ToBoolean(cell.Value);
                                break;

                            case UPLOAD_FOR_CHECKIN_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.Upload.Checked = Convert.ToBoolean(cell.Value);
                                break;

                            case RETAIN_CHECKOUT_FOR_CHECKIN_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.RetainCheckout.Checked = Convert.ToBoolean(cell.Value);
                                break;
                        }
                        break;

                    case ReferencesDialogType.CheckOut:
                        switch (e.ColumnIndex)
                        {
                            case CHECK_STATE_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.CheckedState.Checked = Convert.ToBoolean(cell.Value);
                                break;

                            case DOWNLOAD_FOR_CHECKOUT_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.Download.Checked = Convert.ToBoolean(cell.Value);
                                break;
                        }
                        break;

                    case ReferencesDialogType.UndoCheckOut:
                        switch (e.ColumnIndex)
                        {
                            case CHECK_STATE_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.CheckedState.Checked = Convert.ToBoolean(cell.Value);
                                break;

                            case REMOVE_LOCAL_COPY_FOR_UNDOCHECKOUT_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.RemoveLocalCopy.Checked = Convert.ToBoolean(cell.Value);
                                break;
                        }
                        break;

                    case ReferencesDialogType.SaveTo:
                        switch (e.ColumnIndex)
                        {
                            case CHECK_STATE_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.CheckedState.Checked = Convert.ToBoolean(cell.Value);
                                break;
                        }
                        break;

                    case ReferencesDialogType.OpenFrom:
                        switch (e.ColumnIndex)
                        {
                            case CHECK_STATE_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.CheckedState.Checked = Convert.ToBoolean(cell.Value);
                                break;
                        }
                        break;

                    case ReferencesDialogType.GetLatestVersion:
                        switch (e.ColumnIndex)
                        {
                            case CHECK_STATE_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.CheckedState.Checked = Convert.ToBoolean(cell.Value);
                                break;
                        }
                        break;

                    case ReferencesDialogType.Upload:
                        switch (e.ColumnIndex)
                        {
                            case CHECK_STATE_COLUMN_INDEX:
                                cell.Value = !Convert.ToBoolean(cell.Value);
                                cellCorrespondingTreeData.Value.CheckedState.Checked = Convert.ToBoolean(cell.Value);
                                break;
                        }
                        break;

                }
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
            finally
            {
                // row updating, header updating
                UpdateCells();
                // Runs on every path after the RowIndex check, including early returns and caught
                // exceptions. After any row click, the grid is re-read from the TreeData and the
                // rules have applied.
                UpdateHeaders();
            }
        }

        /// <summary>
        /// The selection column is re-read first. Then the type's rules run on the tree and only
        /// that type's extra columns are re-read, so they show the values and enabled states left
        /// by the rules. SaveTo, OpenFrom, GetLatestVersion and Upload run no rules and refresh
        /// only the selection column.
        /// </summary>
        private void UpdateCells()
        {
            if (mTree == null)
            {
                return;
            }

            UpdateColumn(CHECK_STATE_COLUMN_INDEX);
            switch (mDialogType)
            {
                case ReferencesDialogType.CheckIn:
                    mTree.UpdateCheckInRules();
                    UpdateColumn(UPLOAD_FOR_CHECKIN_COLUMN_INDEX);
                    UpdateColumn(RETAIN_CHECKOUT_FOR_CHECKIN_COLUMN_INDEX);
                    UpdateColumn(REMOVE_LOCAL_COPY_FOR_CHECKIN_COLUMN_INDEX);
                    break;

                case ReferencesDialogType.CheckOut:
                    mTree.UpdateCheckOutRules();
                    UpdateColumn(DOWNLOAD_FOR_CHECKOUT_COLUMN_INDEX);
                    break;

                case ReferencesDialogType.UndoCheckOut:
                    mTree.UpdateUndoCheckOutRules();
                    UpdateColumn(REMOVE_LOCAL_COPY_FOR_UNDOCHECKOUT_COLUMN_INDEX);
                    break;
            }
        }

        /// <summary>
        /// Update specific cells in row regarding to dialog type
        /// </summary>
        private void UpdateColumn(int columnIndex)
        {
            // Update general treeview cells
            for (int row = 0; row < mReferencesDataGridTreeView.Rows.Count; row++)
            {
                // Cells that are not disabled-checkbox cells, such as text or status cells, are
                // skipped. The index must still be below the row's cell count.
                DataGridViewDisabledCheckBoxCell cell = (mReferencesDataGridTreeView.Rows[row].Cells[columnIndex] as DataGridViewDisabledCheckBoxCell);
                if (cell != null)
                {
                    TreeData cellCorrespondingTreeData = cell.OwningRow.Tag as TreeData;
                    if (cellCorrespondingTreeData != null)
                    {
                        // check for general state
                        if (CHECK_STATE_COLUMN_INDEX == columnIndex)
                        {
                            // For the selection column only the value is copied. Its enabled state
                            // stays as AddReferencesItem set it.
                            cell.Value = cellCorrespondingTreeData.Value.CheckedState.Checked;
                        }

                        switch (mDialogType)
                        {
                            case ReferencesDialogType.CheckIn:

                                // The other checkbox columns copy both the enabled state and the
                                // value from their TreeData flag, because the rules can change
                                // either one.
                                if (UPLOAD_FOR_CHECKIN_COLUMN_INDEX == columnIndex)
                                {
                                    cell.Enabled = cellCorrespondingTreeData.Value.Upload.Enabled;
                                    cell.Value = cellCorrespondingTreeData.Value.Upload.Checked;
                                }
                                else if (RETAIN_CHECKOUT_FOR_CHECKIN_COLUMN_INDEX == columnIndex)
                                {
                                    cell.Enabled = cellCorrespondingTreeData.Value.RetainCheckout.Enabled;
                                    cell.Value = cellCorrespondingTreeData.Value.RetainCheckout.Checked;
                                }
                                else if (REMOVE_LOCAL_COPY_FOR_CHECKIN_COLUMN_INDEX == columnIndex)
                                {
                                    cell.Enabled = cellCorrespondingTreeData.Value.RemoveLocalCopy.Enabled;
                                    cell.Value = (cellCorrespondingTreeData.Value.RemoveLocalCopy.Checked);
                                }

                                break;

                            case ReferencesDialogType.CheckOut:

                                if (DOWNLOAD_FOR_CHECKOUT_COLUMN_INDEX == columnIndex)
                                {
                                    cell.Enabled = cellCorrespondingTreeData.Value.Download.Enabled;
                                    cell.Value = cellCorrespondingTreeData.Value.Download.Checked;
                                }
                                break;

                            case ReferencesDialogType.UndoCheckOut:
                                
                                if (REMOVE_LOCAL_COPY_FOR_UNDOCHECKOUT_COLUMN_INDEX == columnIndex)
                                {
                                    cell.Enabled = cellCorrespondingTreeData.Value.RemoveLocalCopy.Enabled;
                                    cell.Value = (cellCorrespondingTreeData.Value.RemoveLocalCopy.Checked);
                                }
                                break;
                        }
                    }
                }
            }
        }
        

        /// <summary>
        /// Update state and enabled state for header cells
        /// </summary>
        private void UpdateHeaders()
        {
            // Each header checkbox is set from a common-state query on the whole tree. The ref
            // counters those queries fill are not used here.
            if (mTree == null)
            {
                return;
            }

            // Columns = Header row cells
            // General treeview changing
            DatagridViewCheckBoxHeaderCell mainHeaderCheckBox = (mReferencesDataGridTreeView.Columns[CHECK_STATE_COLUMN_INDEX].HeaderCell as DatagridViewCheckBoxHeaderCell);
            // The as-cast skips header cells that are not checkbox headers, such as the file name
            // expand box.
            if (mainHeaderCheckBox != null)
            {
                int selectedChildren = 0;
                mainHeaderCheckBox.Checked = this.mTree.GetCommonCheckForCheckedState(ref selectedChildren);
            }

            switch (mDialogType)
            {
                case ReferencesDialogType.CheckIn:

                    mainHeaderCheckBox = (mReferencesDataGridTreeView.Columns[UPLOAD_FOR_CHECKIN_COLUMN_INDEX].HeaderCell as DatagridViewCheckBoxHeaderCell);
                    if (mainHeaderCheckBox != null)
                    {
                        int uploadState = 0;
                        mainHeaderCheckBox.Checked = this.mTree.GetCommonUploadState(ref uploadState);
                    }

                    mainHeaderCheckBox = (mReferencesDataGridTreeView.Columns[RETAIN_CHECKOUT_FOR_CHECKIN_COLUMN_INDEX].HeaderCell as DatagridViewCheckBoxHeaderCell);
                    if (mainHeaderCheckBox != null)
                    {
                        int retainCheckoutState = 0;
                        mainHeaderCheckBox.Checked = this.mTree.GetCommonRetainCheckoutState(ref retainCheckoutState);
                    }

                    mainHeaderCheckBox = (mReferencesDataGridTreeView.Columns[REMOVE_LOCAL_COPY_FOR_CHECKIN_COLUMN_INDEX].HeaderCell as DatagridViewCheckBoxHeaderCell);
                    if (mainHeaderCheckBox != null)
                    {
                        int removeLocalCopyState = 0;
                        mainHeaderCheckBox.Checked = this.mTree.GetCommonRemoveLocalCopyState(ref removeLocalCopyState);
                    }
                    break;

                case ReferencesDialogType.CheckOut:
                    mainHeaderCheckBox = (mReferencesDataGridTreeView.Columns[DOWNLOAD_FOR_CHECKOUT_COLUMN_INDEX].HeaderCell as DatagridViewCheckBoxHeaderCell);
                    if (mainHeaderCheckBox != null)
                    {
                        int downloadState = 0;
                        mainHeaderCheckBox.Checked = this.mTree.GetCommonDownloadState(ref downloadState);
                    }
                    break;

                case ReferencesDialogType.UndoCheckOut:
                    mainHeaderCheckBox = (mReferencesDataGridTreeView.Columns[REMOVE_LOCAL_COPY_FOR_UNDOCHECKOUT_COLUMN_INDEX].HeaderCell as DatagridViewCheckBoxHeaderCell);
                    if (mainHeaderCheckBox != null)
                    {
                        int removeLocalCopyState = 0;
                        mainHeaderCheckBox.Checked = this.mTree.GetCommonRemoveLocalCopyState(ref removeLocalCopyState);
                    }
                    break;
            }

            // Refresh repaints the grid, so header checkbox changes show at once.
            mReferencesDataGridTreeView.Refresh();
        }

        /// <summary>
        /// Description: Process main header checkbox events: toggling of checkbox always toggles everything, If
        /// it was selected, it reverses to not selected on next click.
        /// </summary>
        private void OnMainCheckBoxHeaderClicked(bool target)
        {
            // Applies the target to every item's CheckedState, then lets the rules and the header
            // states catch up. mTree must be set before this can run.
            mTree.MarkCheckedState(target);
            UpdateCells();
            UpdateHeaders();
        }

        /// <summary>
        /// Description: Process file name header expand box events: collapses the tree if it is expanded,
        /// otherwise expands it.
        /// </summary>
        private void OnMainExpandBoxHeaderClicked(bool target)
        {
            // The target argument is ignored here. The header cell's own Expanded flag decides
            // whether the tree collapses or expands.
            DatagridViewExpandBoxHeaderCell headerCell = mReferencesDataGridTreeView.Columns[FILE_NAME_COLUMN_INDEX].HeaderCell as DatagridViewExpandBoxHeaderCell;
            if (headerCell == null)
            {
                return;
            }

            if (headerCell.Expanded)
            {
                CollapseTree();
            }
            else
            {
                ExpandTree(null);
            }

            // Only the cells are refreshed after expanding or collapsing. The header checkboxes
            // stay as they were.
            UpdateCells();
        }

        /// <summary>
        /// Description: Process upload header checkbox events: toggling of checkbox always toggles everything, If
        /// it was selected, it reverses to not selected on next click.
        /// </summary>
        private void OnMainUploadHeaderClicked(bool target)
        {
            // Sets the upload flag everywhere, then reapplies the CheckIn rules through
            // UpdateCells before the headers are recomputed.
            mTree.MarkUploadState(target);
            UpdateCells();
            UpdateHeaders();
        }

        /// <summary>
        /// Description: Process download header checkbox events: toggling of checkbox always toggles everything, If
        /// it was selected, it reverses to not selected on next click.
        /// </summary>
        private void OnMainDownloadHeaderClicked(bool target)
        {
            // Sets the download flag everywhere, then reapplies the CheckOut rules before the
            // headers are recomputed.
            mTree.MarkDownloadState(target);
            UpdateCells();
            UpdateHeaders();
        }

        /// <summary>
        /// Description: Process remove local copy header checkbox events: toggling of checkbox always toggles everything, If
        /// it was selected, it reverses to not selected on next click.
        /// </summary>
        private void OnMainRemoveLocalCopyHeaderClicked(bool target)
        {
            // Serves both CheckIn and UndoCheckOut. UpdateCells then runs the rules and re-reads
            // the column index of the current type.
            mTree.MarkRemoveLocalCopyState(target);
            UpdateCells();
            UpdateHeaders();
        }

        /// <summary>
        /// Description: Process retain checkout header checkbox events: toggling of checkbox always toggles everything, If
        /// it was selected, it reverses to not selected on next click.
        /// </summary>
        private void OnMainRetainCheckoutHeaderClicked(bool target)
        {
            // Sets the retain checkout flag across the tree, then reapplies the CheckIn rules and
            // the header states.
            mTree.MarkRetainCheckoutState(target);
            UpdateCells();
            UpdateHeaders();
        }

        #endregion handlers

        #endregion private methods

        #region Windows dialog overrides

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // components holds both image lists and is disposed only during explicit disposal. The
            // base call then disposes the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle28 = new DataGridViewCellStyle();
            mReferencesDataGridTreeView = new DataGridTreeView();
            mOkButton = new System.Windows.Forms.Button();
            mCancelButton = new System.Windows.Forms.Button();
            mReferencesImageList = new ImageList(components);
            mNoteIcon = new PictureBox();
            mNoteWarningsLabel = new Label();
            ((System.ComponentModel.ISupportInitialize)(mReferencesDataGridTreeView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(mNoteIcon)).BeginInit();
            SuspendLayout();
            // 
            // mReferencesDataGridTreeView
            // 
            mReferencesDataGridTreeView.AllowUserToAddRows = false;
            mReferencesDataGridTreeView.AllowUserToDeleteRows = false;
            mReferencesDataGridTreeView.AllowUserToResizeRows = false;
            mReferencesDataGridTreeView.BackgroundColor = System.Drawing.SystemColors.Window;
            mReferencesDataGridTreeView.BorderStyle = BorderStyle.Fixed3D;
            mReferencesDataGridTreeView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle28.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle28.BackColor = SystemColors.Control;
            dataGridViewCellStyle28.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            dataGridViewCellStyle28.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle28.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle28.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle28.WrapMode = DataGridViewTriState.False;
            mReferencesDataGridTreeView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle28;
            mReferencesDataGridTreeView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            mReferencesDataGridTreeView.EditMode = DataGridViewEditMode.EditProgrammatically;
            mReferencesDataGridTreeView.ImageList = null;
            mReferencesDataGridTreeView.Location = new System.Drawing.Point(12, 12);
            mReferencesDataGridTreeView.Name = "mReferencesDataGridTreeView";
            mReferencesDataGridTreeView.RowHeadersVisible = false;
            mReferencesDataGridTreeView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            mReferencesDataGridTreeView.Size = new System.Drawing.Size(644, 256);
            mReferencesDataGridTreeView.TabIndex = 0;
            mReferencesDataGridTreeView.CellClick += new DataGridViewCellEventHandler(ReferencesDataGridTreeView_CellClick);
            mReferencesDataGridTreeView.ColumnDividerDoubleClick += new DataGridViewColumnDividerDoubleClickEventHandler(ReferencesDataGridTreeView_ColumnDividerDoubleClick);
            // 
            // mOkButton
            // 
            mOkButton.Location = new System.Drawing.Point(499, 274);
            mOkButton.Name = "mOkButton";
            mOkButton.Size = new System.Drawing.Size(75, 23);
            mOkButton.TabIndex = 1;
            mOkButton.Text = "OK";
            mOkButton.UseVisualStyleBackColor = true;
            mOkButton.Click += new System.EventHandler(OkButton_Click);
            // 
            // mCancelButton
            // 
            mCancelButton.DialogResult = DialogResult.Cancel;
            mCancelButton.Location = new System.Drawing.Point(581, 274);
            mCancelButton.Name = "mCancelButton";
            mCancelButton.Size = new System.Drawing.Size(75, 23);
            mCancelButton.TabIndex = 1;
            mCancelButton.Text = "Cancel";
            mCancelButton.UseVisualStyleBackColor = true;
            mCancelButton.Click += new System.EventHandler(CancelButton_Click);
            // 
            // mReferencesImageList
            // 
            mReferencesImageList.ColorDepth = ColorDepth.Depth8Bit;
            mReferencesImageList.ImageSize = new System.Drawing.Size(16, 16);
            mReferencesImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // mNoteIcon
            // 
            mNoteIcon.Image = global::SpaceClaimAddIn.Properties.Resources.WarningSmallImg;
            mNoteIcon.Location = new System.Drawing.Point(12, 276);
            mNoteIcon.Name = "mNoteIcon";
            mNoteIcon.Size = new System.Drawing.Size(16, 16);
            mNoteIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            mNoteIcon.TabIndex = 2;
            mNoteIcon.TabStop = false;
            // 
            // mNoteWarningsLabel
            // 
            mNoteWarningsLabel.Location = new System.Drawing.Point(34, 279);
            mNoteWarningsLabel.Name = "mNoteWarningsLabel";
            mNoteWarningsLabel.Size = new System.Drawing.Size(459, 13);
            mNoteWarningsLabel.TabIndex = 3;
            mNoteWarningsLabel.Text = "You have N warnings";
            // 
            // ReferencesDlg
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = this.mCancelButton;
            ClientSize = new System.Drawing.Size(668, 314);
            this.Controls.Add(mCancelButton);
            this.Controls.Add(mOkButton);
            this.Controls.Add(mNoteWarningsLabel);
            this.Controls.Add(mNoteIcon);
            this.Controls.Add(mReferencesDataGridTreeView);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(450, 350);
            Name = "ReferencesDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Resize += ReferencesDlg_Resize;
            ((System.ComponentModel.ISupportInitialize)(mReferencesDataGridTreeView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(mNoteIcon)).EndInit();
            ResumeLayout(false);

        }

        #endregion Component designer generated code

        /// <summary>
        /// Tree view of the referenced documents
        /// </summary>
        private DataGridTreeView mReferencesDataGridTreeView;

        /// <summary>
        /// Ok button.
        /// </summary>
        private Button mOkButton;

        /// <summary>
        /// Cancel button.
        /// </summary>
        private Button mCancelButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private ImageList mReferencesImageList;
        /// <summary>
        /// The warning icon and label make up the note block. ShowNoteBlock and HideNoteBlock
        /// toggle it, and AddCommentsBlock and the resize handler move it.
        /// </summary>
        private PictureBox mNoteIcon;
        private Label mNoteWarningsLabel;


        #endregion Dialog overrides
    }
}
