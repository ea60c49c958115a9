using System;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Utils;

namespace Tests.Helpers
{
    /// <summary>Document files, the settings file and a running server stand-in for the tests.</summary>
    public static class Fixtures
    {
        public static string Bin { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        public static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "sptest-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A document file referencing the given relative paths.</summary>
        public static void WriteDocument(string path, params string[] references)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var package = Package.Open(path, FileMode.Create))
                foreach (var r in references)
                    package.CreateRelationship(new Uri(r, UriKind.Relative), TargetMode.External, "urn:document-reference");
        }

        /// <summary>A library Docs with asm.scdoc referencing bolt.scdoc and sub/nut.scdoc.</summary>
        public static string AssemblyStore()
        {
            var store = NewFolder();
            WriteDocument(Path.Combine(store, "Docs", "asm.scdoc"), "bolt.scdoc", "sub/nut.scdoc");
            WriteDocument(Path.Combine(store, "Docs", "bolt.scdoc"));
            WriteDocument(Path.Combine(store, "Docs", "sub", "nut.scdoc"));
            foreach (var f in Directory.GetFiles(store, "*", SearchOption.AllDirectories))
                File.SetLastWriteTimeUtc(f, new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));
            return store;
        }

        public static string SettingsPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SpaceClaimAddIn", "Settings.xml"); }
        }

        public static void WriteSettings(string location, string draftFolder, string user, string password)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            File.WriteAllText(SettingsPath,
                "<AddinSettings xmlns=\"http://schemas.datacontract.org/2004/07/SpaceClaimAddIn\" xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                "<mActiveXLastSessionPID>0</mActiveXLastSessionPID><mLastDisplayedServer>" + location + "</mLastDisplayedServer><mServersSettings><ServerSettings>" +
                "<mAlwaysSelectAllRefernces>false</mAlwaysSelectAllRefernces><mConnectOnStartUp>false</mConnectOnStartUp>" +
                "<mDraftFolder>" + draftFolder + "</mDraftFolder><mLocation>" + location + "</mLocation>" +
                "<mPassword>" + Encryption.Encrypt(password) + "</mPassword><mUserName>" + Encryption.Encrypt(user) + "</mUserName>" +
                "</ServerSettings></mServersSettings></AddinSettings>");
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>The server stand-in on a free loopback port with users alice and bob (password "secret").</summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process mProcess;
        public readonly string Store = Fixtures.AssemblyStore();
        public readonly string Url = "http://127.0.0.1:" + Fixtures.FreePort();

        public ServerFixture()
        {
            mProcess = Process.Start(new ProcessStartInfo("mono", string.Join(" ", "\"" + Path.Combine(Fixtures.Bin, "SharePointServer.exe") + "\"",
                "\"" + Store + "\"", Url + "/", "\"alice:secret:Alice Smith\"", "\"bob:secret:Bob Jones\"")) { UseShellExecute = false, RedirectStandardOutput = true });
            mProcess.StandardOutput.ReadLine();
        }

        public int ProcessId { get { return mProcess.Id; } }

        public void Dispose()
        {
            mProcess.Kill();
        }
    }

    /// <summary>
    /// Plays the running host program: a session file naming a loopback port that takes "OPEN path"
    /// lines, for a live process other than this one.
    /// </summary>
    public sealed class FakeHostSession : IDisposable
    {
        private readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string mFile;

        public FakeHostSession(int processId)
        {
            mListener.Start();
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SpaceClaimHostSessions");
            Directory.CreateDirectory(folder);
            mFile = Path.Combine(folder, processId.ToString());
            File.WriteAllText(mFile, ((IPEndPoint)mListener.LocalEndpoint).Port.ToString());
        }

        /// <summary>The next line sent to the host, or null after the timeout.</summary>
        public string NextRequest(int seconds)
        {
            var accept = mListener.AcceptTcpClientAsync();
            if (!accept.Wait(seconds * 1000))
                return null;
            using (var client = accept.Result)
            using (var reader = new StreamReader(client.GetStream()))
                return reader.ReadLine();
        }

        public void Dispose()
        {
            File.Delete(mFile);
            mListener.Stop();
        }
    }
}
