/*
 * Builds a tree of folders and servers in the static XmlConnectionStore, renames one folder and
 * removes another, then saves the store to a file, loads it back and checks the reloaded tree.
 * Reset must come first because Root is state shared by every user of the store. The finally
 * deletes the whole temporary folder, file included.
 */
using System;
using System.IO;
using System.Linq;
using ReplayManagerCommon.UI;
using Xunit;

namespace ReplayManagerCommon.Tests
{
    public class ConnectionStoreTests
    {
        [Fact]
        public void SavedServerListRoundTripsFoldersServersRenameAndRemove()
        {
            string file = Path.Combine(Path.GetTempPath(), "rm012-" + Guid.NewGuid().ToString("N"), "ReplayManagerConnections.xml");
            try
            {
                XmlConnectionStore.Reset();
                XmlConnectionFolder root = XmlConnectionStore.Root;
                var site = new XmlConnectionFolder(root, "Site A");
                root.SubFolders.Add(site);
                var old = new XmlConnectionFolder(root, "Old");
                root.SubFolders.Add(old);
                site.Servers.Add(new XmlConnectionServer(site, "exch01", "10.1.1.5", 1, "6.3", "Windows"));
                // The "&" in the name checks escaping through the saved XML, and the "VMware" type
                // must come back as VMwareServer.
                root.Servers.Add(new XmlConnectionServer(root, "esx & co", "10.1.1.9", 0, "", "VMware"));

                site.Name = "Site B";
                root.SubFolders.Remove(old);
                XmlConnectionStore.Save(file);

                XmlConnectionStore.Load(file);
                XmlConnectionFolder loaded = XmlConnectionStore.Root;
                XmlConnectionFolder folder = loaded.SubFolders.Single();
                Assert.Equal("Site B", folder.Name);
                XmlConnectionServer server = folder.Servers.Single();
                Assert.Equal("10.1.1.5", server.Address);
                Assert.Equal(1, server.RememberPassword);
                // The "Windows" type read from the file must map to WinServer, and Parent must
                // point back to the reloaded folder.
                Assert.Equal(ConnectionItemType.WinServer, server.ItemType);
                Assert.Same(folder, server.Parent);
                XmlConnectionServer vmware = loaded.Servers.Single();
                Assert.Equal("esx & co", vmware.Name);
                Assert.Equal(ConnectionItemType.VMwareServer, vmware.ItemType);
                // FindServer matches on name and address and returns the very instance held in the
                // loaded tree.
                Assert.Same(server, XmlConnectionStore.FindServer(loaded, "exch01", "10.1.1.5"));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }
    }
}
