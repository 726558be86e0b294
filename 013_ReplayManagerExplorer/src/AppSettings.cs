using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer
{
    /// <summary>
    /// The explorer's per-user settings (window place and size, panel heights), kept in the
    /// current user's registry under the company key.
    /// </summary>
    public static class AppSettings
    {
        private const string KeyName = "SOFTWARE\\Galnoren\\Replay Manager Explorer";

        /// <summary>
        /// A missing key, or any error while reading, gives defaultValue. Errors are logged and
        /// never thrown.
        /// </summary>
        public static object GetValue(string name, object defaultValue)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
                {
                    return key == null ? defaultValue : key.GetValue(name, defaultValue);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Unable to read setting {0}: {1}", name, e.Message);
                return defaultValue;
            }
        }

        /// <summary>
        /// CreateSubKey makes the key on the first save. Failures are logged and swallowed, so a
        /// lost setting only shows in the log.
        /// </summary>
        public static void SetValue(string name, object value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
                {
                    key.SetValue(name, value);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Unable to save setting {0}: {1}", name, e.Message);
            }
        }

        /// <summary>
        /// Puts the form back where SaveForm left it, if that place is still on a screen.
        /// </summary>
        public static void RestoreForm(Form form)
        {
            // Values are named after form.Name, so two forms with the same Name share them.
            string prefix = form.Name;
            int left = Convert.ToInt32(GetValue(prefix + "Left", form.Left));
            int top = Convert.ToInt32(GetValue(prefix + "Top", form.Top));
            int width = Convert.ToInt32(GetValue(prefix + "Width", form.Width));
            int height = Convert.ToInt32(GetValue(prefix + "Height", form.Height));
            Rectangle bounds = new Rectangle(left, top, width, height);
            // The saved place is used only if it overlaps some screen's working area. For example,
            // Left 2500 saved on a monitor that has since been removed leaves the form at its
            // default place.
            if (width > 0 && height > 0 && Screen.AllScreens.Length > 0 && Array.Exists(Screen.AllScreens, s => s.WorkingArea.IntersectsWith(bounds)))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
            // The state is set after Bounds, so a maximized form still returns to the saved normal
            // bounds.
            if (Convert.ToInt32(GetValue(prefix + "WindowState", (int)FormWindowState.Normal)) == (int)FormWindowState.Maximized)
            {
                form.WindowState = FormWindowState.Maximized;
            }
        }

        public static void SaveForm(Form form)
        {
            string prefix = form.Name;
            // A maximized or minimized form keeps the place it had when last normal.
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            SetValue(prefix + "Left", bounds.Left);
            SetValue(prefix + "Top", bounds.Top);
            SetValue(prefix + "Width", bounds.Width);
            SetValue(prefix + "Height", bounds.Height);
            // Minimized is saved as Normal, so a form never opens minimized.
            SetValue(prefix + "WindowState", form.WindowState == FormWindowState.Maximized ? (int)FormWindowState.Maximized : (int)FormWindowState.Normal);
        }
    }
}
