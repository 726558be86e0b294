/*
 * Progress reporter for a submitted backup task. It gives the base reporter a fixed title plus the
 * caller's step count and optional initial text, and holds a settable RestorePoint next to the
 * progress.
 */
using ReplayManagerAPI;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using ReplayManagerUtil;

namespace ReplayManagerRequestor.Common
{
    public class BackupSubmitProgressReporter : ServiceProgressReporter
    {
        public BackupSubmitProgressReporter(int steps) : this(steps, null)
        {
        }
        public BackupSubmitProgressReporter(int steps, string initialText) : base("Submitted backup task", steps, initialText)
        {
        }

        public RestorePoint RestorePoint { get; set; }
    }
}
