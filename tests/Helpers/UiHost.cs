using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SpaceClaimHost;

namespace Tests.Helpers
{
    /// <summary>
    /// One host program stand-in with the add-in loaded, running on its own UI thread for all
    /// add-in tests, against one server stand-in; Settings.xml names that server, user alice and a
    /// draft folder. Tests act on the UI thread through Ui and answer modal dialogs as a user would.
    /// </summary>
    public sealed class UiHost
    {
        private static UiHost sInstance;
        public readonly ServerFixture Server = new ServerFixture();
        public readonly string Draft = Fixtures.NewFolder();
        public HostForm Host { get; private set; }

        public static UiHost Instance
        {
            get
            {
                if (sInstance == null)
                    sInstance = new UiHost();
                return sInstance;
            }
        }

        private UiHost()
        {
            Fixtures.WriteSettings(Server.Url, Draft, "alice", "secret");
            bool closed = false;
            EventHandler exit = (s, e) =>
            {
                if (closed)
                    return;
                closed = true;
                Host.Invoke(new Action(Host.Close));
                Server.Dispose();
            };
            AppDomain.CurrentDomain.DomainUnload += exit;
            AppDomain.CurrentDomain.ProcessExit += exit;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                Host = new HostForm();
                Host.LoadAddIn(Path.Combine(Fixtures.Bin, "SpaceClaimAddIn.dll"));
                Host.Shown += (s, e) => ready.Set();
                System.Windows.Forms.Application.Run(Host);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
        }

        public T Ui<T>(Func<T> action)
        {
            return (T)Host.Invoke(action);
        }

        public void Ui(Action action)
        {
            Host.Invoke(action);
        }

        /// <summary>Runs a command as a ribbon click does, without waiting for its dialogs to close.</summary>
        public void Click(string command)
        {
            Do(() => SpaceClaim.Api.V9.Command.Execute(command));
        }

        /// <summary>Acts on the UI thread without waiting, for an action that opens a modal dialog.</summary>
        public void Do(Action action)
        {
            Host.BeginInvoke(action);
        }

        /// <summary>Copies the server's library into the draft folder with the server's times, and opens a document of it.</summary>
        public string OpenFromDraft(string relativePath)
        {
            foreach (var file in Directory.GetFiles(Server.Store, "*.scdoc", SearchOption.AllDirectories))
            {
                var target = Draft + file.Substring(Server.Store.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
                File.SetLastWriteTimeUtc(target, File.GetLastWriteTimeUtc(file));
            }
            var path = Path.Combine(Draft, relativePath);
            Ui(() => SpaceClaim.Api.V9.Document.Open(path));
            return path;
        }

        public void WaitUntil(Func<bool> condition, int seconds = 30)
        {
            var watch = Stopwatch.StartNew();
            while (!Ui(condition))
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException("Condition not met in " + seconds + " s");
                Thread.Sleep(100);
            }
        }

        /// <summary>A new library on the server: asm.scdoc referencing bolt.scdoc and sub/nut.scdoc.</summary>
        public string NewLibrary()
        {
            var library = "lib" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var folder = Path.Combine(Server.Store, library);
            Fixtures.WriteDocument(Path.Combine(folder, "asm.scdoc"), "bolt.scdoc", "sub/nut.scdoc");
            Fixtures.WriteDocument(Path.Combine(folder, "bolt.scdoc"));
            Fixtures.WriteDocument(Path.Combine(folder, "sub", "nut.scdoc"));
            foreach (var f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                File.SetLastWriteTimeUtc(f, new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));
            return library;
        }

        /// <summary>The server as a given user sees it, through the client library stand-in.</summary>
        public Microsoft.SharePoint.Client.File ServerFile(string serverRelativeUrl, string user = "alice")
        {
            var context = new Microsoft.SharePoint.Client.ClientContext(Server.Url) { Credentials = new System.Net.NetworkCredential(user, "secret") };
            return context.Web.GetFileByServerRelativeUrl(serverRelativeUrl);
        }

        /// <summary>The current content of a server file as alice gets it.</summary>
        public byte[] OnServer(string serverRelativeUrl)
        {
            return new System.Net.WebClient { Credentials = new System.Net.NetworkCredential("alice", "secret") }.DownloadData(Server.Url + serverRelativeUrl);
        }

        /// <summary>Closes every window, opens a document of the draft folder and goes online.</summary>
        public string OpenOnline(string relativePath)
        {
            Ui(() => { foreach (var w in SpaceClaim.Api.V9.Window.AllWindows) w.Delete(); });
            var path = OpenFromDraft(relativePath);
            var connect = Ui(() => SpaceClaim.Api.V9.Command.AllCommands.First(c => c.Name == "SpaceClaimAddIn.Connect"));
            WaitUntil(() => connect.IsEnabled);
            if (Ui(() => connect.Text) != "Go offline")
                Click(connect.Name);
            WaitUntil(() => connect.Text == "Go offline");
            return path;
        }

        /// <summary>Clicks a cell of the reference dialog's grid.</summary>
        public void ClickCell(Form dialog, int column, int row)
        {
            var grid = Controls(dialog).OfType<DataGridView>().First();
            Ui(() => typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(column, row) }));
        }

        /// <summary>The reference dialog, once it shows.</summary>
        public Form References()
        {
            return WaitForForm(f => f.GetType().Name == "ReferencesDlg", 60);
        }

        /// <summary>Presses the reference dialog's OK and waits until it closes.</summary>
        public void Ok(Form dialog)
        {
            Press(dialog, "mOkButton");
            WaitUntil(() => !dialog.Visible, 60);
        }

        /// <summary>Presses a button of a dialog by its name, without waiting for what it opens.</summary>
        public void Press(Form dialog, string button)
        {
            Do(() => Find<Button>(dialog, button).PerformClick());
        }

        /// <summary>The open form (dialog or message box) that matches, once it shows.</summary>
        public Form WaitForForm(Func<Form, bool> match, int seconds = 30)
        {
            Form found = null;
            WaitUntil(() => (found = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f != Host && f.Visible && match(f))) != null, seconds);
            return found;
        }

        /// <summary>The text a message box shows; the user then presses its first button.</summary>
        public string AnswerMessageBox(int seconds = 30)
        {
            var box = WaitForForm(f => f.GetType().Name.Contains("MessageBox"), seconds);
            return Ui(() =>
            {
                var text = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
                Controls(box).OfType<Button>().First().PerformClick();
                return text;
            });
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return Controls(parent).OfType<T>().First(c => c.Name == name);
        }

        public static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var inner in Controls(c))
                    yield return inner;
            }
        }
    }
}
