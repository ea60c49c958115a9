/*
 * Stand-in for the CAD host's API (not the real product), with only the types and members the
 * add-in and ActiveX.exe call. The host program (stubs/SpaceClaimHost) drives it. Documents are
 * files (an OPC package: /content.xml holds a revision counter; each referenced document is an
 * external package relationship of type urn:document-reference with a target relative to the
 * document's folder). A running host program is a session: it listens on a loopback port named by
 * a file in the user's {application data}/SpaceClaimHostSessions/{process id}; a session whose process
 * is gone is not offered; an attached process hands Document.Open to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;

[assembly: InternalsVisibleTo("SpaceClaimHost")]

namespace SpaceClaim.Api.V9
{
    /// <summary>
    /// Commands are kept by name, case-insensitively, in one static list. Running a command calls
    /// its CommandCapsule if it has one, else its Executing handlers, and then raises
    /// CommandExecuted. Document.Open loads a file and the documents it references, recursively,
    /// reusing a loaded Document with the same full path and skipping missing targets or ones
    /// already visited in that load. If an attached session belongs to another process,
    /// Document.Open instead sends it an OPEN line and returns no windows. Deleting a window
    /// unloads the documents that no remaining window shows or references.
    /// </summary>
    public static class Application
    {
        public static IWin32Window MainWindow { get; internal set; }

        /// <summary>Set by the host program: docks a panel that the command shows and hides.</summary>
        internal static Action<Command, Control> PanelHost;

        public static void AddCustomPanel(Command command, Control control, Extensibility.AddIn.Panel panel)
        {
            control.CreateControl();
            var handle = control.Handle;
            if (PanelHost != null)
                PanelHost(command, control);
        }
    }

    public class CommandExecutingEventArgs : EventArgs { }
    public class SaveDocumentEventArgs : EventArgs { }

    public class SubjectEventArgs<T> : EventArgs
    {
        public SubjectEventArgs(T subject) { Subject = subject; }
        public T Subject { get; private set; }
    }

    public class ExecutionContext
    {
        internal ExecutionContext(string data) { Data = data; }
        public string Data { get; private set; }
    }

    public class Task
    {
        internal readonly Action Action;
        public Task(Action action) { Action = action; }
    }

    public class Command
    {
        private static readonly List<Command> sCommands = new List<Command>();
        private string mText, mHint;
        private Image mImage;
        private bool mIsEnabled = true;
        internal Extensibility.CommandCapsule Capsule;

        /// <summary>Raised when Text, Hint, Image or IsEnabled change, so the host updates its button.</summary>
        internal event EventHandler Changed;

        private Command(string name) { Name = name; }

        public static Command Create(string name)
        {
            lock (sCommands)
            {
                var command = Find(name);
                if (command == null)
                    sCommands.Add(command = new Command(name));
                return command;
            }
        }

        internal static Command Find(string name)
        {
            lock (sCommands)
                return sCommands.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static IEnumerable<Command> AllCommands
        {
            get { lock (sCommands) return sCommands.ToArray(); }
        }

        public static event EventHandler<SubjectEventArgs<Command>> CommandExecuted;

        public static void Execute(string name)
        {
            var command = Find(name);
            if (command != null)
                command.ExecuteWithData(null);
        }

        public static void ExecuteTask(string name, Task task)
        {
            task.Action();
        }

        public string Name { get; private set; }
        public string Text { get { return mText; } set { mText = value; changed(); } }
        public string Hint { get { return mHint; } set { mHint = value; changed(); } }
        public Image Image { get { return mImage; } set { mImage = value; changed(); } }
        public bool IsEnabled { get { return mIsEnabled; } set { mIsEnabled = value; changed(); } }

        public event EventHandler<CommandExecutingEventArgs> Executing;
        public event EventHandler Updating;

        public void ExecuteWithData(string data)
        {
            if (Capsule != null)
                Capsule.Execute(this, new ExecutionContext(data));
            else if (Executing != null)
                Executing(this, new CommandExecutingEventArgs());
            if (CommandExecuted != null)
                CommandExecuted(null, new SubjectEventArgs<Command>(this));
        }

        /// <summary>The host refreshes its buttons: every command's Updating is raised.</summary>
        internal static void UpdateAll()
        {
            foreach (var command in AllCommands)
                if (command.Updating != null)
                    command.Updating(command, EventArgs.Empty);
        }

        private void changed()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public interface IDocObject
    {
        IDocObject Master { get; }
        Document Document { get; }
    }

    public abstract class DocObject : IDocObject
    {
        public abstract IDocObject Master { get; }
        public Document Document { get; internal set; }
        public DocObject Root { get { return Document.MainPart; } }

        /// <summary>The part's components: one for each document it references.</summary>
        public IEnumerable<T> GetDescendants<T>() where T : IDocObject
        {
            return Document.References.Select(r => new Component { Document = Document, MasterPart = r.MainPart }).OfType<T>().ToArray();
        }
    }

    public class Part : DocObject
    {
        public override IDocObject Master { get { return this; } }
    }

    internal class Component : DocObject
    {
        internal Part MasterPart;
        public override IDocObject Master { get { return MasterPart; } }
    }

    public class Document
    {
        public const string ReferenceRelationshipType = "urn:document-reference";
        private static readonly List<Document> sLoaded = new List<Document>();
        internal readonly List<Document> References = new List<Document>();
        internal int Revision;

        public static event EventHandler<SaveDocumentEventArgs> DocumentSaved;
        public static event EventHandler<SubjectEventArgs<Document>> DocumentRemoved;

        private Document(string path)
        {
            Path = path;
            MainPart = new Part { Document = this };
        }

        public string Path { get; private set; }
        public bool IsModified { get; private set; }
        public bool IsRemoved { get; private set; }
        public Part MainPart { get; private set; }

        public IList<Part> Parts
        {
            get { return new[] { MainPart }.Concat(References.Select(r => r.MainPart)).ToList(); }
        }

        public static Window[] Open(string path)
        {
            return Open(path, null);
        }

        public static Window[] Open(string path, object options)
        {
            if (Api.Attached != null && Api.Attached.ProcessId != Process.GetCurrentProcess().Id)
            {
                Api.Attached.Send("OPEN " + System.IO.Path.GetFullPath(path));
                return new Window[0];
            }
            var document = load(path, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
            return new[] { Window.Create(document) };
        }

        public static Document GetDocument(string path)
        {
            lock (sLoaded)
                return sLoaded.FirstOrDefault(d => samePath(d.Path, path));
        }

        public IEnumerable<Document> GetReferencedDocuments(bool recursive)
        {
            var result = new List<Document>();
            collect(this, recursive, result);
            return result;
        }

        private static void collect(Document document, bool recursive, List<Document> result)
        {
            foreach (var r in document.References.Where(r => !result.Contains(r)))
            {
                result.Add(r);
                if (recursive)
                    collect(r, true, result);
            }
        }

        /// <summary>Saves the modified referenced documents first, then this one.</summary>
        public void Save()
        {
            foreach (var child in GetReferencedDocuments(true).Where(d => d.IsModified).Reverse().ToArray())
                child.write();
            write();
            saved();
        }

        public void SaveAs(string path)
        {
            Path = System.IO.Path.GetFullPath(path);
            write();
            saved();
        }

        /// <summary>Stands in for editing geometry: the next save writes a changed file.</summary>
        internal void Modify()
        {
            Revision++;
            IsModified = true;
        }

        private static void saved()
        {
            if (DocumentSaved != null)
                DocumentSaved(null, new SaveDocumentEventArgs());
        }

        private void write()
        {
            var folder = System.IO.Path.GetDirectoryName(Path);
            Directory.CreateDirectory(folder);
            using (var package = Package.Open(Path, FileMode.Create))
            {
                var part = package.CreatePart(new Uri("/content.xml", UriKind.Relative), "application/xml");
                using (var stream = part.GetStream())
                    new XElement("content", new XAttribute("revision", Revision)).Save(stream);
                foreach (var r in References)
                    package.CreateRelationship(new Uri(relative(folder, r.Path), UriKind.Relative), TargetMode.External, ReferenceRelationshipType);
            }
            IsModified = false;
        }

        private static string relative(string folder, string path)
        {
            var from = new Uri(folder.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar);
            return Uri.UnescapeDataString(from.MakeRelativeUri(new Uri(path)).ToString());
        }

        /// <summary>One Document per file: a loaded one is reused, else the file and its references are read.</summary>
        private static Document load(string path, HashSet<string> visiting)
        {
            path = System.IO.Path.GetFullPath(path);
            var document = GetDocument(path);
            if (document != null)
                return document;
            document = new Document(path);
            visiting.Add(path);
            using (var package = Package.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var content = package.PartExists(new Uri("/content.xml", UriKind.Relative))
                    ? package.GetPart(new Uri("/content.xml", UriKind.Relative)) : null;
                if (content != null)
                    using (var stream = content.GetStream())
                        document.Revision = (int?)XElement.Load(stream).Attribute("revision") ?? 0;
                foreach (var r in package.GetRelationshipsByType(ReferenceRelationshipType))
                {
                    var target = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path),
                        Uri.UnescapeDataString(r.TargetUri.OriginalString).Replace('/', System.IO.Path.DirectorySeparatorChar)));
                    if (File.Exists(target) && !visiting.Contains(target))
                        document.References.Add(load(target, visiting));
                }
            }
            lock (sLoaded)
                sLoaded.Add(document);
            return document;
        }

        /// <summary>Unloads the documents that no window shows and no shown document references.</summary>
        internal static void UnloadUnused()
        {
            var used = new List<Document>();
            foreach (var w in Window.AllWindows)
            {
                used.Add(w.Document);
                used.AddRange(w.Document.GetReferencedDocuments(true));
            }
            Document[] removed;
            lock (sLoaded)
            {
                removed = sLoaded.Where(d => !used.Contains(d)).ToArray();
                sLoaded.RemoveAll(removed.Contains);
            }
            foreach (var d in removed)
            {
                d.IsRemoved = true;
                Window.Later(() =>
                {
                    if (DocumentRemoved != null)
                        DocumentRemoved(null, new SubjectEventArgs<Document>(d));
                });
            }
        }

        private static bool samePath(string a, string b)
        {
            return !string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b) &&
                   string.Equals(System.IO.Path.GetFullPath(a), System.IO.Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);
        }
    }

    public class Window
    {
        private static readonly List<Window> sWindows = new List<Window>();
        private static Window sActive;

        private Window(Document document) { Document = document; }

        public Document Document { get; private set; }

        public static event EventHandler ActiveWindowChanged;

        public static Window ActiveWindow
        {
            get { return sActive; }
            set
            {
                sActive = value;
                if (ActiveWindowChanged != null)
                    ActiveWindowChanged(null, EventArgs.Empty);
            }
        }

        public static IEnumerable<Window> AllWindows
        {
            get { lock (sWindows) return sWindows.ToArray(); }
        }

        public static IEnumerable<Window> GetWindows(Document document)
        {
            return AllWindows.Where(w => w.Document == document).ToArray();
        }

        internal static Window Create(Document document)
        {
            var window = new Window(document);
            lock (sWindows)
                sWindows.Add(window);
            ActiveWindow = window;
            return window;
        }

        public void Delete()
        {
            lock (sWindows)
                sWindows.Remove(this);
            Document.UnloadUnused();
            if (sActive != this)
                return;
            sActive = AllWindows.LastOrDefault();
            Later(() => ActiveWindow = sActive);
        }

        /// <summary>Like the host, it tells of closed windows and documents once the current command is done.</summary>
        internal static void Later(Action action)
        {
            var context = System.Threading.SynchronizationContext.Current;
            if (context != null)
                context.Post(_ => action(), null);
            else
                action();
        }
    }

    public class StartupOptions
    {
        public StartupOptions(int value) { }
    }

    public class Session
    {
        internal static string Folder
        {
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SpaceClaimHostSessions"); }
        }

        private Session(int processId, int port)
        {
            ProcessId = processId;
            Port = port;
        }

        public int ProcessId { get; private set; }
        internal int Port { get; private set; }

        public bool IsAttachable
        {
            get
            {
                try { return !Process.GetProcessById(ProcessId).HasExited && File.Exists(System.IO.Path.Combine(Folder, ProcessId.ToString())); }
                catch (ArgumentException) { return false; }
            }
        }

        public static IEnumerable<Session> GetSessions()
        {
            if (!Directory.Exists(Folder))
                return new Session[0];
            return Directory.GetFiles(Folder).Select(f =>
            {
                int pid, port;
                return int.TryParse(System.IO.Path.GetFileName(f), out pid) && int.TryParse(File.ReadAllText(f).Trim(), out port) ? new Session(pid, port) : null;
            }).Where(s => s != null && s.IsAttachable).ToArray();
        }

        /// <summary>Starts the host program beside this assembly and waits until it takes commands.</summary>
        public static Session Start(StartupOptions options)
        {
            var host = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Session).Assembly.Location), "SpaceClaimHost.exe");
            var process = Process.Start(new ProcessStartInfo(host) { UseShellExecute = false });
            for (int i = 0; i < 600; i++)
            {
                var session = GetSessions().FirstOrDefault(s => s.ProcessId == process.Id);
                if (session != null)
                    return session;
                System.Threading.Thread.Sleep(100);
            }
            throw new TimeoutException("The host program did not start");
        }

        internal void Send(string line)
        {
            using (var client = new TcpClient("127.0.0.1", Port))
            using (var writer = new StreamWriter(client.GetStream()))
                writer.WriteLine(line);
        }
    }

    public static class Api
    {
        internal static Session Attached;

        public static void Initialize() { }

        public static void AttachToSession(Session session)
        {
            Attached = session;
        }
    }
}

namespace SpaceClaim.Api.V9.Extensibility
{
    public abstract class AddIn
    {
        public enum Panel { Left }
    }

    public interface IExtensibility
    {
        bool Connect();
        void Disconnect();
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI();
    }

    public interface ICommandExtensibility
    {
        void Initialize();
    }

    public abstract class CommandCapsule
    {
        private readonly string mName;

        protected CommandCapsule(string name)
        {
            mName = name;
        }

        public void Initialize()
        {
            Command.Create(mName).Capsule = this;
        }

        internal void Execute(Command command, ExecutionContext context)
        {
            OnExecute(command, context, Rectangle.Empty);
        }

        protected abstract void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect);
    }
}

namespace SpaceClaim.Api.V9.Geometry { internal class GeometryNamespace { } }
namespace SpaceClaim.Api.V9.Modeler { internal class ModelerNamespace { } }
