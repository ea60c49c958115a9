using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SpaceClaim.Api.V9;
using SpaceClaimHost;
using Xunit;

namespace Tests.AddIn
{
    public class AddInStartTests
    {
        static Control find(Control parent, string typeName)
        {
            return parent.Controls.Cast<Control>().Select(c => c.GetType().Name == typeName ? c : find(c, typeName)).FirstOrDefault(c => c != null);
        }

        [Fact]
        public void TheHostLoadsTheAddInWithItsCommandsAndPanelAndExitSavesTheSettings()
        {
            var settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SpaceClaimAddIn", "Settings.xml");
            File.Delete(settings);
            var host = new HostForm();
            host.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SpaceClaimAddIn.dll"));
            host.Show();
            System.Windows.Forms.Application.DoEvents();

            var texts = Command.AllCommands.ToDictionary(c => c.Name, c => c.Text);
            Assert.Equal("Go Online", texts["SpaceClaimAddIn.Connect"]);
            Assert.Equal("Check In", texts["SpaceClaimAddIn.CheckIn"]);
            Assert.Equal("Workspace", texts["SpaceClaimAddIn.Workspace"]);
            Assert.True(texts.ContainsKey("SpaceClaimAddIn.ShowVersionHistory"));
            Assert.NotNull(find(host, "WorkspacePanel"));
            Assert.Contains(host.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()), i => i.Text == "Open From SharePoint");

            host.Close();
            Assert.True(File.Exists(settings));
        }
    }
}
