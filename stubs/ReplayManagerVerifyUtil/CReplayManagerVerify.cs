// Stand-in for the native ESE host CReplayManagerVerify (the Exchange database and log check the
// verification service runs on mounted snapshot volumes). There is no ESE engine here: it checks
// that the databases and the log generation named by the base name are present and readable, and
// answers with the ESE codes the callers know (0 = success).
using System;
using System.IO;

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

        public void Dispose()
        {
        }
    }
}
