/*
 * Keeps at most one splash in the static field current, guarded by sync. HideSplash sets a flag
 * that never clears and takes current out. A splash created after that flag is set closes itself
 * once shown. Closing goes through BeginInvoke on the splash's own thread when its window exists;
 * otherwise it is deferred to the Shown event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReplayManagerExplorer
{
    /// <summary>
    /// Start-up screen shown on its own thread (Program.ShowSplash; off Windows by the main thread)
    /// until the main window has loaded and calls HideSplash.
    /// </summary>
    public class Splash : Form
    {
        private static Splash current;
        private static readonly object sync = new object();
        /// <summary>
        /// Stays true once set, so every splash created after the first hide request closes as soon
        /// as it appears.
        /// </summary>
        private static bool hideRequested;

        private Label titleLabel;
        private Label versionLabel;

        private Splash()
        {
            InitializeComponent();
            versionLabel.Text = string.Format("Version {0}", typeof(Splash).Assembly.GetName().Version);
        }

        public static Splash GetSplash()
        {
            lock (sync)
            {
                // Replaces any earlier splash in current without closing it.
                current = new Splash();
                if (hideRequested)
                {
                    // The main window finished first; close as soon as shown.
                    current.Shown += (s, e) => current.Close();
                }
                return current;
            }
        }

        /// <summary>
        /// Closes the splash from any thread; safe to call when none is shown.
        /// </summary>
        public static void HideSplash()
        {
            Splash splash;
            lock (sync)
            {
                // The flag and current are changed together under the lock, so a GetSplash running
                // at the same time either sees the flag or hands HideSplash its splash.
                hideRequested = true;
                splash = current;
                current = null;
            }
            // Returns without doing anything when no splash was created yet, and when the same
            // splash is hidden twice, since current was cleared on the first call.
            if (splash == null || splash.IsDisposed)
            {
                return;
            }
            try
            {
                if (splash.IsHandleCreated)
                {
                    // Close runs on the thread that owns the window. BeginInvoke throws
                    // InvalidOperationException if the handle is destroyed between the check and
                    // the call; that exception is ignored below.
                    splash.BeginInvoke(new Action(splash.Close));
                }
                else
                {
                    // Before the window exists, closing waits for its first display.
                    splash.Shown += (s, e) => splash.Close();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void InitializeComponent()
        {
            this.titleLabel = new Label();
            this.versionLabel = new Label();
            this.SuspendLayout();
            this.titleLabel.Font = new Font("Arial", 18F, FontStyle.Bold);
            this.titleLabel.Location = new Point(20, 40);
            this.titleLabel.Size = new Size(400, 40);
            this.titleLabel.Text = "Replay Manager Explorer";
            this.versionLabel.Location = new Point(22, 90);
            this.versionLabel.Size = new Size(400, 20);
            this.BackColor = Color.White;
            this.ClientSize = new Size(440, 160);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.versionLabel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
