/*
 * Uses the add-in already loaded in the shared host of the "host" collection. The first test
 * checks the texts of its commands, the visible WorkspacePanel and the ribbon button, and that
 * Disconnect writes the settings file. The second test points PATH at a script that stands in for
 * xdg-open. It then checks which help file the Help command hands to that script under a German
 * culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V9;
using Tests.Helpers;
using Xunit;

namespace Tests.AddIn
{
    [Collection("host")]
    public class AddInStartTests
    {
        [Fact]
        public void TheHostLoadsTheAddInWithItsCommandsAndPanelAndExitSavesTheSettings()
        {
            var ui = UiHost.Instance;
            var texts = ui.Ui(() => Command.AllCommands.ToDictionary(c => c.Name, c => c.Text));
            Assert.Equal("Go Online", texts["SpaceClaimAddIn.Connect"]);
            Assert.Equal("Check In", texts["SpaceClaimAddIn.CheckIn"]);
            Assert.Equal("Workspace", texts["SpaceClaimAddIn.Workspace"]);
            Assert.True(texts.ContainsKey("SpaceClaimAddIn.ShowVersionHistory"));
            Assert.True(ui.Ui(() => UiHost.Controls(ui.Host).Any(c => c.GetType().Name == "WorkspacePanel" && c.Visible)));
            var buttons = ui.Ui(() => UiHost.Controls(ui.Host).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Select(i => i.Text).ToArray());
            Assert.Contains("Open From SharePoint", buttons);

            // The settings file is deleted first, so its existence afterwards can only come from
            // Disconnect.
            File.Delete(Fixtures.SettingsPath);
            ui.Ui(() => SpaceClaimAddIn.SpaceClaimAddIn.Addin.Disconnect());
            Assert.True(File.Exists(Fixtures.SettingsPath));
        }

        [Fact]
        public void HelpHandsTheHelpFileBesideTheAddInToTheDesktopOpener()
        {
            var ui = UiHost.Instance;
            var tools = Fixtures.NewFolder();
            var opened = Path.Combine(tools, "opened.txt");
            // The script writes its first argument into opened.txt. chmod makes it executable, and
            // prepending its folder to PATH makes it the xdg-open that is found.
            File.WriteAllText(Path.Combine(tools, "xdg-open"), "#!/bin/sh\necho \"$1\" > '" + opened + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(tools, "xdg-open")).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                Environment.SetEnvironmentVariable("PATH", tools + ":" + path);
                // a German user without Help.de.chm; the culture lasts for this call only
                ui.Do(() =>
                {
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    SpaceClaim.Api.V9.Command.Execute("SpaceClaimAddIn.Help");
                });
                // The opener's output may show up only after Execute returns, so the test polls
                // until the file has content.
                ui.WaitUntil(() => File.Exists(opened) && File.ReadAllText(opened).Length > 0);
                var help = Path.Combine(Path.GetDirectoryName(typeof(SpaceClaimAddIn.SpaceClaimAddIn).Assembly.Location), "Help.en.chm");
                Assert.Equal(help, File.ReadAllText(opened).Trim());
            }
            finally
            {
                // PATH is restored even on failure, because the collection shares one process and
                // one environment.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
