using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI.ActionGroups;
using StorageArrayStandIn;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// Restore-point actions: Run Now on a Volumes set makes a restore point (E: lies on volume 26
    /// of Storage Center 25809, the array stand-in on a loopback address of this project's own);
    /// then Force Keep, notes, Allow Auto-Deletion and delete through the Restore Points group.
    /// </summary>
    [Collection("explorer")]
    public class RestorePointTests
    {
        const uint Serial = 25809;
        static readonly string ArrayHost = Environment.GetEnvironmentVariable("RM013_ARRAY_ADDRESS") ?? "127.0.0.13";
        readonly Explorer explorer;

        public RestorePointTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        private static void Command(ArrayState array, string session, string name, string type, string method, string objectXml)
        {
            string reply = array.Handle("<xml><sessionKey>" + session + "</sessionKey><cmd><cmdname>" + name + "</cmdname><cmdtype>TYPE_" + type + "</cmdtype>"
                + (method == null ? "" : "<cmdmethod>" + method + "</cmdmethod>") + "<object>" + objectXml + "</object></cmd></xml>");
            Assert.Contains("<errcode>0</errcode>", reply);
        }

        [Fact]
        public void RunNowMakesARestorePoint_KeepNotesDelete()
        {
            // The machine's disks as installed (E: on the array's volume 26), no shadow copies yet.
            string outDir = explorer.Service.OutDir;
            File.Copy(Path.Combine(explorer.Service.RepoDir, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(outDir, "WindowsStorageStandIn.xml"), true);
            var array = new ArrayState("Admin", "mmm", Serial);
            string session = Regex.Match(array.Handle("<xml><cmd><cmdname>NAME_OPEN</cmdname><cmdtype>TYPE_SESSION</cmdtype><object><username>Admin</username><userpassword>mmm</userpassword></object></cmd></xml>"), "<key>(.*?)</key>").Groups[1].Value;
            Command(array, session, "NAME_CREATE", "VOLUME", null, "<Index>26</Index><Name>Exchange DB</Name><ExpandBlockCount>2097152</ExpandBlockCount>");
            Command(array, session, "NAME_METHOD", "VOLUME", "SetSCSIVPD", "<Index>26</Index><SCSIVPDDeviceID>26</SCSIVPDDeviceID><SCSIVPDSystemID>" + Serial + "</SCSIVPDSystemID>");
            using (var server = new ArrayServer(array, Certificate.MakeSelfSigned(ArrayHost), ArrayHost, 443))
            {
                server.Start();
                Ui.RunSta(() =>
                {
                    explorer.Connect();
                    string host = Rm.Data.ServerHostName;
                    RMStorageCenter.Get(host, Serial)?.Delete(host); // left by another run
                    Assert.NotNull(RMStorageCenter.Create(host, ArrayHost, "Admin", "mmm", "SC25809"));
                    try
                    {
                        RMBackupSet set = Rm.CreateSet("rm-013 restore point", true);
                        RMRestorePoint point = Assert.Single(Rm.RestorePoints(set));
                        var selection = new Selection { SelectedBackupSet = set, SelectedRestorePointList = new List<RMRestorePoint> { point } };
                        var group = new RestorePointActionGroup(null, selection, new DefaultSupportedActions());
                        group.OnSelectionChanged(null, EventArgs.Empty);
                        Ui.CloseIfStuck(120000);

                        Ui.Call(group, "btnToggleKeepFlag_LinkClicked", null, null);
                        selection.SelectedRestorePointList = Rm.RestorePoints(set);
                        Assert.True(selection.SelectedRestorePointList[0].Keep);

                        Ui.Answer("RestorePointNotesDialog", DialogResult.OK, "noteMemoEdit", "before the upgrade");
                        Ui.Call(group, "btnNotes_LinkClicked", null, null);
                        selection.SelectedRestorePointList = Rm.RestorePoints(set);
                        Assert.Equal("before the upgrade", selection.SelectedRestorePointList[0].Notes);

                        Ui.Call(group, "btnToggleKeepFlag_LinkClicked", null, null);
                        selection.SelectedRestorePointList = Rm.RestorePoints(set);
                        Assert.False(selection.SelectedRestorePointList[0].Keep);

                        Ui.AnswerMessageBox(DialogResult.OK);
                        Ui.Call(group, "btnDeleteRestorePoint_LinkClicked", null, null);
                        Assert.True(Ui.PumpUntil(() => Rm.RestorePoints(set).Count == 0, 60000));
                        set.Delete(host);
                    }
                    finally
                    {
                        RMStorageCenter.Get(host, Serial)?.Delete(host);
                    }
                });
            }
        }
    }
}
