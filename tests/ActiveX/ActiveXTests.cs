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

        static Type program { get { return Assembly.LoadFrom(Path.Combine(Fixtures.Bin, "ActiveX.exe")).GetType("ActiveX.Program"); } }

        static object parse(params string[] args)
        {
            return program.GetMethod("parseParameters", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        static object get(object parameters, string name)
        {
            return parameters.GetType().GetProperty(name).GetValue(parameters);
        }

        [Fact]
        public void TheFiveArgumentsAreParsed()
        {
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

                var local = Path.Combine(draft, "Docs", "asm.scdoc");
                Assert.Equal("OPEN " + local, host.NextRequest(60));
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
                Assert.True(new scOpenDocument().EditDocument(mServer.Url + "/Docs/bolt.scdoc", "SharePoint.OpenDocuments"));
                var started = (Process)typeof(scOpenDocument).GetField("mScStarter", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Equal("\"" + mServer.Url + "/Docs/bolt.scdoc\" 0 0 false \"NoDirSelected\"", started.StartInfo.Arguments);
                Assert.Equal("OPEN " + Path.Combine(draft, "Docs", "bolt.scdoc"), host.NextRequest(60));
                started.WaitForExit(30000);
            }
        }
    }
}
