/*
 * Runs a modal Windows Forms dialog that lets the user pick a document-library server, browse its
 * folder tree and file list, create subfolders and start synchronization, and exposes the chosen
 * server, folder, file and file name through its public Result properties. Selecting a server
 * starts a background worker that connects, lists every library item and, in Save mode, gathers
 * check-out statuses. Every control update made from that worker goes through executeUICode, which
 * marshals it onto the UI thread. Selection events in the tree and list feed setResultFile and
 * setResultFolder, and every change to the result state re-evaluates CanClose, which enables the
 * action button and sets the warning text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SpaceClaimAddIn.Server;
using SpaceClaim.Api.V9;
using Utils;

namespace SpaceClaimAddIn.UI
{
    internal class WorkspaceForm : Form
    {
        /// <summary>
        /// Win32 tree-view message base; the edit-label messages below are offsets from it and are
        /// sent to start in-place editing of a node.
        /// </summary>
        public const int TV_FIRST = 0x1100;
        public const int TVM_EDITLABELA = TV_FIRST + 14;
        public const int TVM_EDITLABELW = TV_FIRST + 65;

        public const string WIN_FILE_ICON_KEY = "winFile";
        public const string WIN_FOLDER_ICON_KEY = "winFolder";
        public const string SC_DOC_ICON_KEY = "scDocument";
        const string SC_DOC_EXTENSION = ".scdoc";
        private const int MIN_FILES_PNL_WIDTH = 200;

        /// <summary>
        /// Fixed at construction; it switches the close rule, text-box editability, title and the
        /// extension prompt between Open and Save behaviour.
        /// </summary>
        private readonly WorkSpaceFormType Type;
        /// <summary>
        /// Replaced by resetFolderWorker before each server load, so this first instance never has
        /// a DoWork handler and is never run.
        /// </summary>
        private scBackgroundWorker mFolder_work = new scBackgroundWorker();
        /// <summary>
        /// Loading spinner placed on the form itself, not on the folder panel, so it can float over
        /// the tree while it is disabled.
        /// </summary>
        private PictureBox mFolders_pic = new PictureBox();
        /// <summary>
        /// Set by ProcessCmdKey when Escape is pressed and cleared only in createNewFolder;
        /// AfterLabelEdit treats it as a cancelled new-folder name.
        /// </summary>
        private bool mEditCanceled = false;
        /// <summary>
        /// Decides whether the dialog may finish, and as a side effect sets or clears the warning
        /// label. Open needs a server and a selected file path. Save needs a server, a folder and a
        /// non-empty name, and the combined path "/Docs" + "/" + "a.scdoc" = "/Docs/a.scdoc" is
        /// refused only if it is a known item whose status says CheckedOutByOther. An unknown path
        /// (a new file) or a null status is allowed.
        /// </summary>
        private bool CanClose
        {
            get
            {
                bool res = false;
                if (Type == WorkSpaceFormType.Open)
                {
                    if (ResultServer != null && mResultFilePath != null)
                    {
                        res = true;
                    }
                }
                else
                {
                    if (ResultServer != null && mResultFolderPath != null && !string.IsNullOrEmpty(ResultFileName))
                    {
                        var path = mResultFolderPath + "/" + ResultFileName;
                        // Keys come from the library listing built in activateServer; this
                        // dictionary is only filled in Save mode.
                        if (mFileStatuses.ContainsKey(path))
                        {
                            var fileInfo = mFileStatuses[path];
                            if (fileInfo!=null)
                            {
                                if (fileInfo.CheckedOut!=CheckedOutType.CheckedOutByOther)
                                {
                                    res = true;
                                }
                                else
                                {
                                    Warning = $"This file is checked-out by '{fileInfo.LockedBy}'";
                                }
                            }
                            else
                            {
                                res = true;
                            }
                        }
                        else
                        {
                            res = true;
                        }
                    }

                }
                // Any passing check wipes a check-out warning left by an earlier evaluation.
                if (res)
                {
                    Warning = String.Empty;
                }
                return res;
            }
        }
        private IServer mResultServer;
        private string mResultFolderPath;
        private string mResultFilePath;
        private string mResultFileName;
        /// <summary>
        /// Null until the first Save-mode load; then maps each item's relative path to the status
        /// the server fills in, or null.
        /// </summary>
        private Dictionary<string, IFileStatus> mFileStatuses = null; 

        private IContainer components;
        private Label mServer_lbl;
        private ComboBox mServer_combo;
        private Panel mTop_pnl;
        private Panel mBottom_pnl;
        private Panel mFolders_pnl;
        private Splitter mFolders_split;
        private Panel mFiles_pnl;
        private Button mSyncAll_btn;
        private Button mActionButton;
        private Button mCancelButton;
        private TextBox mFileName_text;
        private Label mFileName_lbl;
        private TreeView mFolders_tree;
        private ListView mFiles_list;
        private ImageList mItemIcons_imList;
        private ContextMenuStrip mFolder_strip;
        private ToolStripMenuItem mCreateFolder_menu;
        private ToolStripMenuItem mRename_menu;
        private ToolStripMenuItem mSynchronizeFolder_menu;
        private Label mWarningLabel;

        /// <summary>
        /// Resolved from the server on every read, not cached, so each access asks ResultServer
        /// again.
        /// </summary>
        public IFolder ResultFolder
        {
            get
            {
                if (ResultServer != null && !String.IsNullOrEmpty(mResultFolderPath))
                {
                    return ResultServer.GetFolderByRelativePath(mResultFolderPath);
                }
                return null;
            }
        }

        public IFile ResultFile
        {
            get
            {
                if (ResultServer != null && !String.IsNullOrEmpty(mResultFilePath))
                {
                    return ResultServer.GetFileByRelativePath(mResultFilePath);
                }
                return null;
            }
        }

        /// <summary>
        /// The setter re-evaluates the action button, so typing a name or having setResultFile
        /// mirror one into the text box updates Save availability at once.
        /// </summary>
        public String ResultFileName
        {
            get { return mResultFileName; }
            set
            {
                mResultFileName = value;
                tuneActionButtonEnabled();
            }
        }

        /// <summary>
        /// activateServer writes mResultServer directly, bypassing this setter and its button
        /// refresh.
        /// </summary>
        public IServer ResultServer
        {
            get { return mResultServer; }
            set
            {
                mResultServer = value;
                tuneActionButtonEnabled();
            }
        }

        public string Warning
        {
            get
            {
                return mWarningLabel.Text;
            }
            set
            {
                mWarningLabel.Text = value;
            }
        }

        /// <summary>
        /// The server list is added to the combo before any selection handler is attached, so no
        /// load starts until Load runs.
        /// </summary>
        public WorkspaceForm(IServer[] servers, WorkSpaceFormType type)
        {
            InitializeComponent();
            Type = type;
            Icon = Properties.Resources.scDocumentIco;
            this.mItemIcons_imList.Images.Add(WorkspaceForm.WIN_FILE_ICON_KEY, Properties.Resources.winFileIco);
            this.mItemIcons_imList.Images.Add(WorkspaceForm.WIN_FOLDER_ICON_KEY, Properties.Resources.winFolderIco);
            this.mItemIcons_imList.Images.Add(WorkspaceForm.SC_DOC_ICON_KEY, Properties.Resources.scDocumentIco);

            initLoadingImage();
            localizeDialog();
            updateMinimumSize();
            this.mServer_combo.Items.AddRange(servers);

            if (type == WorkSpaceFormType.Open)
            {
                this.mFileName_text.ReadOnly = true;
            }

            // Most input handlers are attached in Load instead, after the initial file name is
            // copied into the text box.
            this.Load += WorkspaceForm_Load;
            mFolders_tree.AfterLabelEdit += mFolders_tree_AfterLabelEdit;
            FormClosed += WorkspaceForm_FormClosed;
            Warning = String.Empty;
        }


        void WorkspaceForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Done before TextChanged is attached, so the copy does not write back into
                // ResultFileName.
                this.mFileName_text.Text = this.ResultFileName;
                this.mServer_combo.SelectedIndexChanged += mServer_combo_SelectedIndexChanged;
                this.mFiles_list.SelectedIndexChanged += mFiles_list_SelectedIndexChanged;
                this.mFileName_text.TextChanged += mFileName_text_TextChanged;
                this.mActionButton.Click += mActionButton_Click;
                this.mFolders_tree.Resize += new EventHandler(mFolders_tree_Resize);

                // Runs after SelectedIndexChanged is attached, so a restored server immediately
                // starts a background load.
                restoreLastUsedServer();

                // Falls back to the first server when none was restored; this assignment also
                // raises SelectedIndexChanged and loads it.
                if (this.mServer_combo.Items.Count > 0 && this.mServer_combo.SelectedIndex == -1)
                {
                    this.mServer_combo.SelectedIndex = 0;
                }
                tuneActionButtonEnabled();

            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }


        void mActionButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void mCancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// A new worker is used for each change, and any load still running is aborted first. The
        /// file and folder selection are cleared because they belonged to the previous server.
        /// </summary>
        private void mServer_combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            resetFolderWorker();
            mFolder_work.RunWorkerAsync();
            setResultFile(null);
            setResultFolder(null);
        }

        /// <summary>
        /// Rebuilds the file list from the selected folder: child folder nodes first, then its
        /// files. Redraw of both controls is blocked while the list is filled.
        /// </summary>
        private void mFolders_tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node is FolderNode)
            {
                FolderNode folder = e.Node as FolderNode;
                using (new WinFormsRedrawBlocker(mFolders_tree))
                using (new WinFormsRedrawBlocker(mFiles_list))
                {
                    this.mFiles_list.Items.Clear();
                    foreach (FolderNode fold in folder.Nodes.Cast<FolderNode>())
                    {
                        this.mFiles_list.Items.Add(getListViewItem(fold));
                    }
                    foreach (string file in folder.Files)
                    {
                        this.mFiles_list.Items.Add(getListViewItem(file));
                    }
                }
                setResultFolder(folder.FolderPath);
                this.mFiles_list.Invalidate();
            }
            else if (e.Node != null)
            {
                Log.Trace("One of the nodes in the tree is not FolderNode. NodeName " + e.Node.Name);
                Log.Trace(e.Node.ToString());
                Log.Trace(e.Node.GetType().FullName);
            }
        }

        /// <summary>
        /// A folder item's Tag is the tree node itself, so it is found by reference and selected,
        /// which runs AfterSelect and lists its contents. A file item copies its name into the text
        /// box; in Open mode a double click finishes the dialog when CanClose passes.
        /// </summary>
        private void mFiles_list_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem item = mFiles_list.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                if (item.Tag is FolderNode)
                {
                    FolderNode folder = item.Tag as FolderNode;

                    FolderNode treeNode = this.mFolders_tree.Nodes.Descendants().Where(node => node == folder).
                        FirstOrDefault() as FolderNode;
                    treeNode.Expand();
                    mFolders_tree.SelectedNode = treeNode;
                }
                else if (item.Tag is String)
                {
                    // The first click of the double click has already set the result path through
                    // SelectedIndexChanged, so only the name is set here.
                    this.mFileName_text.Text = item.Tag.ToString().GetNameFromRelativePath();
                    if (Type == WorkSpaceFormType.Open && CanClose)
                    {
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                }
            }
        }

        private void mFileName_text_TextChanged(object sender, EventArgs e)
        {
            ResultFileName = mFileName_text.Text;
        }

        /// <summary>
        /// With MultiSelect off, at most one item is selected. A folder item updates only the
        /// result folder and leaves any result file in place. An empty selection clears the result
        /// file.
        /// </summary>
        private void mFiles_list_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedItem = mFiles_list.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
            if (selectedItem != null && selectedItem.Tag is string)
            {
                setResultFile(selectedItem.Tag as string);
            }
            else if (selectedItem != null && selectedItem.Tag is FolderNode)
            {
                setResultFolder((selectedItem.Tag as FolderNode).FolderPath);
            }
            else
            {
                setResultFile(null);
            }
        }

        private void mSyncAll_btn_Click(object sender, EventArgs e)
        {
            // Passes an empty folder path, whereas the folder menu passes the selected node's
            // FullPath.
            runSyncOperation("");
        }

        /// <summary>
        /// Right-click does not select a tree node by itself, so the node under the cursor is
        /// selected here. Over empty space the menu is cancelled. The tree fills its panel at
        /// (0,0), so panel client coordinates equal tree coordinates.
        /// </summary>
        private void mFolder_strip_Opening(object sender, CancelEventArgs e)
        {
            Point point = mFolders_pnl.PointToClient(Control.MousePosition);
            TreeNode node = this.mFolders_tree.GetNodeAt(point);
            if (node != null)
            {
                this.mFolders_tree.SelectedNode = node;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void mCreateFolder_menu_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.mFolders_tree.SelectedNode is FolderNode)
                {
                    this.mFolders_tree.SelectedNode.Expand();
                    createNewFolder(this.mFolders_tree.SelectedNode);
                }
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }

        /// <summary>
        /// Completes a new-folder edit started by createNewFolder. e.Label is null when the text
        /// was left unchanged, so the default text is used. Escape or an empty name throws
        /// UserCanceledException, which the outer catch turns into removing the placeholder without
        /// logging. A case-insensitive clash with a sibling folder shows a message and reopens the
        /// editor.
        /// </summary>
        private void mFolders_tree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            string newName = e.Label ?? e.Node.Text;
            try
            {
                FolderNode parent = e.Node.Parent as FolderNode;
                if (mEditCanceled)
                    throw new UserCanceledException();
                if (string.IsNullOrEmpty(newName))
                    throw new UserCanceledException();

                bool exists = parent.Nodes.Cast<TreeNode>().Any(folder => folder is FolderNode &&
                    folder.Name.Equals(newName, StringComparison.OrdinalIgnoreCase));
                if (exists)
                {
                    MessageBox.Show(string.Format(Properties.Resources.WorkSpaceForm_AlreadyExists, newName),
                        Properties.Resources.Addin_MsgBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Utils.WinAPI.SendMessage(mFolders_tree.Handle, TVM_EDITLABELA, 0, e.Node.Handle.ToInt32());
                    return;
                }

                // Editing is switched off before the server call so no other label can be edited
                // meanwhile.
                this.mFolders_tree.LabelEdit = false;
                try
                {
                    var parentFolder = this.ResultServer.GetFolderByRelativePath(parent.FolderPath);
                    IFolder createdNode = parentFolder.CreateFolder(newName);
                    // The placeholder is a plain TreeNode; it is replaced by a FolderNode built
                    // from the server's own RelativeUrl.
                    e.Node.Remove();
                    parent.Nodes.Add(new FolderNode(createdNode.RelativeUrl));
                }
                catch (Exception exception)
                {
                    Log.Trace(exception);
                    e.Node.Remove();
                }
            }
            catch (Exception exception)
            {
                this.mFolders_tree.LabelEdit = false;
                e.Node.Remove();

                if (!(exception is UserCanceledException))
                {
                    Log.Trace(exception);
                }
            }
        }

        private void WorkspaceForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // The last server is remembered only after a confirmed choice, not after Cancel.
                if (this.DialogResult == DialogResult.OK && this.ResultServer != null)
                {
                    storeLastUsedServer();
                }
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }

        private void mSynchronizeFolder_menu_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.mFolders_tree.SelectedNode is FolderNode)
                {
                    runSyncOperation(this.mFolders_tree.SelectedNode.FullPath);
                }
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }

        /// <summary>
        /// Runs on the worker thread, so the combo is read through executeUICode. A null selection
        /// (index -1) still reaches activateServer, which then leaves the tree empty.
        /// </summary>
        private void LoadServer_DoWork(object sender, DoWorkEventArgs e)
        {
            IServer selectedItem = null;
            executeUICode(() => { selectedItem = mServer_combo.SelectedItem as IServer; });
            if (selectedItem == null || selectedItem != ResultServer)
            {
                activateServer(selectedItem);
            }
        }

        void mFolders_tree_Resize(object sender, EventArgs e)
        {
            updateLoadingImageLocation();
        }

        void split_SplitterMoved(object sender, SplitterEventArgs e)
        {
            updateMinimumSize();
        }

        /// <summary>
        /// In Open mode, confirming a file without the document extension (compared in lower case)
        /// asks the user; any answer but Yes keeps the dialog open.
        /// </summary>
        private void WorkspaceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && Type == WorkSpaceFormType.Open)
            {
                if (!ResultFileName.ToLower().EndsWith(SC_DOC_EXTENSION) &&
                        MessageBox.Show(Properties.Resources.WorkSpaceForm_FileTypeWarning,
                                        Properties.Resources.Addin_MsgBoxTitle,
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Synchronization is only offered while the current server reports Online.
        /// </summary>
        private void UpdateSynchAllButton()
        {
            if (ResultServer != null && ResultServer.Status == eServerStatus.Connected)
            {
                mSyncAll_btn.Enabled = true;
            }
            else
            {
                mSyncAll_btn.Enabled = false;
            }
        }


        /// <summary>
        /// Matches the stored name against server names case-insensitively; with no match the
        /// selection stays unset and Load picks index 0.
        /// </summary>
        private void restoreLastUsedServer()
        {
            String name = Addin.Settings.LastDisplayedServer;
            if (!String.IsNullOrEmpty(name))
            {
                var server = this.mServer_combo.Items.ToEnumerable().
                    Where(obj => obj is IServer && (obj as IServer).Name.ToLower() == name.ToLower()).FirstOrDefault();
                if (server != null)
                {
                    this.mServer_combo.SelectedItem = server;
                }
            }
        }

        private void storeLastUsedServer()
        {
            Addin.Settings.LastDisplayedServer = this.ResultServer.Name;
        }

        /// <summary>
        /// Region is built from the image so the spinner's transparent areas do not cover the tree.
        /// </summary>
        private void initLoadingImage()
        {
            mFolders_pic.Image = Properties.Resources.LoadImg;
            mFolders_pic.Size = mFolders_pic.Image.Size;
            mFolders_pic.Visible = false;
            this.mFolders_pic.Region = WorkspaceUIExtensions.TransparentRegion(mFolders_pic.Image);
            this.Controls.Add(mFolders_pic);
            this.mFolders_pic.BringToFront();
            updateLoadingImageLocation();
        }

        /// <summary>
        /// Loads a server's tree; it runs on the worker thread and also from runSyncOperation on
        /// the UI thread. The controls are disabled and the spinner shown, the connection is
        /// retried until Online, and all items are listed. Root folders are added first and then
        /// every item is merged in by addItem. The final block always re-enables the controls and,
        /// when folderToActivateRelativePath is given, reselects the matching folder.
        /// </summary>
        private void activateServer(IServer server, string folderToActivateRelativePath = null)
        {
            executeUICode(() =>
                {
                    mFolders_tree.Nodes.Clear();
                    mFiles_list.Clear();
                    mFolders_pic.Visible = true;
                    mFolders_tree.Enabled = false;
                    mFiles_list.Enabled = false;
                    mSyncAll_btn.Enabled = false;
                });
            mResultServer = server;
            try
            {
                if (server != null)
                {
                    while (server.Status != eServerStatus.Connected)
                    {
                        Addin.Vault.ConnectToServer(server);
                    }
                    // In Save mode the dictionary is reused: it is cleared if already filled, or
                    // created on first use.
                    IEnumerable<ILibraryItem> items = server.GetListItems(null, true);
                    if (Type == WorkSpaceFormType.Save)
                    {
                        if ((mFileStatuses!=null) && (mFileStatuses.Count > 0))
                        {
                            mFileStatuses.Clear();
                        }
                        else if (mFileStatuses == null)
                        {
                            mFileStatuses = new Dictionary<string, IFileStatus>();
                        }
                        foreach (var item in items)
                        {
                            // Each key starts with a null status; the server fills the values in
                            // place through GetFileStatuses.
                            mFileStatuses.Add(item.RelativePath, null);
                        }
                        server.GetFileStatuses(mFileStatuses);
                    }

                    //Requesting the thread synchronization
                    IEnumerable<string> rootFolders =server.Folders.Select(fold => fold.RelativeUrl);
                    // Select is lazy, so server.Folders is enumerated here inside the UI callback
                    // rather than on the worker thread.
                    executeUICode(() =>
                    {
                        foreach (string rootFolder in rootFolders)
                        {
                            mFolders_tree.Nodes.Add(new FolderNode(rootFolder));
                        }
                        foreach (ILibraryItem item in items)
                        {
                            addItem(item);
                        }
                    });
                }

            }
            catch (UserCanceledException)
            {
                // Clearing the selection raises SelectedIndexChanged again, which runs a load with
                // no server and leaves the tree empty.
                executeUICode(() => { mServer_combo.SelectedIndex = -1; });
            }
            catch (ServerNotFoundException)
            {
                executeUICode(() =>
                {
                    MessageBox.Show(string.Format(Properties.Resources.WorkSpaceForm_ServerNotFound, server.Name));
                });
            }
            finally
            {
                executeUICode(() =>
                    {
                        mFolders_pic.Visible = false;
                        mFolders_tree.Enabled = true;
                        mFiles_list.Enabled = true;
                        UpdateSynchAllButton();
                        if (folderToActivateRelativePath != null)
                        {
                            this.mFolders_tree.SelectedNode = mFolders_tree.Nodes.Descendants().Cast<FolderNode>().Where(node => node.FolderPath == folderToActivateRelativePath).FirstOrDefault();
                        }
                    });
            }
        }

        /// <summary>
        /// Walks an item's path through the tree, creating missing parent folders, then adds it as
        /// a folder node or as a file of its parent. E.g. "/Lib/A/b.scdoc" splits into Lib, A and
        /// b.scdoc; the loop visits Lib and A, creating FolderNode("/Lib") and FolderNode("/Lib/A")
        /// if absent, and b.scdoc is then added to "/Lib/A".
        /// </summary>
        private void addItem(ILibraryItem item)
        {
            var tokens = item.RelativePath.Split('/').Where(token => !String.IsNullOrEmpty(token));
            var nodes = mFolders_tree.Nodes;
            TreeNode curFolder = null;

            for (int i = 0; i < tokens.Count() - 1; i++)
            {
                // ContainsKey compares each node's Name with the single path segment.
                if (nodes.ContainsKey(tokens.ElementAt(i)))
                {
                    curFolder = nodes[tokens.ElementAt(i)];
                }
                else
                {
                    string path = "";
                    foreach (var token in tokens.Take(i + 1))
                    {
                        path += '/' + token;
                    }
                    curFolder = new FolderNode(path);
                    nodes.Add(curFolder);
                }
                nodes = curFolder.Nodes;
            }
            if (item.IsFolder)
            {
                if (!nodes.ContainsKey(tokens.Last()))
                    nodes.Add(new FolderNode(item.RelativePath));
            }
            else
            {
                (curFolder as FolderNode).AddFile(item.RelativePath);
            }
        }

        /// <summary>
        /// Keeps the files pane at least its minimum width: a 160-pixel folder panel gives a
        /// minimum form width of 360. The height is left unchanged.
        /// </summary>
        private void updateMinimumSize()
        {
            this.MinimumSize = new Size(mFolders_pnl.Width + MIN_FILES_PNL_WIDTH, this.MinimumSize.Height);
        }

        /// <summary>
        /// The name is the last path segment and the Tag keeps the full relative path for later
        /// selection. The extension test for the icon is case-sensitive.
        /// </summary>
        private ListViewItem getListViewItem(string relativeFilePath)
        {
            ListViewItem item = new ListViewItem();
            item.Name = relativeFilePath.GetNameFromRelativePath();
            item.Text = item.Name;
            item.Tag = relativeFilePath;
            if (item.Name.EndsWith(SC_DOC_EXTENSION))
            {
                item.ImageKey = WorkspaceForm.SC_DOC_ICON_KEY;
            }
            else
            {
                item.ImageKey = WorkspaceForm.WIN_FILE_ICON_KEY;
            }
            return item;
        }

        private ListViewItem getListViewItem(FolderNode folder)
        {
            return new ListViewItem()
            {
                Name = folder.Name,
                Text = folder.Name,
                ImageKey = WorkspaceForm.WIN_FOLDER_ICON_KEY,
                Tag = folder
            };
        }

        private void localizeDialog()
        {
            if (this.Type == WorkSpaceFormType.Open)
            {
                this.Text = Properties.Resources.WorkSpaceForm_Title_Open;
                this.mActionButton.Text = Properties.Resources.WorkSpaceForm_Load_btn;
            }
            else
            {
                this.Text = Properties.Resources.WorkSpaceForm_Title_Save;
                this.mActionButton.Text = Properties.Resources.WorkSpaceForm_Save_btn;
            }
            this.mServer_lbl.Text = Properties.Resources.WorkSpaceForm_ServerName_lbl;
            this.mFileName_lbl.Text = Properties.Resources.WorkSpaceForm_FileName_lbl;
            this.mSyncAll_btn.Text = Properties.Resources.WorkSpaceForm_SyncAll_btn;
            this.mCancelButton.Text = Properties.Resources.Button_Cancel;
            this.mCreateFolder_menu.Text = Properties.Resources.WorkSpaceForm_CreateFolder;
            this.mRename_menu.Text = Properties.Resources.WorkSpaceForm_RenameFolder;
        }

        /// <summary>
        /// Reading CanClose also updates the warning text, so this is also what refreshes the
        /// check-out message.
        /// </summary>
        private void tuneActionButtonEnabled()
        {
            mActionButton.Enabled = CanClose;
        }

        /// <summary>
        /// Only records Escape; the key is still passed on to normal processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                mEditCanceled = true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Invoke waits until the UI thread has run the action, so the worker sees its results, and
        /// called on the UI thread it runs inline. Before the window handle exists the action is
        /// skipped without running.
        /// </summary>
        private void executeUICode(Action action)
        {
            if (IsHandleCreated)
            {
                this.Invoke(action);
            }
        }

        private void resetFolderWorker()
        {
            if (mFolder_work != null && mFolder_work.IsBusy)
            {
                mFolder_work.Abort();
            }
            mFolder_work = new scBackgroundWorker();
            mFolder_work.DoWork += LoadServer_DoWork;
        }

        /// <summary>
        /// Centres the spinner over the tree in form coordinates: with panel at (7,49), a 160x191
        /// tree and a 32-pixel image, x = 7+80-16 = 71 and y = 49+95-16 = 128.
        /// </summary>
        private void updateLoadingImageLocation()
        {
            if (mFolders_pic != null && mFolders_tree != null && mFolders_pnl != null && mFolders_pic.Image != null)
            {
                mFolders_pic.Location = new Point(
                    mFolders_tree.Left + mFolders_pnl.Left + mFolders_tree.Width / 2 - mFolders_pic.Image.Width / 2,
                    mFolders_tree.Top + mFolders_pnl.Top + mFolders_tree.Height / 2 - mFolders_pic.Image.Height / 2);
            }
            if (mFolders_pic == null)
            {
                Log.Trace("WorkspaceForm::updateLoadingImageLocation mFolders_pic is not initialized");
            }
            if (mFolders_tree == null)
            {
                Log.Trace("WorkspaceForm::updateLoadingImageLocation mFolders_tree is not initialized");
            }
            if (mFolders_pnl == null)
            {
                Log.Trace("WorkspaceForm::updateLoadingImageLocation mFolders_pnl is not initialized");
            }
        }

        /// <summary>
        /// Adds a plain placeholder node, resets the Escape flag and sends the edit-label message
        /// so the user types the name at once; AfterLabelEdit does the rest.
        /// </summary>
        private void createNewFolder(TreeNode parentNode)
        {
            this.mFolders_tree.LabelEdit = true;
            TreeNode newFolder = parentNode.Nodes.Add(Properties.Resources.WorkSpaceForm_NewFolderName);
            parentNode.Expand();
            newFolder.ImageKey = WorkspaceForm.WIN_FOLDER_ICON_KEY;
            newFolder.SelectedImageKey = WorkspaceForm.WIN_FOLDER_ICON_KEY;
            mEditCanceled = false;
            Utils.WinAPI.SendMessage(mFolders_tree.Handle, TVM_EDITLABELA, 0, newFolder.Handle.ToInt32());
        }

        /// <summary>
        /// In Open mode the text box mirrors the selected file name, and its TextChanged event
        /// feeds ResultFileName. In Save mode the user's typed name is left alone.
        /// </summary>
        private void setResultFile(String relativeFilePath)
        {
            mResultFilePath = relativeFilePath;
            if (Type == WorkSpaceFormType.Open)
            {
                if (String.IsNullOrEmpty(relativeFilePath))
                {
                    this.mFileName_text.Text = null;
                }
                else
                {
                    this.mFileName_text.Text = relativeFilePath.GetNameFromRelativePath();
                }
            }
            tuneActionButtonEnabled();
        }

        private void setResultFolder(String relativeFolderPath)
        {
            mResultFolderPath = relativeFolderPath;
            tuneActionButtonEnabled();
            UpdateSynchAllButton();
        }

        /// <summary>
        /// Runs the add-in's synchronize command synchronously with the form disabled and a status
        /// title. The server is handed over through SynchronizeCapsule. Afterwards the tree is
        /// reloaded and the previously selected folder reselected.
        /// </summary>
        private void runSyncOperation(string folderPath)
        {
            string activePath = null;
            if (ResultFolder != null)
            {
                activePath = ResultFolder.RelativeUrl;
            }

            string oldText = this.Text;
            this.Text = "Synchronizing with server...";
            this.Enabled = false;
            SynchronizeCapsule.ActiveServer = this.ResultServer;
            Addin.ExecuteCommandWithData("SpaceClaimAddIn.Synchronize", folderPath);
            // after synchronization docs in the current sketch workspace may be outdated
            // we have to close and reopen them, so that user will work with actualized versions
            if (SynchronizeCapsule.DocumentsToRefresh != null)
            {
                // The list is copied now so the reopen on close uses this run's documents even if
                // the shared list changes later.
                var docsToRefresh = SynchronizeCapsule.DocumentsToRefresh.ToArray();
                this.FormClosed += (closedSender, ea) =>
                {
                    DocumentHelper.ReopenDocuments(docsToRefresh, null);
                };
            }
            this.Enabled = true;
            this.Text = oldText;
            activateServer(ResultServer, activePath);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the top panel with the server combo, a left folder panel with the tree and its
        /// context menu, a splitter, the file list filling the rest, and a bottom panel with the
        /// file name, warning and buttons. Only some handlers are wired here; the others are
        /// attached in the constructor and in Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.mServer_lbl = new Label();
            this.mServer_combo = new ComboBox();
            this.mTop_pnl = new Panel();
            this.mBottom_pnl = new Panel();
            this.mWarningLabel = new Label();
            this.mSyncAll_btn = new Button();
            this.mActionButton = new Button();
            this.mCancelButton = new Button();
            this.mFileName_text = new TextBox();
            this.mFileName_lbl = new Label();
            this.mFolders_pnl = new Panel();
            this.mFolders_tree = new TreeView();
            this.mFolder_strip = new ContextMenuStrip(this.components);
            this.mCreateFolder_menu = new ToolStripMenuItem();
            this.mRename_menu = new ToolStripMenuItem();
            this.mSynchronizeFolder_menu = new ToolStripMenuItem();
            this.mItemIcons_imList = new ImageList(this.components);
            this.mFolders_split = new Splitter();
            this.mFiles_pnl = new Panel();
            this.mFiles_list = new ListView();
            this.mTop_pnl.SuspendLayout();
            this.mBottom_pnl.SuspendLayout();
            this.mFolders_pnl.SuspendLayout();
            this.mFolder_strip.SuspendLayout();
            this.mFiles_pnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // mServer_lbl
            // 
            this.mServer_lbl.AutoSize = true;
            this.mServer_lbl.Location = new Point(-3, 18);
            this.mServer_lbl.Name = "mServer_lbl";
            this.mServer_lbl.Size = new Size(94, 13);
            this.mServer_lbl.TabIndex = 0;
            this.mServer_lbl.Text = "SharePoint server:";
            // 
            // mServer_combo
            // 
            this.mServer_combo.Dock = DockStyle.Top;
            this.mServer_combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mServer_combo.FormattingEnabled = true;
            this.mServer_combo.Location = new Point(100, 15);
            this.mServer_combo.Name = "mServer_combo";
            this.mServer_combo.Size = new Size(362, 21);
            this.mServer_combo.TabIndex = 1;
            // 
            // mTop_pnl
            // 
            this.mTop_pnl.Controls.Add(this.mServer_lbl);
            this.mTop_pnl.Controls.Add(this.mServer_combo);
            this.mTop_pnl.Dock = DockStyle.Top;
            this.mTop_pnl.Location = new Point(7, 0);
            this.mTop_pnl.Name = "mTop_pnl";
            this.mTop_pnl.Padding = new Padding(100, 15, 8, 0);
            this.mTop_pnl.Size = new Size(470, 49);
            this.mTop_pnl.TabIndex = 4;
            // 
            // mBottom_pnl
            // 
            this.mBottom_pnl.Controls.Add(this.mWarningLabel);
            this.mBottom_pnl.Controls.Add(this.mSyncAll_btn);
            this.mBottom_pnl.Controls.Add(this.mActionButton);
            this.mBottom_pnl.Controls.Add(this.mCancelButton);
            this.mBottom_pnl.Controls.Add(this.mFileName_text);
            this.mBottom_pnl.Controls.Add(this.mFileName_lbl);
            this.mBottom_pnl.Dock = DockStyle.Bottom;
            this.mBottom_pnl.Location = new Point(7, 240);
            this.mBottom_pnl.Name = "mBottom_pnl";
            this.mBottom_pnl.Padding = new Padding(67, 15, 8, 0);
            this.mBottom_pnl.Size = new Size(470, 92);
            this.mBottom_pnl.TabIndex = 5;
            // 
            // mWarningLabel
            // 
            this.mWarningLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(204)));
            this.mWarningLabel.ForeColor = Color.Red;
            this.mWarningLabel.Location = new Point(66, 38);
            this.mWarningLabel.Name = "mWarningLabel";
            this.mWarningLabel.Size = new Size(396, 15);
            this.mWarningLabel.TabIndex = 6;
            this.mWarningLabel.Text = "Warning";
            // 
            // mSyncAll_btn
            // 
            this.mSyncAll_btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.mSyncAll_btn.AutoSize = true;
            this.mSyncAll_btn.Image = Properties.Resources.WorkspaceImg;
            this.mSyncAll_btn.ImageAlign = ContentAlignment.MiddleLeft;
            this.mSyncAll_btn.Location = new Point(0, 55);
            this.mSyncAll_btn.Name = "mSyncAll_btn";
            this.mSyncAll_btn.Size = new Size(102, 23);
            this.mSyncAll_btn.TabIndex = 5;
            this.mSyncAll_btn.Text = "Synchronize All";
            this.mSyncAll_btn.TextAlign = ContentAlignment.MiddleRight;
            this.mSyncAll_btn.UseVisualStyleBackColor = true;
            this.mSyncAll_btn.Click += new EventHandler(this.mSyncAll_btn_Click);
            // 
            // mActionButton
            // 
            this.mActionButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.mActionButton.Location = new Point(314, 55);
            this.mActionButton.Name = "mActionButton";
            this.mActionButton.Size = new Size(75, 23);
            this.mActionButton.TabIndex = 4;
            this.mActionButton.Text = "Save";
            this.mActionButton.UseVisualStyleBackColor = true;
            // 
            // mCancelButton
            // 
            this.mCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.mCancelButton.DialogResult = DialogResult.Cancel;
            this.mCancelButton.Location = new Point(395, 55);
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.Size = new Size(75, 23);
            this.mCancelButton.TabIndex = 3;
            this.mCancelButton.Text = "Cancel";
            this.mCancelButton.UseVisualStyleBackColor = true;
            this.mCancelButton.Click += new EventHandler(this.mCancelButton_Click);
            // 
            // mFileName_text
            // 
            this.mFileName_text.Dock = DockStyle.Top;
            this.mFileName_text.Location = new Point(67, 15);
            this.mFileName_text.Name = "mFileName_text";
            this.mFileName_text.Size = new Size(395, 20);
            this.mFileName_text.TabIndex = 2;
            // 
            // mFileName_lbl
            // 
            this.mFileName_lbl.AutoSize = true;
            this.mFileName_lbl.Location = new Point(-3, 18);
            this.mFileName_lbl.Name = "mFileName_lbl";
            this.mFileName_lbl.Size = new Size(55, 13);
            this.mFileName_lbl.TabIndex = 1;
            this.mFileName_lbl.Text = "File name:";
            // 
            // mFolders_pnl
            // 
            this.mFolders_pnl.Controls.Add(this.mFolders_tree);
            this.mFolders_pnl.Dock = DockStyle.Left;
            this.mFolders_pnl.Location = new Point(7, 49);
            this.mFolders_pnl.Name = "mFolders_pnl";
            this.mFolders_pnl.Size = new Size(160, 191);
            this.mFolders_pnl.TabIndex = 8;
            // 
            // mFolders_tree
            // 
            this.mFolders_tree.ContextMenuStrip = this.mFolder_strip;
            this.mFolders_tree.Dock = DockStyle.Fill;
            this.mFolders_tree.HideSelection = false;
            this.mFolders_tree.ImageIndex = 0;
            this.mFolders_tree.ImageList = this.mItemIcons_imList;
            this.mFolders_tree.Location = new Point(0, 0);
            this.mFolders_tree.Name = "mFolders_tree";
            this.mFolders_tree.SelectedImageIndex = 0;
            this.mFolders_tree.Size = new Size(160, 191);
            this.mFolders_tree.TabIndex = 0;
            this.mFolders_tree.AfterSelect += new TreeViewEventHandler(this.mFolders_tree_AfterSelect);
            // 
            // mFolder_strip
            // 
            this.mFolder_strip.Items.AddRange(new ToolStripItem[] {
                this.mCreateFolder_menu,
                this.mRename_menu,
                this.mSynchronizeFolder_menu});
            this.mFolder_strip.Name = "mFolder_menu";
            this.mFolder_strip.Size = new Size(173, 92);
            this.mFolder_strip.Opening += new CancelEventHandler(this.mFolder_strip_Opening);
            // 
            // mCreateFolder_menu
            // 
            this.mCreateFolder_menu.Name = "mCreateFolder_menu";
            this.mCreateFolder_menu.Size = new Size(172, 22);
            this.mCreateFolder_menu.Text = "Create subfolder";
            this.mCreateFolder_menu.Click += new EventHandler(this.mCreateFolder_menu_Click);
            // 
            // mRename_menu
            // 
            this.mRename_menu.Name = "mRename_menu";
            this.mRename_menu.Size = new Size(172, 22);
            this.mRename_menu.Text = "Rename";
            this.mRename_menu.Visible = false;
            // 
            // mSynchronizeFolder_menu
            // 
            this.mSynchronizeFolder_menu.Name = "mSynchronizeFolder_menu";
            this.mSynchronizeFolder_menu.Size = new Size(172, 22);
            this.mSynchronizeFolder_menu.Text = "Synchronize folder";
            this.mSynchronizeFolder_menu.Click += new EventHandler(this.mSynchronizeFolder_menu_Click);
            // 
            // mItemIcons_imList
            // 
            this.mItemIcons_imList.ColorDepth = ColorDepth.Depth32Bit;
            this.mItemIcons_imList.ImageSize = new Size(16, 16);
            this.mItemIcons_imList.TransparentColor = Color.Transparent;
            // 
            // mFolders_split
            // 
            this.mFolders_split.BorderStyle = BorderStyle.FixedSingle;
            this.mFolders_split.Location = new Point(167, 49);
            this.mFolders_split.MinSize = 160;
            this.mFolders_split.Name = "mFolders_split";
            this.mFolders_split.Size = new Size(3, 191);
            this.mFolders_split.TabIndex = 9;
            this.mFolders_split.TabStop = false;
            this.mFolders_split.SplitterMoved += new SplitterEventHandler(this.split_SplitterMoved);
            // 
            // mFiles_pnl
            // 
            this.mFiles_pnl.Controls.Add(this.mFiles_list);
            this.mFiles_pnl.Dock = DockStyle.Fill;
            this.mFiles_pnl.Location = new Point(170, 49);
            this.mFiles_pnl.MinimumSize = new Size(MIN_FILES_PNL_WIDTH, 0);
            this.mFiles_pnl.Name = "mFiles_pnl";
            this.mFiles_pnl.Size = new Size(307, 191);
            this.mFiles_pnl.TabIndex = 10;
            // 
            // mFiles_list
            // 
            this.mFiles_list.CausesValidation = false;
            this.mFiles_list.Dock = DockStyle.Fill;
            this.mFiles_list.Location = new Point(0, 0);
            this.mFiles_list.MultiSelect = false;
            this.mFiles_list.Name = "mFiles_list";
            this.mFiles_list.Size = new Size(307, 191);
            this.mFiles_list.SmallImageList = this.mItemIcons_imList;
            this.mFiles_list.TabIndex = 0;
            this.mFiles_list.UseCompatibleStateImageBehavior = false;
            this.mFiles_list.View = View.List;
            this.mFiles_list.MouseDoubleClick += new MouseEventHandler(this.mFiles_list_MouseDoubleClick);
            // 
            // WorkspaceForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.mCancelButton;
            this.ClientSize = new Size(484, 332);
            this.Controls.Add(this.mFiles_pnl);
            this.Controls.Add(this.mFolders_split);
            this.Controls.Add(this.mFolders_pnl);
            this.Controls.Add(this.mBottom_pnl);
            this.Controls.Add(this.mTop_pnl);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(500, 350);
            this.Name = "WorkspaceForm";
            this.Padding = new Padding(7, 0, 7, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "WorkspaceForm";
            this.FormClosing += new FormClosingEventHandler(this.WorkspaceForm_FormClosing);
            this.mTop_pnl.ResumeLayout(false);
            this.mTop_pnl.PerformLayout();
            this.mBottom_pnl.ResumeLayout(false);
            this.mBottom_pnl.PerformLayout();
            this.mFolders_pnl.ResumeLayout(false);
            this.mFolder_strip.ResumeLayout(false);
            this.mFiles_pnl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
