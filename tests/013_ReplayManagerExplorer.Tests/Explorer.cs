using System;
using System.IO;
using DevExpress.XtraTreeList.Nodes;
using ReplayManager.Tests.Shared;
using ReplayManagerExplorer.UI.Controls;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<RunningService> { }

    /// <summary>
    /// The explorer's main window on the calling (STA) thread, its server list kept in a fresh
    /// %AppData% folder.
    /// </summary>
    internal sealed class Explorer : IDisposable
    {
        public readonly ExplorerMainRibbon Main;
        public readonly ServerListControl ServerList;
        public readonly string AppData;

        public Explorer()
        {
            AppData = Path.Combine(Path.GetTempPath(), "rm-explorer-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("AppData", AppData);
            // As at a program start: no server list read yet.
            ReplayManagerCommon.UI.XmlConnectionStore.Reset();

            Main = new ExplorerMainRibbon();
            Main.Show();
            Ui.Pump(300);
            ServerList = Ui.Field<ServerListControl>(Main, "serverTreeList");
        }

        public string ConnectionsFile
        {
            get { return Path.Combine(AppData, "Galnoren", "ReplayManagerConnections.xml"); }
        }

        /// <summary> "... Add Server", then the service's address in the dialog. </summary>
        public TreeListNode AddServer(string address, string alias)
        {
            Ui.Answer("ServerFolderInputTextDialog", System.Windows.Forms.DialogResult.OK, "inputTextEdit", address, "aliasTextEdit", alias);
            return ServerList.AddServerToMenu();
        }

        /// <summary> Clicks the server's node and logs in through the credentials dialog. </summary>
        public void Connect(TreeListNode node, RunningService service)
        {
            Ui.Answer("CredentialsForm", System.Windows.Forms.DialogResult.OK, "userEdit", service.UserName, "passwordEdit", service.Password);
            Ui.Call(Main, "SetCheckedNode", node);
            Assert.Equal(RunningService.Host, RMGlobalDataSource.GetInstance().ServerHostName);
            // The window loads the server's data in the background.
            Assert.True(Ui.PumpUntil(() => !Ui.Field<System.ComponentModel.BackgroundWorker>(Main, "workerThread").IsBusy, 60000));
        }

        /// <summary> Adds the service and connects to it. </summary>
        public void Connect(RunningService service)
        {
            Connect(AddServer(RunningService.Host, "rm-test server"), service);
        }

        public void Dispose()
        {
            if (!string.IsNullOrEmpty(RMGlobalDataSource.GetInstance().ServerHostName))
            {
                Main.DisconnectFromServer();
                Ui.PumpUntil(() => !Ui.Field<System.ComponentModel.BackgroundWorker>(Main, "workerThread").IsBusy, 30000);
            }
            Main.Close();
            Main.Dispose();
            Directory.Delete(AppData, true);
        }
    }
}
