/*
 * Starts the main window on the shared UI thread and checks that it is visible, is an MDI
 * container and has each of eleven top-level menu texts.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToolConnect.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_main_window_starts_with_its_menus()
        {
            Ui.Run(() => {
                Form_main main = Ui.Start();
                Assert.True(main.Visible);
                Assert.True(main.IsMdiContainer);
                MenuStrip menu = Ui.Get<MenuStrip>(main, "menuStrip1");
                string[] items = menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                // Contains only requires each name to be present, so menu order and extra items do
                // not fail the test.
                foreach (string name in new[] { "Open Files", "View", "Cross/Partial Correlation", "Transfer Entropy", "Joint Entropy",
                    "Compute/Thresh CM", "Plot Correlogram", "Graph Theory Analysis", "Dynamics Analysis", "Info", "Help" })
                    Assert.Contains(name, items);
            });
        }
    }
}
