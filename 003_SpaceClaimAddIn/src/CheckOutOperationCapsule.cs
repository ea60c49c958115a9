/*
 * Runs the check-out command for the active document. It requires an active document and a
 * connected server, builds a reference tree for that document under a wait dialog, and lets the
 * user pick files in a modal references dialog. The confirmed tree is walked children first: each
 * checked and enabled node is checked out on the vault and, if marked for download, its server
 * copy is saved over the local file. Open documents affected by those downloads are collected
 * during the walk and reopened afterwards in one call. Each failed precondition ends in a warning
 * message box, and the finally block stops the wait dialog on every exit path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V9;
using SpaceClaim.Api.V9.Extensibility;
using System.Windows.Forms;

using SpaceClaimAddIn.Server;
using SpaceClaimAddIn.UI;

using SpaceClaimAddIn.Properties;

namespace SpaceClaimAddIn
{
    internal class CheckOutOperationCapsule : CommandCapsule
    {
        public const string CommandName = "SpaceClaimAddIn.CheckOutOperation";

        private const string DepSeparator = "\n";
        public CheckOutOperationCapsule() : base(CommandName)
        {
        }

        /// <summary>
        /// Each precondition throws its own exception so that the matching catch below picks the
        /// warning text. A missing server is reported before a disconnected one.
        /// </summary>
        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            WaitFormHelper waitDialog = new WaitFormHelper();
            try
            {
                if (Addin.ActiveDoc == null)
                {
                    throw new FileNotFoundException();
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

                waitDialog.Caption = Properties.Resources.CheckOut_CheckOutOperation;
                waitDialog.Text = Properties.Resources.CheckOut_CreatingRefTree;

                // Cancelling while the tree is built returns at once, and the finally block still
                // stops the wait dialog.
                var refTree = TreeData.CreateCheckOut(Addin.ActiveDoc, waitDialog);
                if (waitDialog.IsCanceled)
                {
                    return;
                }

                // The root node stands for the active document, so it starts selected whenever its
                // check box can be changed.
                if (refTree.Value.CheckedState != null && refTree.Value.CheckedState.Enabled)
                {
                    refTree.Value.CheckedState.Checked = true;
                }
                var dialogRef = new ReferencesDlg(ReferencesDlg.ReferencesDialogType.CheckOut);
                refTree.ProcessDuplicates();
                dialogRef.Tree = refTree;
                // The wait dialog is stopped before the modal dialog opens and restarted only if
                // the user confirms with OK. Any other result ends the command with nothing
                // checked out.
                waitDialog.Stop();

                if (dialogRef.ShowDialog(SpaceClaim.Api.V9.Application.MainWindow) == DialogResult.OK)
                {
                    waitDialog.Start();

                    waitDialog.Caption = Properties.Resources.CheckOut_CheckOutOperation;
                    waitDialog.Text = Properties.Resources.CheckOut_CheckingOutFiles;

                    // The active path is read before any file is checked out or reloaded. It is
                    // handed to ReopenDocuments together with the paths collected by the walk.
                    string activeDocPath = DocumentHelper.GetPathSafe(Addin.ActiveDoc);
                    var openedDocumentsToReload = CheckOutTree(dialogRef.Tree, waitDialog);
                    DocumentHelper.ReopenDocuments(openedDocumentsToReload, activeDocPath);

                    waitDialog.Stop();
                }
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show(Resources.VersionHistoryDlg_Msg_NotInValult, Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (ServerNotConnectedException)
            {
                MessageBox.Show(Resources.VersionHistoryDlg_Msg_NotConnected, Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (ServerNotFoundException)
            {
                MessageBox.Show(Resources.VersionHistoryDlg_Msg_NotInDraftFolder, Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                // Any other failure is logged, wrapped with context. The wait dialog is stopped
                // before the message box appears, and the message appends the exception text to
                // the resource string.
                Utils.Log.Trace(new Exception("Failed to perform checkout", ex));
                waitDialog.Stop();
                MessageBox.Show(Resources.SharePointVault_CanntCheckOutFile + " " + ex.Message, Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                waitDialog.Stop();
            }
       }

        /// <summary>
        /// Walks the tree children first and returns the paths of open documents that must be
        /// reloaded because a downloaded file affects them. For example, if root A has a child B
        /// and both are checked, enabled and marked for download, B is checked out before A and B's
        /// paths come before A's. A node whose Value already carries the processed flag is skipped
        /// and adds no paths.
        /// </summary>
        private static string[] CheckOutTree(TreeData rootNode, WaitFormHelper waitDialog)
        {
            if (waitDialog.IsCanceled)
            {
                return new string[0];
            }

            var openedDocumentsToReload = new List<string>();

            if (rootNode.Value.isProcessed)
            {
                return openedDocumentsToReload.ToArray();
            }

            rootNode.Value.isProcessed = true;
            foreach (var child in rootNode.Children)
            {
                openedDocumentsToReload.AddRange(CheckOutTree(child, waitDialog));
            }
            // A cancel seen after the children returns the paths gathered so far, so documents
            // affected by files already downloaded are still reloaded. The current node itself is
            // left alone.
            if (waitDialog.IsCanceled)
            {
                return openedDocumentsToReload.ToArray();
            }

            if (rootNode.Value.CheckedState.Checked && rootNode.Value.CheckedState.Enabled)
            {
                waitDialog.CurrentFileName = rootNode.Value.FileName;
                var file = Addin.Vault.GetFileByLocalPath(rootNode.Value.LocalFilePath);
                file.CheckOut();
                if (rootNode.Value.Download.Checked)
                {
                    var client = new Utils.FileClient();
                    client.SaveFile(file.FileStream, rootNode.Value.LocalFilePath);
                    file.UpdateLocalDate();
                    // Only the downloaded file's path is passed in. Of the paths it yields, only
                    // those shown in at least one window are kept for reloading.
                    var pathsToRefreshDocs = DocumentHelper.CalculateCacheDependencies(new string[]{rootNode.Value.LocalFilePath});
                    foreach (var docPath in pathsToRefreshDocs)
                    {
                        if (DocumentHelper.GetWindowsByLocalPath(docPath).Any())
                        {
                            openedDocumentsToReload.Add(docPath);
                        }
                    }
                }
            }

            return openedDocumentsToReload.ToArray();
        }

        /// <summary>
        /// Scans every window and compares its document path with the given one, ignoring case.
        /// Returns the first match, or null if none matches.
        /// </summary>
        private static Window FindWindowByFilePath(string filePath)
        {
            foreach (var window in Window.AllWindows)
            {
                if (DocumentHelper.GetPathSafe(window.Document).Equals(filePath, StringComparison.OrdinalIgnoreCase))
                {
                    return window;
                }
            }
            return null;
        }
    }
}
