/*
 * Runs the check-in command for the active document. OnExecute first checks that there is an
 * active document, that a server is set and that it is connected. It then builds a reference tree
 * of the document and shows it in a references dialog. If the user confirms, checkInTree walks
 * that tree depth first: every child is checked in before its parent, and the children's vault
 * files are passed to the parent as dependencies. Documents flagged for removal are gathered in
 * mDocumentsToDelete during the walk and deleted in one batch at the end. A shared wait dialog
 * shows progress, and its cancel flag is checked between stages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V9;
using SpaceClaim.Api.V9.Extensibility;
using SpaceClaimAddIn.Properties;
using SpaceClaimAddIn.Server;
using SpaceClaimAddIn.UI;
using Utils;
using FileNotFoundException = SpaceClaimAddIn.Server.FileNotFoundException;

namespace SpaceClaimAddIn
{
    /// <summary>
    /// Check in operation capsule class
    /// </summary>
    class CheckInOperationCapsule: CommandCapsule
    {
        #region private fields

        /// <summary>
        /// Passed to the base constructor as the command's identifier.
        /// </summary>
        public const string CommandName = "SpaceClaimAddIn.CheckInOperation";

        /// <summary>
        /// Filled by checkInTree for nodes whose RemoveLocalCopy option is checked and emptied by
        /// OnExecute after the batch delete. Because the finally block also clears it, a cancelled
        /// or failed run never deletes documents and never carries them into the next execution.
        /// </summary>
        List<Document> mDocumentsToDelete = new List<Document>();
        #endregion

        #region Constructor

        public CheckInOperationCapsule()
            : base(CommandName)
        {
        }

        #endregion

        #region overriden methods

        protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
        {
            // One wait dialog is reused for both the tree-building phase and the check-in phase.
            // The finally block stops it on every exit path, including the early returns.
            var waitDialog = new WaitFormHelper();
            
            try
            {
                // Each precondition throws a distinct exception, and a matching catch below shows
                // its own warning. Their order decides which message the user sees when several
                // conditions fail at once.
                if (Addin.ActiveDoc == null)
                {
                    throw new Server.FileNotFoundException();
                }

                if (Addin.ActiveServer == null)
                {
                    throw new ServerNotFoundException();
                }

                if (Addin.ActiveServer.Status != eServerStatus.Connected)
                {
                    throw new ServerNotConnectedException();
                }

                waitDialog.Start();
                waitDialog.Caption = Resources.CheckIn_CheckInOperation;
                waitDialog.Text    = Resources.CheckIn_CreatingRefTree;

                // Building the tree reports progress to the wait dialog and can be cancelled from
                // it. On cancel, the method returns and the finally block closes the dialog.
                var tree = TreeData.CreateCheckIn(Addin.ActiveDoc, waitDialog);
                if (waitDialog.IsCanceled)
                {
                    return;
                }

                // Pre-checks the root, if it is enabled, so the active document itself is selected
                // in the dialog by default.
                if (tree.Value.CheckedState != null && 
                    tree.Value.CheckedState.Enabled)
                {
                    tree.Value.CheckedState.Checked = true;
                }

                var refDialog = new ReferencesDlg(ReferencesDlg.ReferencesDialogType.CheckIn);
                // ProcessNewLocations runs before the tree is handed to the dialog, so the dialog
                // shows nodes whose new locations have already been resolved.
                tree.ProcessNewLocations();
                refDialog.Tree = tree;
                
                if (waitDialog.IsCanceled)
                {
                    return;
                }

                // The wait dialog is stopped while the modal references dialog is open. It is
                // restarted only if the user confirms with OK.
                waitDialog.Stop();

                if (refDialog.ShowDialog(SpaceClaim.Api.V9.Application.MainWindow) == DialogResult.OK)
                {
                    string comments = refDialog.GetComments();
                    waitDialog.Start();
                    waitDialog.Caption = Resources.CheckIn_CheckInOperation;
                    waitDialog.Text    = Resources.CheckIn_CheckInFiles;

                    // Uses refDialog.Tree, the tree as the user left it in the dialog, so their
                    // choices of check-in, upload, retain-checkout and remove-local-copy drive the
                    // walk.
                    checkInTree(refDialog.Tree, comments, waitDialog);

                    // A cancel here returns before the deletion step, and the finally block then
                    // discards the collected documents.
                    if (waitDialog.IsCanceled)
                    {
                        return;
                    }

                    waitDialog.Text            = Resources.CheckIn_RemovingFiles;
                    waitDialog.CurrentFileName = string.Empty;

                    // Deletion runs only after the whole tree has been checked in, so no document
                    // is closed or removed while the recursion still needs it.
                    DocumentHelper.DeleteDocuments(mDocumentsToDelete.ToArray());
                    mDocumentsToDelete.Clear();

                    waitDialog.Stop();
                }
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show(Resources.VersionHistoryDlg_Msg_NotInValult, Resources.Addin_MsgBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (ServerNotConnectedException)
            {
                MessageBox.Show(Resources.VersionHistoryDlg_Msg_NotConnected, Resources.Addin_MsgBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (ServerNotFoundException)
            {
                MessageBox.Show(Resources.VersionHistoryDlg_Msg_NotInDraftFolder, Resources.Addin_MsgBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e)
            {
                // Any other failure is only logged. The user sees no message box.
                Log.Trace(new Exception("Failed to perform checkIn", e));
            }
            finally
            {
                // Clearing here keeps mDocumentsToDelete empty between runs whatever path
                // execution took.
                mDocumentsToDelete.Clear();
                waitDialog.Stop();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Performs CheckIn operation
        /// </summary>
        /// <param name="rootNode">root node of the check-in tree</param>
        /// <param name="comments">user comments</param>
        private IFile checkInTree(TreeData rootNode, string comments, WaitFormHelper waitDialog)
        {
            // Returns the vault file for rootNode, or null when the walk was cancelled or the node
            // is not both checked and enabled. For a null child result, the caller looks the child
            // up in the vault by its local path instead. Example: assembly A with part B checked
            // and part C unchecked. B is checked in and returns its file. C returns null, so
            // Addin.Vault.GetFileByLocalPath supplies C's file. A is then checked in with
            // dependencies [B, C].
            if (waitDialog.IsCanceled)
            {
                return null;
            }

            List<IFile> fileDependencies = new List<IFile>();
            
            // The flag is set before the children are visited. A node value reached a second time
            // during the walk therefore returns the stored File instead of being checked in again.
            if (rootNode.Value.isProcessed)
            {
                return rootNode.File;
            }

            rootNode.Value.isProcessed = true;

            //check in children documents
            //and build a dependency tree
            foreach (var child in rootNode.Children)
            {
                // A failing child is reported and skipped. The parent is still checked in, but
                // without that child in its dependency list.
                try
                {
                    var dependency = checkInTree(child, comments, waitDialog);

                    if (waitDialog.IsCanceled)
                    {
                        return null;
                    }

                    if (dependency == null)
                    {
                        dependency = Addin.Vault.GetFileByLocalPath(child.Value.LocalFilePath);
                    }

                    fileDependencies.Add(dependency);
                }
                catch (Exception e)
                {
                    Log.Trace(e);
                    MessageBox.Show(Resources.SharePointVault_CanntCheckInFile + " " + child.Value.FileName, Resources.Addin_MsgBoxTitle,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            
            //checkIn current document
            string SaveAsTo = string.Empty;
            Stream fileStream = null;

            // Unchecked or disabled nodes are not checked in themselves. Their children were still
            // processed above, and the method returns null for them.
            if (rootNode.Value.CheckedState.Checked && 
                rootNode.Value.CheckedState.Enabled)
            {
                waitDialog.CurrentFileName = rootNode.Value.FileName;

                try
                {
                    var dirName = Path.GetDirectoryName(Addin.ActiveDoc.GetPathSafe());
                    // By default the file is checked in from its current local path. A node with a
                    // different NewLocalFilePath is saved there first, and that new path is the
                    // one used from then on.
                    SaveAsTo = rootNode.Value.LocalFilePath;
                     
                    //get Modified doc from SC
                    if (rootNode.Value.NewLocalFilePath != rootNode.Value.LocalFilePath)
                    {
                        // SaveAs needs the document to be loaded. If it has no window, it is
                        // opened temporarily, and the windows that Document.Open returned are
                        // deleted after the save. Windows the user already had open are left
                        // untouched.
                        SaveAsTo = rootNode.Value.NewLocalFilePath;
                        var windowsToClose = new Window[] { };
                        
                        if (!Window.GetWindows(rootNode.Document).Any())
                        {
                            windowsToClose = Document.Open(rootNode.Document.GetPathSafe());
                        }

                        rootNode.Document.SaveAs(SaveAsTo);

                        foreach (var window in windowsToClose)
                        {
                            window.Delete();
                        }
                    }
                    //save if modified and opened
                    else if (rootNode.Document.IsModified)
                    {
                        // A modified document is saved through its own window if it has one.
                        // Otherwise the nearest ancestor in the tree that has a window is saved,
                        // which also writes this referenced document.
                        if (Window.GetWindows(rootNode.Document).Any())
                        {
                            rootNode.Document.Save();
                        }
                        else
                        {
                            var windowParent = FindParentWithWindow(rootNode);
                            windowParent.Document.Save();
                        }
                    }

                    bool fileUploaded = false;
                    IFile checkedInFile = null;

                    try
                    {
                        // A Server.FileNotFoundException from this lookup means the path is not
                        // yet in the vault. The catch below then uploads it as a new file instead
                        // of checking it in.
                        checkedInFile = Addin.Vault.GetFileByLocalPath(SaveAsTo);

                        if (rootNode.Value.Upload.Checked)
                        {
                            // Local content is sent to the server only when Upload is checked.
                            // Otherwise the existing server file is checked in unchanged, with the
                            // new dependencies.
                            fileStream = System.IO.File.OpenRead(SaveAsTo);
                            checkedInFile.Update(fileStream);
                            fileStream.Close();
                        }

                        //check-in the existing file together with its dependencies
                        checkedInFile.CheckIn(comments,
                                              fileDependencies.ToArray(),
                                              rootNode.Value.FileStatus.Contents);
                    }
                    catch (FileNotFoundException)
                    {
                        // Newly uploaded files skip CheckIn, so fileUploaded makes the next block
                        // attach the dependencies with UpdateDependency instead.
                        fileUploaded  = true;
                        checkedInFile = uploadFile(SaveAsTo);
                    }

                    // update dependencies only for newly uploaded files
                    // as existing files are checked-in with dependencies
                    if (fileUploaded)
                    {
                        try
                        {
                            checkedInFile.UpdateDependency(fileDependencies.ToArray(), rootNode.Value.FileStatus.Contents);
                        }
                        catch (Exception e)
                        {
                            Log.Trace(e);
                            MessageBox.Show(Resources.SharePointVault_CanntCheckInFile + " " + rootNode.Value.FileName, Resources.Addin_MsgBoxTitle,
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }

                    // With RetainCheckout, the file is checked out again right after the check-in,
                    // so the user keeps it for editing.
                    if (rootNode.Value.RetainCheckout.Checked)
                    {
                        checkedInFile.CheckOut();
                    }

                    if (rootNode.Value.Upload.Checked)
                    {
                        checkedInFile.UpdateLocalDate();
                    }

                    if (rootNode.Value.RemoveLocalCopy.Checked)
                    {
                        // Only collected here. OnExecute deletes the whole batch once the tree
                        // walk has finished.
                        mDocumentsToDelete.Add(rootNode.Document);
                    }

                    // Stored so that a repeated visit of this node (see the isProcessed check)
                    // returns the same file.
                    rootNode.File = checkedInFile;
                    return checkedInFile;
                }
                catch (Server.FileNotFoundException)
                {
                    // A Server.FileNotFoundException raised anywhere else in this block falls back
                    // to uploading SaveAsTo. The uploaded file is returned without being stored in
                    // rootNode.File.
                    return uploadFile(SaveAsTo);
                }
                finally
                {
                    // Closes the stream when Update threw before its explicit Close. Calling Close
                    // again on an already closed stream does nothing.
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the file's local directory to its vault-relative web path and makes sure that
        /// server folder exists. It then uploads the file under its file name and updates the new
        /// file's local date.
        /// </summary>
        private IFile uploadFile(string filePath)
        {
            Stream fileStream = null;

            try
            {
                string directoryName    = Path.GetDirectoryName(filePath);
                string fileName         = Path.GetFileName(filePath);
                var directory           = Addin.Vault.GetRelativeWebPath(directoryName);
                var folder              = Addin.ActiveServer.EnsureFolderExists(directory);

                fileStream  = System.IO.File.OpenRead(filePath);
                var newFile = folder.UploadFile(fileName, fileStream);
                // The stream is closed before UpdateLocalDate runs. The finally block covers the
                // case where the upload throws first.
                fileStream.Close();
                newFile.UpdateLocalDate();

                return newFile;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Walks up the mParent links starting from the node's parent and returns the first
        /// ancestor whose document has an open window. The node itself is not checked. Returns null
        /// when the root is passed without finding one.
        /// </summary>
        public TreeData FindParentWithWindow(TreeData child)
        {
            while (child.mParent != null)
            {
                if (Window.GetWindows(child.mParent.Document).Any())
                {
                    return child.mParent;
                }

                child = child.mParent;
            }

            return null;
        }

        #endregion
    }
}
