/*
 * Drives the explorer's server list on an STA thread through the shared Explorer fixture of the
 * "explorer" collection. Each Ui.Answer or Ui.AnswerMessageBox is set up just before the call that
 * opens the dialog or prompt it answers, and those calls reach private handlers by name. Each step
 * is checked in the tree and in the connections file or XmlConnectionStore, so both the display
 * and the stored list are covered.
 */
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using ReplayManager.Tests.Shared;
using ReplayManagerCommon.UI;
using ReplayManagerExplorer.UI.Controls;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// The server connection tree: add a server and a folder, rename, connect with credentials,
    /// remove; the list is kept in %AppData%.
    /// </summary>
    [Collection("explorer")]
    public class ConnectionTests
    {
        readonly Explorer explorer;

        public ConnectionTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void AddServerAndFolder_Rename_ConnectWithCredentials_Remove()
        {
            Ui.RunSta(() =>
            {
                {
                    // Another test's connection to the service goes first (one entry per address).
                    TreeListNode left = explorer.ServiceNode();
                    // Only one entry is allowed per address, so a service node left by another
                    // test is removed before this one is added.
                    if (left != null)
                    {
                        // Yes answers the confirmation that RemoveServer asks first.
                        Ui.AnswerMessageBox(DialogResult.Yes);
                        explorer.ServerList.RemoveServer(left);
                    }

                    TreeListNode server = explorer.AddServer(RunningService.Host, "rm-test server");
                    Assert.NotNull(server);
                    // The new server's name is in the connections file at once, before any later
                    // step saves.
                    Assert.Contains("rm-test server", File.ReadAllText(explorer.ConnectionsFile));

                    TreeListNode top = explorer.ServerList.ServerTreeList.Nodes[0];
                    Ui.Answer("ServerFolderInputTextDialog", DialogResult.OK, "inputTextEdit", "rm-test folder");
                    // The top node is passed as the clicked node, so the folder is made at the
                    // root; its name comes from the dialog's inputTextEdit field.
                    Ui.Call(explorer.ServerList, "popupMenuCreateFolder_ItemClick", null, new ItemClickNodeEventArgs(null, null, top));
                    Assert.True(XmlConnectionStore.Root.SubFolderExists("rm-test folder"));

                    Ui.Answer("ServerFolderInputTextDialog", DialogResult.OK, "aliasTextEdit", "rm-test renamed");
                    // The server node is passed this time, so the rename goes to the server, and
                    // the name comes from aliasTextEdit.
                    Ui.Call(explorer.ServerList, "popupMenuRenameFolder_ItemClick", null, new ItemClickNodeEventArgs(null, null, server));
                    Assert.Equal("rm-test renamed", ((XmlConnectionServer)server.Tag).Name);
                    Assert.Contains("rm-test renamed", File.ReadAllText(explorer.ConnectionsFile));

                    explorer.Connect(server, false);
                    RMGlobalDataSource data = RMGlobalDataSource.GetInstance();
                    // Version info arriving, within 30 seconds, is the sign that the connection
                    // has finished.
                    Assert.True(Ui.PumpUntil(() => data.RmsVersionInfo != null, 30000));
                    // The credentials the dialog hands on are kept for reconnecting.
                    Assert.True(data.SetAuthentication(RunningService.Host, explorer.Service.UserName, RMGlobalDataSource.ConvertToSecureString(explorer.Service.Password)));
                    data.DisconnectServer();
                    // After the disconnect, ReAuthenticate has to manage with the credentials kept
                    // by SetAuthentication alone.
                    Assert.True(data.ReAuthenticate(RunningService.Host));

                    // Removing the connected server asks first, then disconnects.
                    Ui.AnswerMessageBox(DialogResult.Yes);
                    explorer.ServerList.RemoveServer(server);
                    // An empty host name shows that removing the connected server also
                    // disconnected it.
                    Assert.Equal("", RMGlobalDataSource.GetInstance().ServerHostName);
                    Assert.Null(XmlConnectionStore.FindServer("rm-test renamed", RunningService.Host));
                    Assert.DoesNotContain("rm-test renamed", File.ReadAllText(explorer.ConnectionsFile));
                }
            });
        }

        [Fact]
        public void RemoveServer_TakesItsNodeOutOfTheTree()
        {
            Ui.RunSta(() =>
            {
                // Servers are added under the top "Add Server" node.
                TreeListNode top = explorer.ServerList.ServerTreeList.Nodes[0];
                // Added through the same helper as above, here with no connection made.
                TreeListNode server = explorer.AddServer("localhost", "rm-test removed");
                Assert.Contains(server, top.Nodes);

                Ui.AnswerMessageBox(DialogResult.Yes);
                explorer.ServerList.RemoveServer(server);
                Assert.Null(XmlConnectionStore.FindServer("rm-test removed", "localhost"));
                // The node is gone from the tree as well as from the store.
                Assert.DoesNotContain(server, top.Nodes);
            });
        }
    }
}
