using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// The explorer's start: the main window is built (designer, plug-in scan, navigation) and
    /// shown, with no server connected. Needs a display (xvfb-run -a dotnet test ...).
    /// </summary>
    [Collection("explorer")]
    public class MainWindowTests
    {
        readonly Explorer explorer;

        public MainWindowTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void MainWindowOpens()
        {
            Ui.RunSta(() =>
            {
                Assert.True(explorer.Main.Visible);
                Assert.False(string.IsNullOrEmpty(explorer.Main.Text));
            });
        }
    }
}
