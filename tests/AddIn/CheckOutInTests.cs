/*
 * Drives the add-in's check-out, check-in, discard check-out, version history and dependency code
 * through the shared UiHost against the test SharePoint server. Each test starts from a fresh
 * library made by ui.NewLibrary. The usual path is to open a document online, click a command, and
 * work the references dialog by cell and OK. The test then polls server state with WaitUntil,
 * since the job's effect may appear only after the dialog closes. ui.ServerFile reads a file as
 * the default user or, given a second login, as another user, which is how files held by someone
 * else are set up.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SpaceClaimAddIn.Server;
using SpaceClaimAddIn.Server.SharePoint;
using Tests.Helpers;
using Xunit;
using Window = SpaceClaim.Api.V9.Window;

namespace Tests.AddIn
{
    [Collection("host")]
    public class CheckOutInTests
    {
        private readonly UiHost ui = UiHost.Instance;

        [Fact]
        public void CheckOutTicksTheFilesAndLeavesOneHeldByAnotherUser()
        {
            var lib = ui.NewLibrary();
            // nut.scdoc is checked out by the second user before the document is opened, so its
            // row must be offered disabled.
            ui.ServerFile("/" + lib + "/sub/nut.scdoc", "bob").CheckOut();
            ui.OpenOnline(Path.Combine(lib, "asm.scdoc"));

            ui.Click("SpaceClaimAddIn.CheckOutOperation");
            var dialog = ui.References();
            // Row 2 is nut.scdoc in the dialog's grid, and column 1 holds its check box.
            var nutCell = ui.Ui(() => (SpaceClaimAddIn.UI.DataGridViewDisabledCheckBoxCell)UiHost.Controls(dialog).OfType<DataGridView>().First().Rows[2].Cells[1]);
            Assert.False(nutCell.Enabled);
            // Ticking column 1 of row 1 selects bolt.scdoc. asm.scdoc ends up checked out too
            // without being clicked, while nut.scdoc stays with the second user.
            ui.ClickCell(dialog, 1, 1);
            ui.Ok(dialog);

            // The check-out finishes after the dialog closes, so bolt's holder is polled before
            // the holders are asserted.
            ui.WaitUntil(() => ui.ServerFile("/" + lib + "/bolt.scdoc").CheckedOutByUser != null);
            Assert.Equal("alice", ui.ServerFile("/" + lib + "/asm.scdoc").CheckedOutByUser.LoginName);
            Assert.Equal("alice", ui.ServerFile("/" + lib + "/bolt.scdoc").CheckedOutByUser.LoginName);
            Assert.Equal("bob", ui.ServerFile("/" + lib + "/sub/nut.scdoc").CheckedOutByUser.LoginName);
            ui.WaitUntil(() => Window.AllWindows.Any(w => w.Document.Path.EndsWith(Path.Combine(lib, "asm.scdoc"))));
        }

        [Fact]
        public void ACheckOutThatTheServerRefusesIsReported()
        {
            var lib = ui.NewLibrary();
            ui.OpenOnline(Path.Combine(lib, "asm.scdoc"));
            ui.Click("SpaceClaimAddIn.CheckOutOperation");
            var dialog = ui.References();
            // The second user takes asm.scdoc while the dialog is still open. The server therefore
            // refuses the check-out only when OK is pressed, and a message box must report it.
            ui.ServerFile("/" + lib + "/asm.scdoc", "bob").CheckOut();
            ui.Ok(dialog);
            Assert.StartsWith("Can't check out the file:", ui.AnswerMessageBox());
        }

        [Fact]
        public void CheckInUploadsTheChangeWithTheCommentAndRecordsTheReferences()
        {
            var lib = ui.NewLibrary();
            ui.ServerFile("/" + lib + "/asm.scdoc").CheckOut();
            var asm = ui.OpenOnline(Path.Combine(lib, "asm.scdoc"));
            // The host's File > Modify item marks the active document modified, and the test waits
            // until the add-in sees that.
            ui.Ui(() => ui.Host.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).First(i => i.Text == "Modify").PerformClick());
            ui.WaitUntil(() => SpaceClaimAddIn.SpaceClaimAddIn.Addin.ActiveDoc.IsModified);

            ui.Click("SpaceClaimAddIn.CheckInOperation");
            var dialog = ui.References();
            // The first TextBox in the dialog carries the check-in comment.
            ui.Ui(() => UiHost.Controls(dialog).OfType<TextBox>().First().Text = "first change");
            ui.Ok(dialog);

            // The label moving from 1.0 to 2.0 marks a major check-in. Up to 60 seconds are
            // allowed for the upload.
            ui.WaitUntil(() => ui.ServerFile("/" + lib + "/asm.scdoc").UIVersionLabel == "2.0", 60);
            var file = ui.ServerFile("/" + lib + "/asm.scdoc");
            Assert.Equal("first change", file.CheckInComment);
            Assert.Equal("Alice Smith", file.ModifiedBy.Title);
            Assert.Null(file.CheckedOutByUser);
            // Each reference is stored relative to asm.scdoc, one per line, with a trailing
            // newline.
            Assert.Equal("bolt.scdoc\nsub/nut.scdoc\n", file.ListItemAllFields["Dependency"]);
            // The server now holds exactly the bytes of the local copy.
            Assert.Equal(File.ReadAllBytes(asm), ui.OnServer("/" + lib + "/asm.scdoc"));
        }

        [Fact]
        public void CheckInTellsOfAReferenceThatIsNotOnTheServer()
        {
            var lib = ui.NewLibrary();
            ui.ServerFile("/" + lib + "/asm.scdoc").CheckOut();
            ui.OpenOnline(Path.Combine(lib, "bolt.scdoc"));
            var asm = Path.Combine(ui.Draft, lib, "asm.scdoc");
            // asm.scdoc in the draft is rewritten to name newpart.scdoc, a file that exists only
            // locally, and is then opened.
            Fixtures.WriteDocument(asm, "bolt.scdoc", "newpart.scdoc");
            Fixtures.WriteDocument(Path.Combine(ui.Draft, lib, "newpart.scdoc"));
            ui.Ui(() => SpaceClaim.Api.V9.Document.Open(asm));

            ui.Click("SpaceClaimAddIn.CheckInOperation");
            ui.Ok(ui.References());
            // The missing reference is reported, yet the later wait shows that asm.scdoc is still
            // checked in as 2.0.
            Assert.Equal("Can't check in the file: newpart.scdoc", ui.AnswerMessageBox(60));
            ui.WaitUntil(() => ui.ServerFile("/" + lib + "/asm.scdoc").UIVersionLabel == "2.0", 60);
        }

        [Fact]
        public void CheckInOfADocumentAtTheTopOfTheDraftFolderShowsItsReferences()
        {
            var lib = ui.NewLibrary();
            ui.OpenOnline(Path.Combine(lib, "bolt.scdoc"));
            // The document lies directly in the draft folder, named after the library, not inside
            // it. The dialog must still appear and close on Cancel.
            var top = Path.Combine(ui.Draft, lib + ".scdoc");
            Fixtures.WriteDocument(top);
            ui.Ui(() => SpaceClaim.Api.V9.Document.Open(top));
            ui.Click("SpaceClaimAddIn.CheckInOperation");
            var dialog = ui.References();
            ui.Press(dialog, "mCancelButton");
            ui.WaitUntil(() => !dialog.Visible);
        }

        [Fact]
        public void AReferenceDialogGivenNoTreeStaysEmpty()
        {
            Assert.Equal(0, ui.Ui(() =>
            {
                // With Tree set to null, the grid must come up with no rows instead of failing.
                using (var dialog = new SpaceClaimAddIn.UI.ReferencesDlg(SpaceClaimAddIn.UI.ReferencesDlg.ReferencesDialogType.CheckIn) { Tree = null })
                    return UiHost.Controls(dialog).OfType<DataGridView>().First().Rows.Count;
            }));
        }

        [Fact]
        public void UndoCheckOutDiscardsTheCheckOutAndTheDraftAndCanRemoveTheLocalCopy()
        {
            var lib = ui.NewLibrary();
            var serverBytes = File.ReadAllBytes(Path.Combine(ui.Server.Store, lib, "bolt.scdoc"));
            var checkedOut = ui.ServerFile("/" + lib + "/bolt.scdoc");
            checkedOut.CheckOut();
            // The server copy is overwritten with three bytes while checked out. After the
            // discard, the original bytes must be back.
            new System.Net.WebClient { Credentials = new System.Net.NetworkCredential("alice", "secret") }.UploadData(ui.Server.Url + "/" + lib + "/bolt.scdoc", "PUT", new byte[] { 1, 2, 3 });
            var bolt = ui.OpenOnline(Path.Combine(lib, "bolt.scdoc"));

            ui.Click("SpaceClaimAddin.DiscardCheckOutOperation");
            var dialog = ui.References();
            // Row 0, column 3 is ticked. The final wait expects the local copy to be deleted, so
            // this choice removes it.
            ui.ClickCell(dialog, 3, 0);
            ui.Ok(dialog);

            ui.WaitUntil(() => ui.ServerFile("/" + lib + "/bolt.scdoc").CheckedOutByUser == null);
            Assert.Equal(serverBytes, ui.OnServer("/" + lib + "/bolt.scdoc"));
            ui.WaitUntil(() => !File.Exists(bolt));
        }

        [Fact]
        public void VersionHistoryListsTheVersionsAndGetsOlderOnesInARow()
        {
            var lib = ui.NewLibrary();
            // Entry 0 holds the original bytes. Each loop pass checks out, uploads new bytes and
            // makes a major check-in, so the server ends with versions 1.0, 2.0 and 3.0.
            var versions = new[] { File.ReadAllBytes(Path.Combine(ui.Server.Store, lib, "bolt.scdoc")), null, null };
            var file = ui.ServerFile("/" + lib + "/bolt.scdoc");
            foreach (var i in new[] { 1, 2 })
            {
                var draft = Path.Combine(Fixtures.NewFolder(), "bolt.scdoc");
                Fixtures.WriteDocument(draft, "v" + i + ".scdoc");
                versions[i] = File.ReadAllBytes(draft);
                file.CheckOut();
                new System.Net.WebClient { Credentials = new System.Net.NetworkCredential("alice", "secret") }.UploadData(ui.Server.Url + "/" + lib + "/bolt.scdoc", "PUT", versions[i]);
                file.CheckIn("change " + i, Microsoft.SharePoint.Client.CheckinType.MajorCheckIn);
            }
            var bolt = ui.OpenOnline(Path.Combine(lib, "bolt.scdoc"));
            // The local copy gets content matching no version, so each get must visibly replace
            // it.
            File.WriteAllText(bolt, "newer content");

            // Each get must close its download: the third opening talks to the server again.
            foreach (var row in new[] { 2, 1, -1 })
            {
                ui.Click("SpaceClaimAddIn.ShowVersionHistory");
                var dialog = ui.WaitForForm(f => f.GetType().Name == "VersionHistoryDlg");
                var list = ui.Ui(() => UiHost.Controls(dialog).OfType<ListView>().First());
                var rows = ui.Ui(() => list.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[2].Text + " " + i.SubItems[3].Text).ToArray());
                Assert.Equal(new[] { "3.0 Alice Smith change 2", "2.0 Alice Smith change 1", "1.0 Alice Smith " }, rows);
                // Row -1 only checks the list once more and closes the dialog without a get.
                if (row < 0)
                {
                    ui.Ui(dialog.Close);
                    break;
                }
                ui.Do(() =>
                {
                    // A left click in the middle of subitem 1 of the row is raised through the
                    // protected OnMouseClick, because the list reacts to clicks on that column.
                    var bounds = list.Items[row].SubItems[1].Bounds;
                    typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 5, bounds.Y + bounds.Height / 2, 0) });
                });
                ui.AnswerMessageBox();
                ui.WaitUntil(() => !dialog.Visible);
                // The rows are newest first, so row r holds version 2 - r. For example, row 2
                // (label 1.0) must bring back the original bytes in versions[0].
                Assert.Equal(versions[2 - row], File.ReadAllBytes(bolt));
            }
        }

        [Fact]
        public void TheDependencyFieldForAPartAnAssemblyAndAListOfReferences()
        {
            var lib = ui.NewLibrary();
            var server = new spServer(ui.Server.Url);
            server.Connect(new System.Net.NetworkCredential("alice", "secret"));
            var asm = server.GetFileByRelativePath("/" + lib + "/asm.scdoc");
            var bolt = server.GetFileByRelativePath("/" + lib + "/bolt.scdoc");
            var nut = server.GetFileByRelativePath("/" + lib + "/sub/nut.scdoc");

            // With no references, a part stores NoDependency and an assembly stores
            // OnlyInternalComponents.
            bolt.UpdateDependency(new IFile[0], ContentsType.Part);
            Assert.Equal("NoDependency", ui.ServerFile("/" + lib + "/bolt.scdoc").ListItemAllFields["Dependency"]);
            asm.UpdateDependency(new IFile[0], ContentsType.Assembly);
            Assert.Equal("OnlyInternalComponents", ui.ServerFile("/" + lib + "/asm.scdoc").ListItemAllFields["Dependency"]);
            nut.UpdateDependency(new[] { bolt }, ContentsType.Assembly);
            // nut.scdoc sits in sub, so its reference to bolt.scdoc is stored as ../bolt.scdoc.
            // Dependencies resolves that back to the server-relative URL.
            Assert.Equal("../bolt.scdoc\n", ui.ServerFile("/" + lib + "/sub/nut.scdoc").ListItemAllFields["Dependency"]);
            Assert.Equal(new[] { "/" + lib + "/bolt.scdoc" }, server.GetFileByRelativePath("/" + lib + "/sub/nut.scdoc").Dependencies.Select(d => d.RelativeUrl));
            // OnlyInternalComponents gives no Dependencies entries.
            Assert.Empty(server.GetFileByRelativePath("/" + lib + "/asm.scdoc").Dependencies);
        }

        [Fact]
        public void EachJobSaysWhenTheDocumentIsOutsideTheDraftFolderOrTheServerIsOffline()
        {
            var jobs = new[] { "SpaceClaimAddIn.CheckOutOperation", "SpaceClaimAddIn.CheckInOperation", "SpaceClaimAddin.DiscardCheckOutOperation", "SpaceClaimAddIn.ShowVersionHistory" };
            var outside = Fixtures.NewFolder();
            Fixtures.WriteDocument(Path.Combine(outside, "loose.scdoc"));
            // Every window is closed, so the loose document becomes the active one.
            ui.Ui(() => { foreach (var w in Window.AllWindows) w.Delete(); });
            ui.Ui(() => SpaceClaim.Api.V9.Document.Open(Path.Combine(outside, "loose.scdoc")));
            foreach (var job in jobs)
            {
                ui.Click(job);
                // Each of the four jobs shows a message starting with this same text for a
                // document outside the draft folder.
                Assert.StartsWith("Failed to get version history. File must be placed", ui.AnswerMessageBox());
            }

            var lib = ui.NewLibrary();
            ui.OpenOnline(Path.Combine(lib, "bolt.scdoc"));
            // After Connect is clicked while online, the test waits until the status is no longer
            // Connected. From then on, each job must answer with the not-connected message.
            ui.Click("SpaceClaimAddIn.Connect");
            ui.WaitUntil(() => SpaceClaimAddIn.SpaceClaimAddIn.Addin.ActiveServer.Status != SpaceClaimAddIn.Server.eServerStatus.Connected);
            foreach (var job in jobs)
            {
                ui.Click(job);
                Assert.Equal("Not Connected to the SharePoint", ui.AnswerMessageBox());
            }
        }
    }
}
