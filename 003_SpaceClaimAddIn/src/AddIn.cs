/*
 * Defines the add-in's command capsules: opening a server file with its references, getting the
 * latest versions of the active document's tree, opening the help file, saving the active document
 * to a chosen server folder, and uploading it. The server commands share one path. A
 * WaitFormHelper progress window is started and a TreeData reference tree is built. The root is
 * checked when its checkbox is enabled, and a ReferencesDlg shows the tree for confirmation. On
 * OK, a recursive walk handles children before their parent and marks each node isProcessed so a
 * shared reference is handled once. The walk acts only on checked nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using Utils;
using Microsoft.Win32;
using System.Resources;
using System.Globalization;

using SpaceClaim.Api.V9;
using SpaceClaim.Api.V9.Extensibility;

using SharePoint = Microsoft.SharePoint.Client;
using System.Threading;
using SpaceClaimAddIn.UI;
using SpaceClaimAddIn.Server;

namespace SpaceClaimAddIn
{
    /// <summary>
    /// Lets the user pick a server file, builds its reference tree, writes the checked files to
    /// their local paths and opens the root in SpaceClaim.
    /// </summary>
    internal class OpenFromSPOperationCapsule : CommandCapsule
    {

        /// <summary>
        /// Passed to the CommandCapsule base constructor as this command's identifier.
        /// </summary>
        public const string CommandName = "SpaceClaimAddIn.OpenFromSPOperation";

        public OpenFromSPOperationCapsule()
            : base(CommandName)
        {
        }


        protected override void OnExecute(Command command, SpaceClaim.Api.V9.ExecutionContext context, Rectangle buttonRect)
        {
            // Created outside the try so the finally block can stop it on every exit, including
            // the early returns on cancel.
            WaitFormHelper _waitDialog = new WaitFormHelper();
            try
            {
                var addin = SpaceClaimAddIn.Addin;
                // Nothing happens unless the modal form returns OK; ResultFile then holds the
                // chosen server file.
                var workspaceForm = new WorkspaceForm(addin.Vault.Servers, WorkSpaceFormType.Open);
                if (workspaceForm.ShowDialog() == DialogResult.OK)
                {
                    _waitDialog.Start();
                    _waitDialog.Caption = Properties.Resources.OpenFromSP_OpenFromSPOperation;
                    _waitDialog.Text = Properties.Resources.OpenFromSP_CreatingRefTree;
                    IFile rootFile = workspaceForm.ResultFile;

                    // The wait dialog is handed to the tree build, and its IsCanceled flag is
                    // checked once the tree is ready.
                    TreeData rootNode = TreeData.CreateOpenFromSP(rootFile, _waitDialog);
                    // The root is pre-checked only when its checkbox is enabled; a null
                    // CheckedState leaves it as built.
                    if (rootNode.Value.CheckedState != null && rootNode.Value.CheckedState.Enabled)
                        rootNode.Value.CheckedState.Checked = true;

                    ReferencesDlg refDlg = null;
                    {
                        // Duplicates are processed before the tree is assigned, so the dialog
                        // receives the processed tree.
                        rootNode.ProcessDuplicates(null);

                        refDlg = new ReferencesDlg(ReferencesDlg.ReferencesDialogType.OpenFrom);
                        refDlg.Tree = rootNode;

                        // A cancel during tree building ends the command here; finally still stops
                        // the wait dialog.
                        if (_waitDialog.IsCanceled)
                        {
                            return;
                        }
                        _waitDialog.Stop();
                        DialogResult result = DialogResult.Cancel;

                        // Warnings counted over the whole tree decide below whether the dialog may
                        // be skipped.
                        int countWarnings  = TreeData.GetWarningCount(rootNode);
                        bool dialogIsAlwaysSilent = false;
                        // A failure reading the server settings is only logged, leaving
                        // dialogIsAlwaysSilent false so the dialog is shown.
                        try
                        {
                            dialogIsAlwaysSilent = Extensions.GetSettings(rootNode.File.Server).AlwaysSelectAllReferences; // dialog is silent when this option is selected
                        }
                        catch (Exception e)
                        {
                            Log.Trace(e);
                        }
                        bool showedDialog = false;
                        // The dialog is skipped only when there are no warnings and
                        // AlwaysSelectAllReferences is on: 0 warnings with the setting on loads
                        // directly, while 1 warning shows the dialog anyway.
                        if (countWarnings != 0 || !dialogIsAlwaysSilent)
                        {
                            result = refDlg.ShowDialog(SpaceClaim.Api.V9.Application.MainWindow);
                            showedDialog = true;
                        }
                        // Proceeds when a shown dialog returned OK or when it was skipped; result
                        // stays Cancel in the skipped case, hence the separate showedDialog flag.
                        if ((showedDialog && result == DialogResult.OK)  || !showedDialog)
                        {
                            _waitDialog.Start();
                            _waitDialog.Caption = Properties.Resources.OpenFromSP_OpenFromSPOperation;
                            _waitDialog.Text = Properties.Resources.OpenFromSP_LoadingFiles;
                            // Writes the checked files bottom-up and collects the local paths that
                            // had open windows, so those can be reopened once their files are
                            // replaced.
                            IEnumerable<string> reopen = LoadTree(refDlg.Tree);
                            if (_waitDialog.IsCanceled)
                                return;
                            #region Open Root File
                            _waitDialog.Text = Properties.Resources.OpenFromSP_OpenFile;
                            _waitDialog.CurrentFileName = refDlg.Tree.Value.FileName;

                            // Opens the root from its LocalFilePath, which LoadTree has just
                            // written if the root was checked and enabled.
                            Document.Open(refDlg.Tree.Value.LocalFilePath, null);

                            // Passes the paths gathered by LoadTree, which were shown in windows
                            // before their files were overwritten.
                            DocumentHelper.ReopenDocuments(reopen.ToArray());

                            _waitDialog.Stop();
                            #endregion
                        }
                    }
                }
            }
            catch (global::SpaceClaimAddIn.Server.FileNotFoundException)
            {
                // Each known server exception maps to its own warning text.
                MessageBox.Show(Properties.Resources.VersionHistoryDlg_Msg_NotInValult, Properties.Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (global::SpaceClaimAddIn.Server.ServerNotConnectedException)
            {
                MessageBox.Show(Properties.Resources.VersionHistoryDlg_Msg_NotConnected, Properties.Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (global::SpaceClaimAddIn.Server.ServerNotFoundException)
            {
                MessageBox.Show(Properties.Resources.VersionHistoryDlg_Msg_NotInDraftFolder, Properties.Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e)
            {
                // Any other failure is wrapped with context and logged; the user sees no message.
                Log.Trace(new Exception("Failed to perform open file from SharePoint", e));
            }
            finally
            {
                _waitDialog.Stop();
            }
        }

        /// <summary>
        /// Post-order walk: children are loaded before their parent, and isProcessed makes a node
        /// reached through several parents load once, a second visit returning an empty list. For a
        /// checked and enabled node the server file is found by its local path, its stream is
        /// written over the local file, and the local date is updated. The path is returned for
        /// reopening only if a window currently shows it.
        /// </summary>
        private IEnumerable<string> LoadTree(TreeData rootNode)
        {
            var reopen = new List<string>();
            if (rootNode.Value.isProcessed)
                return reopen.ToArray();

            rootNode.Value.isProcessed = true;
            foreach (TreeData child in rootNode.Children)
            {
                reopen.AddRange(LoadTree(child));
            }
            if (rootNode.Value.CheckedState.Checked &&  rootNode.Value.CheckedState.Enabled)
            {
                IFile sp_file = SpaceClaimAddIn.Addin.Vault.GetFileByLocalPath(rootNode.Value.LocalFilePath);
                // The using block disposes the server stream once SaveFile returns.
                using (Stream stream = sp_file.FileStream)
                    new FileClient().SaveFile(stream, rootNode.Value.LocalFilePath);
                Extensions.UpdateLocalDate(sp_file, null);
                if (DocumentHelper.GetWindowsByLocalPath(rootNode.Value.LocalFilePath).Any())
                {
                    reopen.Add(rootNode.Value.LocalFilePath);
                }
            }
            return reopen;
        }
    }

    /// <summary>
    /// Replaces the active document and its checked references with their latest server versions,
    /// then reopens the documents that had windows.
    /// </summary>
    internal class GetLatestVersionCapsule : CommandCapsule
    {

        public const string CommandName = "SpaceClaimAddIn.GetLatestVersion";

        public GetLatestVersionCapsule()
            : base(CommandName)
        {
        }


        protected override void OnExecute(Command command, SpaceClaim.Api.V9.ExecutionContext context, Rectangle buttonRect)
        {
            WaitFormHelper _waitDialog = new WaitFormHelper();
            
            try
            {
                _waitDialog.Start();
                _waitDialog.Caption = Properties.Resources.GetLatestVersion_GetLatesVerOperation;
                _waitDialog.Text = Properties.Resources.GetLatestVersion_CreatingRefTree;
                var addin = SpaceClaimAddIn.Addin;
                Document doc = addin.ActiveDoc;

                addin.Vault.GetDocumentFileStatus(doc);

                if (_waitDialog.IsCanceled)
                {
                    return;
                }
                // The root server file is found through the active document's local path.
                IFile rootFile  = addin.Vault.GetFileByLocalPath(DocumentHelper.GetPathSafe(doc));

                TreeData rootTreeData = TreeData.CreateGetLatestVersion(rootFile, _waitDialog);

                if (_waitDialog.IsCanceled)
                {
                    return;
                }

                if (rootTreeData.Value.CheckedState != null && rootTreeData.Value.CheckedState.Enabled)
                    rootTreeData.Value.CheckedState.Checked = true;

                ReferencesDlg referencesDlg = new ReferencesDlg(ReferencesDlg.ReferencesDialogType.GetLatestVersion);

                // ProcessDuplicates runs before the tree is assigned, so the dialog receives the
                // processed tree.
                rootTreeData.ProcessDuplicates(null);

                referencesDlg.Tree = rootTreeData;

                if (_waitDialog.IsCanceled)
                {
                    return;
                }
                _waitDialog.Stop();
                // Unlike the open command, this dialog is always shown; nothing is replaced unless
                // it returns OK.
                if (referencesDlg.ShowDialog(SpaceClaim.Api.V9.Application.MainWindow) == DialogResult.OK)
                {
                    _waitDialog.Start();
                    _waitDialog.Caption = Properties.Resources.GetLatestVersion_GetLatesVerOperation;
                    _waitDialog.Text = Properties.Resources.GetLatestVersion_GettingLastVer;

                    // The active document's path is captured before files are replaced and passed
                    // to ReopenDocuments with the collected paths.
                    string activeDocPath = DocumentHelper.GetPathSafe(SpaceClaimAddIn.Addin.ActiveDoc);
                    string[] winPath = getLatestVersion(referencesDlg.Tree);
                    _waitDialog.Text = Properties.Resources.GetLatestVersion_ReopeningDocuments;
                    DocumentHelper.ReopenDocuments(winPath, activeDocPath);
                    _waitDialog.Stop();
                }
            }
            catch (Exception e)
            {
                Log.Trace(e);
            }
            finally
            {
                _waitDialog.Stop();
            }
        }

        /// <summary>
        /// Same post-order, visit-once walk as LoadTree. For a checked and enabled node, its window
        /// state is noted and its document deleted before the server stream overwrites the local
        /// file. A failure on one node is logged and swallowed, so siblings and ancestors are still
        /// processed and the paths gathered from its children are kept.
        /// </summary>
        private string[] getLatestVersion(TreeData data)
        {
            var reopenPath = new List<string>();
            if (data.Value.isProcessed)
                return reopenPath.ToArray();
            
            data.Value.isProcessed = true;
            foreach (TreeData child in data.Children)
            {
                reopenPath.AddRange(getLatestVersion(child));
            }
            try
            {
                if (data.Value.CheckedState.Enabled &&  data.Value.CheckedState.Checked)
                {
                    // Checked before DeleteDocuments runs on the same path, so the recorded paths
                    // reflect the windows open at the start.
                    if (DocumentHelper.GetWindowsByLocalPath(data.Value.LocalFilePath).Any())
                    {
                        reopenPath.Add(data.Value.LocalFilePath);
                    }
                    DocumentHelper.DeleteDocuments(new string[] { data.Value.LocalFilePath });
                    using (Stream stream = data.File.FileStream)
                    {
                        new FileClient().SaveFile(stream, data.Value.LocalFilePath);
                        stream.Close();
                    }

                    Extensions.UpdateLocalDate(data.File, null);
                    
                }
            }
            catch (Exception e)
            {
                Log.Trace(e);
            }
            return reopenPath.ToArray();
        }
    }

    /// <summary>
    /// Opens the localized compiled help file beside the add-in assembly, falling back to English,
    /// and records the started process id.
    /// </summary>
    internal class OpenHelpOperationCapsule : CommandCapsule
    {
        public const string CommandName = "SpaceClaimAddIn.OpenHelpOperation";
        /// <summary>
        /// Static, so shared by all instances; it is set only when a process object is returned and
        /// otherwise keeps its previous value.
        /// </summary>
        public static int HelpProcessId;
        public OpenHelpOperationCapsule()
            : base(CommandName)
        {
        }

        protected override void OnExecute(Command command, SpaceClaim.Api.V9.ExecutionContext context, Rectangle buttonRect)
        {
            try
            {
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                
                // Only the two-letter language part is used, e.g. de-DE gives Help.de.chm; Chinese
                // keeps the full name, e.g. zh-CN gives Help.zh-CN.chm, so its variants get
                // separate files.
                string specCulture = CultureInfo.CurrentCulture.Name.Substring(0, 2);
                if (specCulture == "zh")
                {
                    specCulture = CultureInfo.CurrentCulture.Name;
                }

                string fileName = path + Path.DirectorySeparatorChar + "Help." + specCulture + ".chm";

                Process inProcess = null;
                if (File.Exists(fileName))
                {
                    inProcess = openWithShell(fileName);
                }
                else
                {
                    // If neither the localized nor the English file exists, the add-in's own
                    // FileNotFoundException leads to the warning box below.
                    if (!File.Exists(path + Path.DirectorySeparatorChar + "Help.en.chm"))
                        throw new global::SpaceClaimAddIn.Server.FileNotFoundException();
                    inProcess = openWithShell(path + Path.DirectorySeparatorChar + "Help.en.chm");
                }
                // Process.Start can return null when no new process is started, so the id is
                // stored only when one is returned.
                if (inProcess != null)
                {
                    HelpProcessId = inProcess.Id;
                }
            }
            catch (global::SpaceClaimAddIn.Server.FileNotFoundException ex)
            {
                MessageBox.Show(Properties.Resources.Help_FileNotFound, Properties.Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Log.Trace(new Exception("Failed open the help file", ex));
            }
            catch (Exception ex)
            {
                Log.Trace(new Exception("Failed open the help file", ex));
            }
        }

        // Mono's shell execute on Linux only starts executables; a document goes to the desktop's opener.
        static Process openWithShell(string file)
        {
            // The path is quoted for xdg-open so a path with spaces stays a single argument.
            return Environment.OSVersion.Platform == PlatformID.Unix ? Process.Start("xdg-open", "\"" + file + "\"") : Process.Start(file);
        }
    }

    /// <summary>
    /// Saves the active document and its checked references to new local paths under a chosen
    /// server folder, uploading each saved copy.
    /// </summary>
    internal class SaveToSPOperationCapsule : CommandCapsule
    {

        public const string CommandName = "SpaceClaimAddIn.SaveToSPOperation";

        string mTargetFolder;
        string mSourceFolder;
        string mTargetFileName;
        /// <summary>
        /// Set from the workspace form on each run before SaveFiles, which creates every target
        /// folder on this server.
        /// </summary>
        IServer mTargetServer = null;

        public SaveToSPOperationCapsule()
            : base(CommandName)
        {
        }


        protected override void OnExecute(Command command, SpaceClaim.Api.V9.ExecutionContext context, Rectangle buttonRect)
        {
            WaitFormHelper _waitDialog = new WaitFormHelper();
            try
            {
                SpaceClaimAddIn addin = SpaceClaimAddIn.Addin;
                // A window and a document are both required; the thrown message is logged and the
                // user sees the common error box.
                if (addin.ActiveWindow == null)
                {
                    throw new Exception(Properties.Resources.Addin_Error_NoActiveWindow);
                }
                if (addin.ActiveDoc == null)
                {
                    throw new Exception(Properties.Resources.Addin_Error_NoDocument);
                }
                var workspaceForm = new WorkspaceForm(addin.Vault.Servers, WorkSpaceFormType.Save);
                // Pre-fills the form with the active document's file name, e.g. C:\Work\part.scdoc
                // gives part.scdoc.
                workspaceForm.ResultFileName = Path.GetFileName(DocumentHelper.GetPathSafe(addin.ActiveDoc));
                if (workspaceForm.ShowDialog(SpaceClaim.Api.V9.Application.MainWindow) == DialogResult.OK)
                {
                    _waitDialog.Start();
                    _waitDialog.Caption = Properties.Resources.SaveToSp_SaveToSpOperation;
                    _waitDialog.Text = Properties.Resources.SaveToSp_CreatingRefTree;
                    
                    mTargetFileName = workspaceForm.ResultFileName;

                    mTargetServer = workspaceForm.ResultServer;

                    mTargetFolder = Extensions.GetLocalPath(workspaceForm.ResultFolder);

                    // Strips the file name and keeps the trailing separator: C:\Work\part.scdoc
                    // has 18 characters and part.scdoc has 10, so the first 8, C:\Work\, remain.
                    mSourceFolder = DocumentHelper.GetPathSafe(addin.ActiveDoc).Substring(0, DocumentHelper.GetPathSafe(addin.ActiveDoc).Length - Path.GetFileName(DocumentHelper.GetPathSafe(addin.ActiveDoc)).Length);

                    // The tree is built against the chosen server, the local path of the chosen
                    // folder and the new file name.
                    TreeData rootNode = TreeData.CreateSaveToSP(addin.ActiveDoc, workspaceForm.ResultServer,Extensions.GetLocalPath(workspaceForm.ResultFolder), workspaceForm.ResultFileName, _waitDialog);
                    if (_waitDialog.IsCanceled)
                    {
                        return;
                    }
                    if (rootNode.Value.CheckedState != null && rootNode.Value.CheckedState.Enabled)
                        rootNode.Value.CheckedState.Checked = true;
                    ReferencesDlg refDlg = new ReferencesDlg(ReferencesDlg.ReferencesDialogType.SaveTo);

                    // New locations are processed before the tree is assigned, so the dialog
                    // receives the processed tree.
                    rootNode.ProcessNewLocations(null,null);

                    refDlg.Tree = rootNode;

                    _waitDialog.Stop();
                    // Shown without an owner window, unlike the dialogs of the other commands.
                    DialogResult result = refDlg.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        _waitDialog.Start();
                        _waitDialog.Caption = Properties.Resources.SaveToSp_SaveToSpOperation;
                        _waitDialog.Text = Properties.Resources.SaveToSp_SavingFiles;
                        
                        SaveFiles(refDlg.Tree, _waitDialog);

                        _waitDialog.Stop();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Trace(e);
                // Stopped before the error box appears; finally calls Stop again.
                _waitDialog.Stop();
                MessageBox.Show(Properties.Resources.Addin_Error_Common, Properties.Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                _waitDialog.Stop();
            }
        }

        /// <summary>
        /// Post-order, visit-once walk: children are saved first, then a checked node is saved to
        /// its NewLocalFilePath, its server folder and local directory are created, and the saved
        /// file is uploaded under its FileName. Cancellation is checked before and after the
        /// children, so a cancel stops further work but keeps what was already uploaded.
        /// </summary>
        private void SaveFiles(TreeData treeNode, WaitFormHelper waitDialog)
        {
            if (waitDialog.IsCanceled)
            {
                return;
            }

	        if (treeNode.Value.isProcessed)
                return;
            treeNode.Value.isProcessed = true;

	        foreach (TreeData childNode in treeNode.Children)
	        {
                SaveFiles(childNode, waitDialog);
	        }

            if (waitDialog.IsCanceled)
            {
                return;
            }

            if (!treeNode.Value.CheckedState.Checked)
                return;

            waitDialog.CurrentFileName  = treeNode.Value.FileName;

            string TargetSubFolder = System.IO.Path.GetDirectoryName(treeNode.Value.NewLocalFilePath);
            // The local target directory is turned into a server-relative path for
            // EnsureFolderExists, whose result receives the upload.
            string TargetSubFolderUrl = SpaceClaimAddIn.Addin.Vault.GetRelativeWebPath(TargetSubFolder);
            
            
            IFolder folder = mTargetServer.EnsureFolderExists(TargetSubFolderUrl);
            
            // SaveAs below writes into this directory, so it must exist first.
            if (!Directory.Exists(TargetSubFolder))
                Directory.CreateDirectory(TargetSubFolder);


            bool wasCreated;
            // SaveAs needs a window on the file; if none exists one is opened, and wasCreated lets
            // it be deleted after saving.
            Window window = EnsureWindowExists(treeNode.Value.LocalFilePath, out wasCreated);

            window.Document.SaveAs(treeNode.Value.NewLocalFilePath);

            // The path is read back from the saved document, so the upload opens the file actually
            // written.
            treeNode.Value.NewLocalFilePath = DocumentHelper.GetPathSafe(window.Document);

            
            
            if(wasCreated)
                window.Delete();


            Stream stream = null;
            try
            {
                // FileMode.Open needs the file SaveAs wrote; the stream is closed after the upload
                // and again in finally if the upload throws.
                stream = new FileStream(treeNode.Value.NewLocalFilePath, FileMode.Open);

                IFile sp_newFile = folder.UploadFile(treeNode.Value.FileName, stream);
                stream.Close();
                sp_newFile.Dependencies = null;
                Extensions.UpdateLocalDate(sp_newFile, null);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
    
        /// <summary>
        /// Returns the first window showing filePath, or opens the file and returns the first
        /// window of the result; wasCreated tells the caller whether that window was opened here.
        /// </summary>
        private Window EnsureWindowExists(string filePath, out bool wasCreated)
        {
            Window window = DocumentHelper.GetWindowsByLocalPath(filePath).FirstOrDefault();
            if (window == null)
            {
                wasCreated = true;
                window = Document.Open(filePath, null).First();
            }
            else
                wasCreated = false;
            return window;
        }
    }

    /// <summary>
    /// Uploads the active document and its checked references to the active server, saving each to
    /// its new local path first.
    /// </summary>
    internal class UploadCapsule : CommandCapsule
    {

        public const string CommandName = "SpaceClaimAddIn.Upload";

        public UploadCapsule()
            : base(CommandName)
        {
        }


        protected override void OnExecute(Command command, SpaceClaim.Api.V9.ExecutionContext context, Rectangle buttonRect)
        {
            WaitFormHelper _waitDialog = new WaitFormHelper();

            try
            {
                _waitDialog.Start();
                _waitDialog.Caption = Properties.Resources.Upload_UploadOperation;
                _waitDialog.Text = Properties.Resources.Upload_CreatingRefTree;
                var addin = SpaceClaimAddIn.Addin;
                Document doc = addin.ActiveDoc;
                addin.Vault.GetDocumentFileStatus(doc);

                // Builds the tree from the active document with null as the second argument;
                // cancellation is checked right after.
                TreeData refTree = TreeData.CreateUpload(doc, null, _waitDialog);

                if (_waitDialog.IsCanceled)
                {
                    return;
                }

                if (refTree.Value.CheckedState != null && refTree.Value.CheckedState.Enabled)
                    refTree.Value.CheckedState.Checked = true;

                ReferencesDlg _refDlg = new ReferencesDlg(ReferencesDlg.ReferencesDialogType.Upload);

                {
                    refTree.ProcessDuplicates(null);
                    _refDlg.Tree = refTree;

                    _waitDialog.Stop();
                    DialogResult result = _refDlg.ShowDialog(SpaceClaim.Api.V9.Application.MainWindow);
                    if (result == DialogResult.OK)
                    {
                        _waitDialog.Start();
                        _waitDialog.Caption = Properties.Resources.Upload_UploadOperation;
                        _waitDialog.Text = Properties.Resources.Upload_UploadFiles;
                        // Upload Shared Files before the Root File
                        uploadTree(_refDlg.Tree, _waitDialog);
                        _waitDialog.Stop();
                    }
                }
            }
            finally
            {
                _waitDialog.Stop();
            }
        }

        /// <summary>
        /// Same post-order, visit-once walk as SaveFiles, with cancellation checked before and
        /// after each step, but folders are created on the add-in's ActiveServer and the node's own
        /// Document is saved to its new path before upload.
        /// </summary>
        private void uploadTree(TreeData data, WaitFormHelper waitDialog)
        {
            if (waitDialog.IsCanceled)
            {
                return;
            }
            if (data.Value.isProcessed)
                return;
            data.Value.isProcessed = true;

            foreach (TreeData treeNodeChild in data.Children)
            {
                uploadTree(treeNodeChild, waitDialog);
            }

            if (!data.Value.CheckedState.Checked)
                return;

            waitDialog.CurrentFileName  = data.Value.FileName;
            string TargetSubFolder      = System.IO.Path.GetDirectoryName(data.Value.NewLocalFilePath);
            string TargetSubFolderUrl   = SpaceClaimAddIn.Addin.Vault.GetRelativeWebPath(TargetSubFolder);

            IFolder folder = SpaceClaimAddIn.Addin.ActiveServer.EnsureFolderExists(TargetSubFolderUrl);
            
            if (!Directory.Exists(TargetSubFolder))
                Directory.CreateDirectory(TargetSubFolder);
            
            if(waitDialog.IsCanceled)
                return;

            // Case-insensitive compare: when the new path differs, documents at the new path are
            // deleted before SaveAs; C:\A\p.scdoc and c:\a\P.SCDOC count as the same, so nothing
            // is deleted.
            if (data.Value.NewLocalFilePath.ToLower() != data.Value.LocalFilePath.ToLower())
                DocumentHelper.DeleteDocuments(new string[] { data.Value.NewLocalFilePath });


            Window[] windows = DocumentHelper.GetWindowsByLocalPath(data.Value.LocalFilePath);

            // Records whether no window showed the file; if so it is opened so data.Document can
            // be saved, and every window at the new path is deleted afterwards.
            bool CreatedWindow = !windows.Any();
            if (!windows.Any())
                Document.Open(data.Value.LocalFilePath, null).ToArray();

            data.Document.SaveAs(data.Value.NewLocalFilePath);

            if (CreatedWindow)
            {
                foreach (SpaceClaim.Api.V9.Window window in DocumentHelper.GetWindowsByLocalPath(data.Value.NewLocalFilePath))
                {
                    window.Delete();
                }
            }

            if(waitDialog.IsCanceled)
                return;
            
            Stream stream = null;
            try
            {
                // The file written by SaveAs is opened and closed after the upload, and again in
                // finally if the upload throws.
                stream = new FileStream(data.Value.NewLocalFilePath, FileMode.Open);
                
                IFile sp_newFile = folder.UploadFile(data.Value.FileName, stream);

                stream.Close();
                Extensions.UpdateLocalDate(sp_newFile, null);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

    }
}
