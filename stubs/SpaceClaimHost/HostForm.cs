/*
 * Stand-in for the CAD host program (not the real product): one main window with a File menu
 * (Open, Save, Save As, Close window, Modify), a tool strip built from the add-in's ribbon markup
 * (one button per element with a "command" attribute), a left dock for the add-in's custom panel
 * and the list of open windows, the active one marked. It loads the add-in (SpaceClaimAddIn.dll
 * beside it, or --addin PATH), calls Connect, Initialize, GetCustomUI and, on exit, Disconnect.
 * Document paths on the command line open at start. It is a session for other processes.
 *   SpaceClaimHost.exe [--addin PATH] [document ...]
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using SpaceClaim.Api.V9;
using SpaceClaim.Api.V9.Extensibility;
using Application = SpaceClaim.Api.V9.Application;

namespace SpaceClaimHost
{
    public class HostForm : Form
    {
        private readonly ToolStrip mRibbon = new ToolStrip { Dock = DockStyle.Top, LayoutStyle = ToolStripLayoutStyle.Flow };
        private readonly Panel mLeftDock = new Panel { Dock = DockStyle.Left, Width = 280, Visible = false };
        private readonly ListBox mWindows = new ListBox { Dock = DockStyle.Fill };
        private readonly List<Window> mShown = new List<Window>();
        private IExtensibility mAddIn;
        private Command mPanelCommand;

        public HostForm()
        {
            Text = "CAD host (stand-in)";
            Width = 1100;
            Height = 700;
            var menu = new MenuStrip { Dock = DockStyle.Top };
            var file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Open...", null, (s, e) => openWithDialog());
            file.DropDownItems.Add("Save", null, (s, e) => onActive(w => w.Document.Save()));
            file.DropDownItems.Add("Save As...", null, (s, e) => onActive(saveAs));
            file.DropDownItems.Add("Close window", null, (s, e) => onActive(w => w.Delete()));
            file.DropDownItems.Add("Modify", null, (s, e) => onActive(w => w.Document.Modify()));
            file.DropDownItems.Add("Exit", null, (s, e) => Close());
            menu.Items.Add(file);
            mWindows.SelectedIndexChanged += (s, e) =>
            {
                if (mWindows.SelectedIndex >= 0 && mWindows.SelectedIndex < mShown.Count && Window.ActiveWindow != mShown[mWindows.SelectedIndex])
                    Window.ActiveWindow = mShown[mWindows.SelectedIndex];
            };
            Controls.Add(mWindows);
            Controls.Add(mLeftDock);
            Controls.Add(mRibbon);
            Controls.Add(menu);
            MainMenuStrip = menu;
            Application.MainWindow = this;
            Application.PanelHost = (command, control) =>
            {
                mPanelCommand = command;
                control.Dock = DockStyle.Fill;
                mLeftDock.Controls.Add(control);
                mLeftDock.Visible = true;
            };
            // Posted, so that the buttons are asked for their state after every handler of the change has run.
            Window.ActiveWindowChanged += (s, e) => BeginInvoke(new Action(refresh));
            Document.DocumentRemoved += (s, e) => refresh();
            Command.CommandExecuted += (s, e) => refresh();
        }

        /// <summary>Loads the add-in, creates its commands and the buttons of its ribbon markup.</summary>
        public void LoadAddIn(string path)
        {
            var type = Assembly.LoadFrom(path).GetExportedTypes()
                .First(t => typeof(IExtensibility).IsAssignableFrom(t) && !t.IsAbstract);
            mAddIn = (IExtensibility)Activator.CreateInstance(type);
            CreateHandle();
            mAddIn.Connect();
            if (mAddIn is ICommandExtensibility)
                ((ICommandExtensibility)mAddIn).Initialize();
            var ribbon = mAddIn is IRibbonExtensibility ? ((IRibbonExtensibility)mAddIn).GetCustomUI() : null;
            if (!string.IsNullOrEmpty(ribbon))
                foreach (var name in XElement.Parse(ribbon).Descendants().Select(e => (string)e.Attribute("command")).Where(n => n != null))
                    addButton(name);
            refresh();
        }

        private void addButton(string name)
        {
            var command = Command.Create(name);
            var button = new ToolStripButton { Tag = command, TextImageRelation = TextImageRelation.ImageAboveText };
            button.Click += (s, e) =>
            {
                if (command == mPanelCommand)
                    mLeftDock.Visible = !mLeftDock.Visible;
                Command.Execute(command.Name);
            };
            command.Changed += (s, e) =>
            {
                if (IsHandleCreated && InvokeRequired)
                    BeginInvoke(new Action(() => show(button)));
                else
                    show(button);
            };
            show(button);
            mRibbon.Items.Add(button);
        }

        private static void show(ToolStripButton button)
        {
            var command = (Command)button.Tag;
            button.Text = command.Text;
            button.ToolTipText = command.Hint;
            button.Image = command.Image;
            button.Enabled = command.IsEnabled;
        }

        /// <summary>Shows the open windows and refreshes the buttons (Updating).</summary>
        private void refresh()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(refresh));
                return;
            }
            mShown.Clear();
            mShown.AddRange(Window.AllWindows);
            mWindows.BeginUpdate();
            mWindows.Items.Clear();
            foreach (var w in mShown)
                mWindows.Items.Add((w == Window.ActiveWindow ? "* " : "  ") + w.Document.Path + (w.Document.IsModified ? " (modified)" : ""));
            mWindows.SelectedIndex = mShown.IndexOf(Window.ActiveWindow);
            mWindows.EndUpdate();
            Command.UpdateAll();
        }

        public void OpenDocument(string path)
        {
            try
            {
                Document.Open(path);
            }
            catch (Exception e)
            {
                MessageBox.Show(this, "Can't open " + path + ": " + e.Message, Text);
            }
        }

        private void openWithDialog()
        {
            using (var dialog = new OpenFileDialog { Filter = "Documents (*.scdoc)|*.scdoc|All files|*.*" })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenDocument(dialog.FileName);
        }

        private void saveAs(Window window)
        {
            using (var dialog = new SaveFileDialog { Filter = "Documents (*.scdoc)|*.scdoc" })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    window.Document.SaveAs(dialog.FileName);
        }

        private void onActive(Action<Window> action)
        {
            if (Window.ActiveWindow != null)
                action(Window.ActiveWindow);
            refresh();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (mAddIn != null)
                mAddIn.Disconnect();
            base.OnFormClosed(e);
        }

        /// <summary>Takes "OPEN path" lines from other processes on a loopback port named by the session file.</summary>
        private string listen()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var thread = new System.Threading.Thread(() =>
            {
                while (true)
                    using (var client = listener.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream()))
                    {
                        var line = reader.ReadLine() ?? "";
                        if (line.StartsWith("OPEN "))
                            BeginInvoke(new Action(() => OpenDocument(line.Substring(5))));
                    }
            }) { IsBackground = true };
            thread.Start();
            Directory.CreateDirectory(Session.Folder);
            var file = Path.Combine(Session.Folder, System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
            File.WriteAllText(file, ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            return file;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            var form = new HostForm();
            var addin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SpaceClaimAddIn.dll");
            var documents = new List<string>();
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--addin" && i + 1 < args.Length)
                    addin = args[++i];
                else
                    documents.Add(args[i]);
            if (File.Exists(addin))
                form.LoadAddIn(addin);
            form.Shown += (s, e) => documents.ForEach(form.OpenDocument);
            var sessionFile = form.listen();
            try
            {
                System.Windows.Forms.Application.Run(form);
            }
            finally
            {
                File.Delete(sessionFile);
            }
        }
    }
}
