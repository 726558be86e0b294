/*
 * Exercises the Configure Server page of the shared explorer window. After connecting, the test
 * checks that the licence tab's label starts with the trial text. It then types an SMTP server and
 * a recipient into the notifications tab, saves the page, and reads the email settings back from
 * the service to confirm both values arrived.
 */
using System.Windows.Forms;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.UI;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary>
    /// Configure Server: the tabs read the service's settings (the licence tab shows the trial),
    /// and an edited tab is saved back to the service.
    /// </summary>
    [Collection("explorer")]
    public class ConfigureServerTests
    {
        readonly Explorer explorer;

        public ConfigureServerTests(Explorer explorer)
        {
            this.explorer = explorer;
        }

        [Fact]
        public void Tabs_ReadTheService_AndSaveAnEditedTab()
        {
            Ui.RunSta(() =>
            {
                
                {
                    // Connect returns at once when the data source already names this run's
                    // service, so the test does not depend on which test ran before it.
                    explorer.Connect();
                    var config = Ui.Field<ServerConfigurationControl>(explorer.Main, "serverConfigManagerControl");
                    config.RefreshControl();

                    Control license = Ui.Field<Control>(config, "licenseConfigControl1");
                    Assert.StartsWith("Trial license:", Ui.Field<Label>(license, "licensedLabel").Text);

                    Control notifications = Ui.Field<Control>(config, "notificationConfigControl1");
                    Ui.Field<Control>(notifications, "smtpServerEdit").Text = "127.0.0.1";
                    Ui.Field<Control>(notifications, "toAddressEdit").Text = "explorer@example.test";
                    // The save is expected to return false; the values are then fetched with
                    // RMEmailSettings.Get, so the asserts check what reached the service rather
                    // than what the text boxes hold.
                    Assert.False(config.SavingSettingsWithErrorDialogKeepFocus());
                    RMEmailSettings saved = RMEmailSettings.Get(RunningService.Host);
                    Assert.Equal("127.0.0.1", saved.SMTPServer);
                    Assert.Equal("explorer@example.test", saved.ToAddress);
                }
            });
        }
    }
}
