using System;
using System.Threading;
using System.Windows.Forms;
using ReplayManagerExplorer;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// The explorer's start: the main window is built (designer, plug-in scan, navigation) and
    /// shown, with no server connected. Needs a display (xvfb-run -a dotnet test ...).
    /// </summary>
    public class MainWindowTests
    {
        private static void RunSta(Action action)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception e) { failure = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new Exception("UI thread failed", failure);
            }
        }

        [Fact]
        public void MainWindowOpensAndCloses()
        {
            RunSta(() =>
            {
                using (var main = new ExplorerMainRibbon())
                {
                    main.Show();
                    for (int i = 0; i < 20; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                    Assert.True(main.Visible);
                    Assert.False(string.IsNullOrEmpty(main.Text));
                    main.Close();
                }
            });
        }
    }
}
