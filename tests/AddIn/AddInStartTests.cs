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

            File.Delete(Fixtures.SettingsPath);
            ui.Ui(() => SpaceClaimAddIn.SpaceClaimAddIn.Addin.Disconnect());
            Assert.True(File.Exists(Fixtures.SettingsPath));
        }
    }
}
