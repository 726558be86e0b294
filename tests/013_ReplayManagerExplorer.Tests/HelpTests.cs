using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// Help finds Help\index.html beside the program and hands it to the desktop's browser. (Mono
    /// 6.8 here hands no file URI on to a browser, so the explorer then says "Help File Error";
    /// on Windows the page opens.)
    /// </summary>
    [Collection("explorer")]
    public class HelpTests
    {
        readonly Explorer explorer;

        public HelpTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void Help_FindsItsPageBesideTheProgram()
        {
            Assert.Contains("<html", File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(ExplorerMainRibbon).Assembly.Location), "Help", "index.html")));
            Ui.RunSta(() =>
            {
                string shown = null;
                using (Ui.Answer(f => f.GetType().Name == "MessageBoxForm", f => { shown = f.Text; f.DialogResult = DialogResult.OK; }))
                {
                    Ui.Call(explorer.Main, "helpButtonItem_ItemClick", null, null);
                    Ui.Pump(300);
                }
                Assert.NotEqual("Help File Missing", shown);
            });
        }
    }
}
