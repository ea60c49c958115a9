/*
 * Tests the ActiveX.exe program and the scOpenDocument browser entry against the shared server
 * from ServerFixture. ActiveX.exe is loaded by reflection, and its non-public parseParameters and
 * Main are invoked directly. The tests check the parsing of the five arguments and the "Invalid
 * args" output. They also check that a document and its references are downloaded into the draft
 * folder named in the settings, carrying the server's modification time. Finally, they check that
 * the host session receives an "OPEN path" line. For the browser entry, the started process is
 * read from the static mScStarter field, so its command line can be checked and waited on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using SpaceClaimAddIn.OpenDocument;
using Tests.Helpers;
using Xunit;

namespace Tests.ActiveX
{
    public class ActiveXTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture mServer;

        public ActiveXTests(ServerFixture server)
        {
            mServer = server;
        }

        /// <summary>
        /// Each access calls Assembly.LoadFrom on ActiveX.exe in Fixtures.Bin and looks up
        /// ActiveX.Program. A missing file or type fails here, before any assertion runs.
        /// </summary>
        static Type program { get { return Assembly.LoadFrom(Path.Combine(Fixtures.Bin, "ActiveX.exe")).GetType("ActiveX.Program"); } }

        static object parse(params string[] args)
        {
            // The string array is wrapped in an object array so that reflection passes it as the
            // single string[] parameter instead of spreading it over several parameters. The
            // result is the parsed object, or null when parsing rejects the input.
            return program.GetMethod("parseParameters", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        static object get(object parameters, string name)
        {
            // The parameter type is only known at run time, so a public property is read by name.
            return parameters.GetType().GetProperty(name).GetValue(parameters);
        }

        [Fact]
        public void TheFiveArgumentsAreParsed()
        {
            // The quoted fifth argument "\"/tmp/target\"" comes back as /tmp/target plus the
            // directory separator, so the quotes are removed and a separator is appended.
            // NoDirSelected gives a null SelectedDir. A handle that is not a number ("window") or
            // a flag that is not a boolean ("maybe") makes the whole parse return null.
            var p = parse("http://srv/Docs/a.scdoc", "42", "0", "true", "\"/tmp/target\"");
            Assert.Equal(new IntPtr(42), get(p, "IeWindowHandle"));
            Assert.Equal(true, get(p, "IsElevated"));
            Assert.Equal("/tmp/target" + Path.DirectorySeparatorChar, get(p, "SelectedDir"));
            Assert.Null(get(parse("http://srv/Docs/a.scdoc", "42", "0", "false", "NoDirSelected"), "SelectedDir"));
            Assert.Null(parse("http://srv/Docs/a.scdoc", "window", "0", "false", "NoDirSelected"));
            Assert.Null(parse("http://srv/Docs/a.scdoc", "42", "0", "maybe", "NoDirSelected"));
        }

        [Fact]
        public void AWrongNumberOfArgumentsPrintsInvalidArgs()
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            // Main gets two arguments instead of five. The console is redirected into a
            // StringWriter and restored in finally, so later tests write to the real console even
            // when the call throws.
            try { program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "a", "b" } }); }
            finally { Console.SetOut(previous); }
            Assert.Equal("Invalid args", output.ToString().Trim());
        }

        [Fact]
        public void ActiveXDownloadsTheDocumentAndItsReferencesAndOpensItInTheHost()
        {
            var draft = Fixtures.NewFolder();
            Fixtures.WriteSettings(mServer.Url, draft, "alice", "secret");
            using (var host = new FakeHostSession(mServer.ProcessId))
            {
                var main = program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                main.Invoke(null, new object[] { new[] { mServer.Url + "/Docs/asm.scdoc", "0", "0", "false", "NoDirSelected" } });

                // The local path mirrors the URL path under the draft folder: /Docs/asm.scdoc
                // becomes draft/Docs/asm.scdoc.
                var local = Path.Combine(draft, "Docs", "asm.scdoc");
                Assert.Equal("OPEN " + local, host.NextRequest(60));
                // The same fixed UTC time is expected on the document and on both references,
                // including sub/nut.scdoc in a subfolder. This proves that every downloaded file
                // gets the server's time, not the time of the download.
                var serverTime = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
                Assert.Equal(serverTime, File.GetLastWriteTimeUtc(local));
                Assert.Equal(serverTime, File.GetLastWriteTimeUtc(Path.Combine(draft, "Docs", "bolt.scdoc")));
                Assert.Equal(serverTime, File.GetLastWriteTimeUtc(Path.Combine(draft, "Docs", "sub", "nut.scdoc")));
            }
        }

        [Fact]
        public void TheBrowserEntryStartsActiveXWithTheFiveArguments()
        {
            var draft = Fixtures.NewFolder();
            Fixtures.WriteSettings(mServer.Url, draft, "alice", "secret");
            using (var host = new FakeHostSession(mServer.ProcessId))
            {
                // Any page may call the control: a document of a server not named in Settings is refused.
                Assert.False(new scOpenDocument().EditDocument("http://127.0.0.1:1/Docs/bolt.scdoc", "SharePoint.OpenDocuments"));
                Assert.True(new scOpenDocument().EditDocument(mServer.Url + "/Docs/bolt.scdoc", "SharePoint.OpenDocuments"));
                // The arguments expected are the quoted URL, then 0, 0 and false, then the quoted
                // NoDirSelected.
                var started = (Process)typeof(scOpenDocument).GetField("mScStarter", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Equal("\"" + mServer.Url + "/Docs/bolt.scdoc\" 0 0 false \"NoDirSelected\"", started.StartInfo.Arguments);
                Assert.Equal("OPEN " + Path.Combine(draft, "Docs", "bolt.scdoc"), host.NextRequest(60));
                // Waiting for exit keeps the started process from outliving the host session that
                // it talks to.
                started.WaitForExit(30000);
            }
        }

        /// <summary>The line that ActiveX.exe, started by the browser entry for the URL, sends to the host.</summary>
        string openThroughTheBrowserEntry(string url)
        {
            using (var host = new FakeHostSession(mServer.ProcessId))
            {
                Assert.True(new scOpenDocument().EditDocument(url, "SharePoint.OpenDocuments"));
                var started = (Process)typeof(scOpenDocument).GetField("mScStarter", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                try
                {
                    return host.NextRequest(60);
                }
                finally
                {
                    // This runs after the OPEN line is read or the read fails. A process still
                    // running after 30 seconds is killed, so it cannot linger into later tests.
                    if (!started.WaitForExit(30000))
                        started.Kill();
                }
            }
        }

        [Fact]
        public void DocumentsThatReferenceEachOtherAreFetchedOnceAndOpened()
        {
            var draft = Fixtures.NewFolder();
            Fixtures.WriteSettings(mServer.Url, draft, "alice", "secret");
            // a.scdoc and b.scdoc name each other, so walking the references must stop at a file
            // already fetched. If it did not, the OPEN line would never arrive within the timeout.
            Fixtures.WriteDocument(Path.Combine(mServer.Store, "Docs", "ring", "a.scdoc"), "b.scdoc");
            Fixtures.WriteDocument(Path.Combine(mServer.Store, "Docs", "ring", "b.scdoc"), "a.scdoc");
            Assert.Equal("OPEN " + Path.Combine(draft, "Docs", "ring", "a.scdoc"), openThroughTheBrowserEntry(mServer.Url + "/Docs/ring/a.scdoc"));
            Assert.True(File.Exists(Path.Combine(draft, "Docs", "ring", "b.scdoc")));
        }

        [Fact]
        public void ALocalCopyThatTheServerNoLongerHoldsIsOpened()
        {
            var draft = Fixtures.NewFolder();
            Fixtures.WriteSettings(mServer.Url, draft, "alice", "secret");
            // gone.scdoc exists only in the draft folder and not in the server store. The test
            // expects the local copy to be opened anyway.
            var local = Path.Combine(draft, "Docs", "gone.scdoc");
            Fixtures.WriteDocument(local, "bolt.scdoc");
            Assert.Equal("OPEN " + local, openThroughTheBrowserEntry(mServer.Url + "/Docs/gone.scdoc"));
        }
    }
}
