/*
 * Runs the show-version-history command: it checks that a document is active, that a server is set
 * and that the server is connected, then finds the vault file for the document's local path and
 * shows that file's versions in a modal dialog owned by the SpaceClaim main window. Each failed
 * check throws its own exception, which a matching catch below turns into a warning message box.
 * Any other exception is logged and reported with a general failure message.
 */
using System;
using System.IO;
using SpaceClaim.Api.V9;
using SpaceClaim.Api.V9.Extensibility;
using System.Windows.Forms;

using SpaceClaimAddIn.Server;
using SpaceClaimAddIn.UI;

using SpaceClaimAddIn.Properties;
using FileNotFoundException = SpaceClaimAddIn.Server.FileNotFoundException;

namespace SpaceClaimAddIn
{
    /// <summary>
    /// Shows the version history of the active document.
    /// </summary>
    internal class ShowVersionHistoryCapsule : CommandCapsule
    {
        public const string CommandName = "SpaceClaimAddIn.ShowVersionHistory";

        public ShowVersionHistoryCapsule() : base(CommandName)
        {
        }

        protected override void OnExecute(Command command, ExecutionContext context, System.Drawing.Rectangle buttonRect)
        {
            try
            {
                if (Addin.ActiveDoc == null)
                {
                    // Because of the alias at the top, this is the add-in's own
                    // FileNotFoundException and not System.IO's, so the first catch below handles
                    // it.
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

                string path = DocumentHelper.GetPathSafe(Addin.ActiveDoc);
                IFile file = Addin.Vault.GetFileByLocalPath(path);
                // The using block disposes the dialog once the modal ShowDialog call returns.
                using (var dialog = new VersionHistoryDlg(file.Versions, Path.GetFileName(path)))
                {
                    dialog.ShowDialog(SpaceClaim.Api.V9.Application.MainWindow);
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
                Utils.Log.Trace(ex);
                MessageBox.Show(Resources.VersionHistoryDlg_Msg_FailedToGetDocumentVersions, Resources.Addin_MsgBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
