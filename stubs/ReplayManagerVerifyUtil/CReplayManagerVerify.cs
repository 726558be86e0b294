// Stand-in for the native ESE host CReplayManagerVerify (the Exchange database and log check the
// verification service runs on mounted snapshot volumes). There is no ESE engine here: it checks
// that the databases and the log generation named by the base name are present and readable, and
// answers with the ESE codes the callers know (0 = success).
using System;
using System.IO;
using System.Linq;

namespace ReplayManagerVerifyUtil
{
    public class CReplayManagerVerify : IDisposable
    {
        private const int errSuccess = 0;
        private const int errRequiredLogFilesMissing = -543;
        private const int errInvalidParameter = -1003;
        private const int errDatabaseCorrupted = -1206;

        public int VerifyExchange(string[] pDbListArray, string pLogPath, string pBaseName, uint pThrottle, bool bVerifyLogsOnly)
        {
            if (pDbListArray == null || string.IsNullOrEmpty(pLogPath) || string.IsNullOrEmpty(pBaseName))
                return errInvalidParameter;
            pLogPath = OnDisk(pLogPath);
            pDbListArray = Array.ConvertAll(pDbListArray, db => string.IsNullOrEmpty(db) ? db : OnDisk(db));

            if (!Directory.Exists(pLogPath) || Directory.GetFiles(pLogPath, pBaseName + "*.log").Length == 0)
                return errRequiredLogFilesMissing;

            if (bVerifyLogsOnly)
                return errSuccess;

            foreach (string db in pDbListArray)
            {
                if (string.IsNullOrEmpty(db) || !File.Exists(db))
                    return errDatabaseCorrupted;

                using (FileStream fs = File.OpenRead(db))
                {
                    if (fs.Length == 0)
                        return errDatabaseCorrupted;
                }
            }

            return errSuccess;
        }

        /// <summary>
        /// ESE opens files as NTFS finds them, whatever the case of the name (the verification service
        /// passes paths upper-cased); here each part of the path is looked up ignoring case.
        /// </summary>
        private static string OnDisk(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar);
            string parent = Path.GetDirectoryName(path);
            if (File.Exists(path) || Directory.Exists(path) || string.IsNullOrEmpty(parent))
                return path;
            parent = OnDisk(parent);
            string match = Directory.Exists(parent) ? Directory.EnumerateFileSystemEntries(parent)
                .FirstOrDefault(e => string.Equals(Path.GetFileName(e), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase)) : null;
            return match ?? Path.Combine(parent, Path.GetFileName(path));
        }

        public void Dispose()
        {
        }
    }
}
