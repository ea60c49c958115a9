/*
 * Calls the RegParser program's private static Main in-process with given arguments and checks
 * only the text it writes to the console. One test points the parser store at a fresh temporary
 * path through an environment variable, then registers, checks status, unregisters and checks
 * status again; the other passes an unknown command.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests.RegParser
{
    public class RegParserTests
    {
        static string run(params string[] args)
        {
            var main = Assembly.Load("RegParser").GetType("SharePoint.RegParser").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var previous = Console.Out;
            var output = new StringWriter();
            // Console.Out is swapped to capture Main's output and restored in finally, so a
            // throwing Main cannot leave later tests writing into this buffer.
            Console.SetOut(output);
            try { main.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(previous); }
            return output.ToString();
        }

        [Fact]
        public void RegisterStatusUnregister()
        {
            var store = Path.GetTempFileName();
            // GetTempFileName creates the file, so deleting it leaves a unique path with no file
            // behind it for the first run.
            File.Delete(store);
            Environment.SetEnvironmentVariable("SHAREPOINT_PARSERS_FILE", store);
            try
            {
                // The commands are passed in mixed letter case, so the test expects matching to
                // ignore case.
                Assert.Contains("Regestering parser : SharePoint.spDocumentParser.spDocumentParser", run("register"));
                Assert.Contains("Parser found : SharePoint.spDocumentParser.spDocumentParser", run("Status"));
                Assert.Contains("Removing existing parser", run("unregister"));
                Assert.DoesNotContain("Parser found", run("status"));
            }
            finally
            {
                // Clearing the variable keeps later tests from using this store.
                Environment.SetEnvironmentVariable("SHAREPOINT_PARSERS_FILE", null);
                File.Delete(store);
            }
        }

        [Fact]
        public void AWrongArgumentListsTheAllowedValues()
        {
            Assert.Contains("Invalid arguments. Allowed values :Register, Unregister, Status.", run("remove"));
        }
    }
}
