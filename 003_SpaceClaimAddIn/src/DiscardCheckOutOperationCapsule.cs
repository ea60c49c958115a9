/*
 * Runs the discard check-out command for the active document, with the same active-document and
 * connected-server checks as the check-out command. A reference tree is built under a wait dialog,
 * the user picks files in a modal references dialog, and the tree is walked children first,
 * undoing each selected file's check-out on the vault. Documents whose local copy should be
 * removed are only queued in an instance list during the walk and deleted together afterwards. The
 * list is cleared after deletion and again in finally, so nothing carries into the next run.
 * Unexpected failures are logged only, without a message box.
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
    internal class DiscardCheckOutOperationCapsule : CommandCapsule
    {
        public const string CommandName = "SpaceClaimAddin.DiscardCheckOutOperation";
        private const string DepSeparator = "\n";
        /// <summary>
        /// Filled by discardCheckOutTree and emptied by OnExecute. It holds documents, not paths.
        /// </summary>
        private List<Document> mDocumentsToDelete = new List<Document>();

        public DiscardCheckOutOperationCapsule() : base(CommandName)
        {
        }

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

                waitDialog.Caption = Properties.Resources.DiscardCheckOut_DiscardCheckOutOperation;
                waitDialog.Text = Properties.Resources.DiscardCheckOut_CreatingRefTree;

                var refTree = TreeData.CreateDiscardCheckOut(Addin.ActiveDoc, waitDialog);
                if (waitDialog.IsCanceled)
                {
                    return;
                }
                if (refTree.Value.CheckedState != null && refTree.Value.CheckedState.Enabled)
                {
                    refTree.Value.CheckedState.Checked = true;
                }
                var dialogRef = new ReferencesDlg(ReferencesDlg.ReferencesDialogType.UndoCheckOut);
                refTree.ProcessDuplicates();
                dialogRef.Tree = refTree;
                // This is a second cancel check, made after the dialog is prepared. Returning here
                // leaves the finally block to stop the wait dialog.
                if (waitDialog.IsCanceled)
                {
                    return;
                }
                waitDialog.Stop();

                if (dialogRef.ShowDialog(SpaceClaim.Api.V9.Application.MainWindow) == DialogResult.OK)
                {
                    waitDialog.Start();

                    waitDialog.Caption = Properties.Resources.DiscardCheckOut_DiscardCheckOutOperation;
                    waitDialog.Text = Properties.Resources.DiscardCheckOut_DiscardingCheckOut;

                    discardCheckOutTree(dialogRef.Tree, waitDialog);
                    // Deletion runs even when the walk stopped on a cancel, so documents queued
                    // before the cancel are still removed.
                    DocumentHelper.DeleteDocuments(mDocumentsToDelete.ToArray());
                    mDocumentsToDelete.Clear();                   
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
                Utils.Log.Trace(new Exception("Failed to perform DiscardCheckOut", ex));
            }
            finally
            {
                mDocumentsToDelete.Clear();
                waitDialog.Stop();
            }
        }

        /// <summary>
        /// Post-order walk: children are handled before their parent. A cancel noticed after any
        /// child stops the remaining siblings and the parent. A node whose Value already carries
        /// the processed flag returns at once.
        /// </summary>
        private void discardCheckOutTree(TreeData rootNode, WaitFormHelper waitDialog)
        {
            if (waitDialog.IsCanceled)
            {
                return;
            }
            if (rootNode.Value.isProcessed)
            {
                return;
            }
            rootNode.Value.isProcessed = true;

            foreach (var child in rootNode.Children)
            {
                discardCheckOutTree(child, waitDialog);
                if (waitDialog.IsCanceled)
                {
                    return;
                }
            }

            if (rootNode.Value.CheckedState.Checked && rootNode.Value.CheckedState.Enabled)
            {
                waitDialog.CurrentFileName = rootNode.Value.FileName;
                try
                {
                    var file = Addin.Vault.GetFileByLocalPath(rootNode.Value.LocalFilePath);
                    file.DiscardCheckOut();
                }
                catch (FileNotFoundException)
                {
                    // document is not presented on a server, let it be removed
                }

                // The removal choice is honoured even when the vault lookup or discard raised
                // FileNotFoundException, because that exception is caught above. Other exceptions
                // escape to OnExecute, and then nothing queued is deleted.
                if (rootNode.Value.RemoveLocalCopy.Checked)
                {
                    mDocumentsToDelete.Add(rootNode.Document);
                }
            }
        }
    }
}
