using System;
using System.IO;
using DevExpress.XtraTreeList.Nodes;
using ReplayManager.Tests.Shared;
using ReplayManagerCommon.UI;
using ReplayManagerExplorer.UI.Controls;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    [CollectionDefinition("explorer")]
    public class ExplorerCollection : ICollectionFixture<Explorer>, ICollectionFixture<ActionsArray> { }

    /// <summary>
    /// The explorer's one main window for the test run, as the program opens one per process: it
    /// lives on the shared STA thread (Ui.RunSta), its server list kept in a fresh %AppData% folder.
    /// The tests take turns on it; the service starts first (the program's start below asks it).
    /// </summary>
    public sealed class Explorer : IDisposable
    {
        public ExplorerMainRibbon Main;
        public ServerListControl ServerList;
        public readonly string AppData = Path.Combine(Path.GetTempPath(), "rm-explorer-tests-" + Guid.NewGuid().ToString("N"));
        private RunningService service;

        public Explorer()
        {
            Directory.CreateDirectory(AppData);
            service = new RunningService();
            Environment.SetEnvironmentVariable("AppData", AppData);
            Ui.RunSta(() =>
            {
                // As at the program's start, ReplayManagerExplorer.exe is the entry assembly (the
                // window's plug-in scan reads it): its start, in the schedule clean-up mode for an
                // extension no set uses, makes it so and returns. It asks this run's service.
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(ExplorerMainRibbon).Assembly.Location, new[] { "-c", "rm-013 none" });
                // As at a program start: no server list read yet.
                XmlConnectionStore.Reset();
                Main = new ExplorerMainRibbon();
                Main.Show();
                Ui.Pump(300);
                ServerList = Ui.Field<ServerListControl>(Main, "serverTreeList");
            });
        }

        public RunningService Service
        {
            get { return service ?? (service = new RunningService()); }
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

        /// <summary>
        /// Clicks the server's node with the user's password remembered from an earlier log-in
        /// (as the credentials dialog keeps it). Logging in by this machine's account (WinAuth)
        /// is left to ConnectionTests.
        /// </summary>
        public void Connect(TreeListNode node, bool remembered = true)
        {
            if (remembered)
            {
                ReplayManagerAPI.ReplayManagerService.Authenticate(RunningService.Host, Service.UserName, Service.Password, ReplayManagerAPI.ReplayManagerServiceHostType.Unknown, true);
                Assert.True(RMGlobalDataSource.GetInstance().SetAuthentication(RunningService.Host, Service.UserName, RMGlobalDataSource.ConvertToSecureString(Service.Password)));
            }
            else
            {
                // Asked only when this machine's account is not accepted.
                Ui.Answer("CredentialsForm", System.Windows.Forms.DialogResult.OK, "userEdit", Service.UserName, "passwordEdit", Service.Password);
            }
            Ui.Call(Main, "SetCheckedNode", node);
            Assert.Equal(RunningService.Host, RMGlobalDataSource.GetInstance().ServerHostName);
            // The window loads the server's data in the background.
            Assert.True(Ui.PumpUntil(() => !Ui.Field<System.ComponentModel.BackgroundWorker>(Main, "workerThread").IsBusy, 60000));
        }

        /// <summary> Connects to the service, adding it to the server list if it is not there. </summary>
        public void Connect()
        {
            if (RMGlobalDataSource.GetInstance().ServerHostName == RunningService.Host) return;
            Connect(ServiceNode() ?? AddServer(RunningService.Host, "rm-test server"));
        }

        /// <summary> The service's node in the server list, if it is there. </summary>
        public TreeListNode ServiceNode()
        {
            return Find(ServerList.ServerTreeList.Nodes, XmlConnectionStore.FindServer("", RunningService.Host));
        }

        private static TreeListNode Find(TreeListNodes nodes, object tag)
        {
            foreach (TreeListNode node in nodes)
            {
                TreeListNode found = tag == null ? null : node.Tag == tag ? node : Find(node.Nodes, tag);
                if (found != null) return found;
            }
            return null;
        }

        public void Dispose()
        {
            Ui.RunSta(() =>
            {
                if (!string.IsNullOrEmpty(RMGlobalDataSource.GetInstance().ServerHostName))
                {
                    Main.DisconnectFromServer();
                    Ui.PumpUntil(() => !Ui.Field<System.ComponentModel.BackgroundWorker>(Main, "workerThread").IsBusy, 30000);
                }
                Main.Close();
                Main.Dispose();
            });
            service?.Dispose();
            Directory.Delete(AppData, true);
        }
    }
}
