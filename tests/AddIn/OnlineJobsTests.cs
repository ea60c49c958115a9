/*
 * Tests the add-in running inside the host through UiHost, with every test taking the same
 * UiHost.Instance, fixture server and draft folder. Each test therefore first closes windows or
 * places its own files instead of relying on what an earlier test left. OnlineJobsTests works the
 * settings form, the Connect command and the workspace panel through the UI, then reads back saved
 * settings, command state or the active document. FileStatusTests builds server and local copies
 * with chosen write times and checkouts, then checks the statuses that spServer and the add-in's
 * vault derive from them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.SharePoint.Client;
using SpaceClaimAddIn;
using SpaceClaimAddIn.Server;
using SpaceClaimAddIn.Server.SharePoint;
using Tests.Helpers;
using Xunit;
using Command = SpaceClaim.Api.V9.Command;
using Window = SpaceClaim.Api.V9.Window;

namespace Tests.AddIn
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, and both classes here share "host", so
    /// no two of them act on the host at the same time.
    /// </summary>
    [Collection("host")]
    public class OnlineJobsTests
    {
        private readonly UiHost ui = UiHost.Instance;

        /// <summary>
        /// First throws when no command has this name, so a missing command fails the test at once
        /// rather than giving null.
        /// </summary>
        static Command command(string name)
        {
            return Command.AllCommands.First(c => c.Name == name);
        }

        /// <summary>
        /// Opening a document afterwards leaves it as the only window, which the later waits on the
        /// active window and the command state rely on.
        /// </summary>
        private void closeAllWindows()
        {
            ui.Ui(() => { foreach (var w in Window.AllWindows) w.Delete(); });
        }

        [Fact]
        public void SettingsTestsTheConnectionValidatesFoldersAndSavesServers()
        {
            // Clicks that raise a message box go through ui.Do and are answered with
            // AnswerMessageBox; clicks that raise none use ui.Ui.
            ui.Click("SpaceClaimAddIn.Settings");
            var form = ui.WaitForForm(f => f.GetType().Name == "SettingsForm");
            Func<string, Control> c = name => UiHost.Find<Control>(form, name);

            ui.Do(() => ((Button)c("mTestConnection_btn")).PerformClick());
            Assert.StartsWith("Connected to the server.", ui.AnswerMessageBox());
            // A wrong password must give the invalid-credentials message; the stored password is
            // then restored before Apply saves it.
            ui.Ui(() => c("mPassword_txt").Text = "wrong");
            ui.Do(() => ((Button)c("mTestConnection_btn")).PerformClick());
            Assert.StartsWith("Specified server address, username or password are invalid.", ui.AnswerMessageBox());
            ui.Ui(() => c("mPassword_txt").Text = "secret");
            ui.Do(() => ((Button)c("mApply_btn")).PerformClick());

            // A fresh folder that overlaps no vault, used in the end as the second server's draft
            // folder.
            var otherDraft = Fixtures.NewFolder();
            ui.Ui(() =>
            {
                // The add and remove server buttons are ToolStrip items, not controls, so they are
                // looked up among the items of every ToolStrip in the form.
                UiHost.Controls(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == "mAddServer_btn").PerformClick();
                // A second server on a loopback address; the test never connects to it, only saves
                // its settings.
                c("mServerLocation_txt").Text = "http://127.0.0.1:1";
                c("mDraftFolder_text").Text = "relative";
                ((RadioButton)c("mCustomCred_radio")).Checked = true;
                c("mUsername_txt").Text = "bob";
                c("mPassword_txt").Text = "secret";
            });
            ui.Do(() => ((Button)c("mApply_btn")).PerformClick());
            // Apply refuses a draft folder in three steps: a relative path first, then a folder
            // inside the fixture's draft folder, which intersects a vault.
            Assert.StartsWith("Drive root should be used", ui.AnswerMessageBox());
            ui.Ui(() => c("mDraftFolder_text").Text = Path.Combine(ui.Draft, "inner"));
            ui.Do(() => ((Button)c("mApply_btn")).PerformClick());
            Assert.StartsWith("Temporary offline folder and one of the SharePoint Vault in list below intersect", ui.AnswerMessageBox());
            ui.Ui(() => c("mDraftFolder_text").Text = otherDraft);
            // With a fresh folder Apply raises no message box, so ui.Ui is used here.
            ui.Ui(() => ((Button)c("mApply_btn")).PerformClick());

            // Both servers are expected saved in the order they were added, the second with its
            // own user name and draft folder.
            var saved = AddinSettings.LoadSettings().ServersSettings;
            Assert.Equal(new[] { ui.Server.Url, "http://127.0.0.1:1" }, saved.Select(s => s.Location));
            Assert.Equal("bob", saved[1].Credential.UserName);
            Assert.Equal(otherDraft, saved[1].DraftFolder);
            // The custom credential's user name must not appear in plain text in the settings
            // file.
            Assert.DoesNotContain("bob", System.IO.File.ReadAllText(Fixtures.SettingsPath));

            // After OK only the fixture server is expected to be left saved, so the server removed
            // here is the one just added.
            ui.Ui(() => UiHost.Controls(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == "mRemoveServer_btn").PerformClick());
            ui.Ui(() => ((Button)c("mOk_btn")).PerformClick());
            ui.WaitUntil(() => !form.Visible);
            Assert.Equal(new[] { ui.Server.Url }, AddinSettings.LoadSettings().ServersSettings.Select(s => s.Location));
        }

        [Fact]
        public void AServerWithoutALocationYetCanBeAddedAndANullKeyFindsNone()
        {
            // Indexing by a null location gives null rather than throwing, and a ServerSettings
            // with no location can still be added, making two entries.
            var servers = new ServerSettingsCollection { new ServerSettings { Location = ui.Server.Url } };
            Assert.Null(servers[null]);
            servers.Add(new ServerSettings());
            Assert.Equal(2, servers.Count);
        }

        [Fact]
        public void GoOnlineAndGoOfflineForTheActiveDocumentsServer()
        {
            closeAllWindows();
            ui.OpenFromDraft(Path.Combine("Docs", "bolt.scdoc"));
            ui.WaitUntil(() => command("SpaceClaimAddIn.Connect").IsEnabled);
            // An earlier test may have left the server online, so it is first taken offline. The
            // two texts differ in case, "Go Online" and "Go offline", and every wait compares them
            // exactly.
            if (ui.Ui(() => command("SpaceClaimAddIn.Connect").Text) == "Go offline")
            {
                ui.Click("SpaceClaimAddIn.Connect");
                ui.WaitUntil(() => command("SpaceClaimAddIn.Connect").Text == "Go Online");
            }

            ui.Click("SpaceClaimAddIn.Connect");
            ui.WaitUntil(() => command("SpaceClaimAddIn.Connect").Text == "Go offline");
            // CheckOut is expected enabled while online and disabled again once offline.
            ui.WaitUntil(() => command("SpaceClaimAddIn.CheckOut").IsEnabled);

            ui.Click("SpaceClaimAddIn.Connect");
            ui.WaitUntil(() => command("SpaceClaimAddIn.Connect").Text == "Go Online");
            Assert.False(ui.Ui(() => command("SpaceClaimAddIn.CheckOut").IsEnabled));

            // With "connect at start-up", the server connects when such a document becomes active.
            var settings = ui.Ui(() => SpaceClaimAddIn.SpaceClaimAddIn.Addin.Settings.ServersSettings[ui.Server.Url]);
            settings.ConnectOnStartUp = true;
            settings.StartUpIsFired = false;
            closeAllWindows();
            ui.OpenFromDraft(Path.Combine("Docs", "bolt.scdoc"));
            ui.WaitUntil(() => SpaceClaimAddIn.SpaceClaimAddIn.Addin.ActiveServer.Status == eServerStatus.Connected);
            ui.WaitUntil(() => command("SpaceClaimAddIn.Connect").Text == "Go offline" && command("SpaceClaimAddIn.CheckOut").IsEnabled, 5);
            // Start-up connection is switched off and the server taken offline, so later tests in
            // the collection start offline.
            settings.ConnectOnStartUp = false;
            ui.Click("SpaceClaimAddIn.Connect");
            ui.WaitUntil(() => command("SpaceClaimAddIn.Connect").Text == "Go Online");
        }

        [Fact]
        public void TheWorkspacePanelShowsTheDocumentTreeAndOpensADoubleClickedDocument()
        {
            closeAllWindows();
            var asm = ui.OpenFromDraft(Path.Combine("Docs", "asm.scdoc"));
            var tree = ui.Ui(() => UiHost.Controls(ui.Host).OfType<TreeView>().First());
            // The panel's tree is expected to show one root node with two children, bolt and nut;
            // trailing underscores are trimmed from the node texts before comparing.
            ui.WaitUntil(() => tree.Nodes.Count == 1 && tree.Nodes[0].Nodes.Count == 2);
            Assert.Equal(new[] { "bolt", "nut" }, ui.Ui(() => tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text.TrimEnd('_')).ToArray()));
            // Some control in the host is expected to show the fixture server's URL as its text.
            Assert.Contains(ui.Ui(() => UiHost.Controls(ui.Host).Select(c => c.Text).ToArray()), t => t == ui.Server.Url);

            ui.Ui(() =>
            {
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                // Control.OnDoubleClick is protected and TreeView has no public way to raise
                // DoubleClick, so it is invoked through reflection after selecting the second
                // child, nut.
                typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tree, new object[] { EventArgs.Empty });
            });
            // The referenced document is expected to open from the Docs/sub folder under the draft
            // folder.
            ui.WaitUntil(() => Window.ActiveWindow.Document.Path == Path.Combine(ui.Draft, "Docs", "sub", "nut.scdoc"));
        }
    }

    [Collection("host")]
    public class FileStatusTests
    {
        private readonly UiHost ui = UiHost.Instance;

        /// <summary>
        /// Writes a server copy with a fixed write time, optionally a local copy with the given
        /// write time, and optionally checks the server file out as the given user with the same
        /// password the other tests use.
        /// </summary>
        private void place(string name, DateTime? localTime, string checkedOutBy = null)
        {
            var store = Path.Combine(ui.Server.Store, "Docs", name);
            Fixtures.WriteDocument(store);
            System.IO.File.SetLastWriteTimeUtc(store, new DateTime(2026, 3, 1, 0, 0, 0, DateTimeKind.Utc));
            var local = Path.Combine(ui.Draft, "Docs", name);
            if (localTime != null)
            {
                Fixtures.WriteDocument(local);
                System.IO.File.SetLastWriteTimeUtc(local, localTime.Value);
            }
            if (checkedOutBy != null)
                new ClientContext(ui.Server.Url) { Credentials = new NetworkCredential(checkedOutBy, "secret") }.Web.GetFileByServerRelativeUrl("/Docs/" + name).CheckOut();
        }

        [Fact]
        public void EachFileGetsItsStatusFromTheServerAndTheLocalCopy()
        {
            // The local write time against the server's picks the version. Equal gives
            // LatestVersion, one hour earlier gives ServerIsNewer, one hour later gives
            // LocalIsNewer, and no local copy gives NoLocalCopy.
            var serverTime = new DateTime(2026, 3, 1, 0, 0, 0, DateTimeKind.Utc);
            place("latest.scdoc", serverTime);
            place("servernewer.scdoc", serverTime.AddHours(-1));
            place("localnewer.scdoc", serverTime.AddHours(1));
            place("nolocal.scdoc", null);
            place("mine.scdoc", serverTime, "alice");
            place("theirs.scdoc", serverTime, "bob");

            var server = new spServer(ui.Server.Url);
            // Keys use lower-case "docs/" although the files were placed under "Docs"; "missing"
            // has no file on the server or locally.
            var keys = new[] { "latest", "servernewer", "localnewer", "nolocal", "mine", "theirs", "missing" }.Select(n => "docs/" + n + ".scdoc").ToArray();
            // GetFileStatuses fills the dictionary's values in place, so every key starts with
            // null.
            var statuses = keys.ToDictionary(k => k, k => (IFileStatus)null);
            server.GetFileStatuses(statuses);
            // Before Connect every key, the missing one too, is expected to come back Offline.
            Assert.All(statuses.Values, s => Assert.Equal(AccessType.Offline, s.Access));

            server.Connect(new NetworkCredential("alice", "secret"));
            // Connecting again while connected keeps the connection's credentials.
            server.Connect(new NetworkCredential("alice", "secret"));
            server.GetFileStatuses(statuses);
            Assert.Equal(new[] { VersionType.LatestVersion, VersionType.ServerIsNewer, VersionType.LocalIsNewer, VersionType.NoLocalCopy },
                         keys.Take(4).Select(k => statuses[k].Version).ToArray());
            // A checkout by the connected user reads as CheckedOutByYou. The other user's checkout
            // gives CheckedOutByOther with that user's display name from the fixture server, not
            // the login name.
            Assert.Equal(CheckedOutType.CheckedOutByYou, statuses[keys[4]].CheckedOut);
            Assert.Equal(CheckedOutType.CheckedOutByOther, statuses[keys[5]].CheckedOut);
            Assert.Equal("Bob Jones", statuses[keys[5]].LockedBy);
            Assert.Equal(AccessType.NotOnServer, statuses[keys[6]].Access);
            Assert.Equal(AccessType.Online, statuses[keys[0]].Access);
        }

        [Fact]
        public void TheReferencesOfADocumentOutsideTheDraftFolderGetTheirServerStatus()
        {
            var bolt = ui.OpenOnline(Path.Combine("Docs", "bolt.scdoc"));
            // A path to a file in a fresh folder, which does not exist and lies outside the draft
            // folder.
            var outside = Path.Combine(Fixtures.NewFolder(), "new.scdoc");
            var statuses = new System.Collections.Generic.Dictionary<string, IFileStatus> { { outside, null }, { bolt, null } };
            ui.Ui(() => SpaceClaimAddIn.SpaceClaimAddIn.Addin.Vault.GetDocumentStatuses(statuses));
            // The outside path is expected to get NotInDraftFolder, while the document opened
            // online in the same call stays Online.
            Assert.Equal(AccessType.NotInDraftFolder, statuses[outside].Access);
            Assert.Equal(AccessType.Online, statuses[bolt].Access);
        }
    }
}
