/*
 * Static entry point that runs one verification through CReplayManagerVerify and disposes it
 * afterwards.
 */
using Galnoren.Common.Logging;
using ReplayManagerVerifyLib.ComponentInfo;

namespace ReplayManagerVerifyLib
{
    public class ReplayManagerVerifyUtil
    {
      public static int VerifyExchange(string[] pDbListArray, string pLogPath, string pBaseName, int pThrottle, bool bVerifyLogsOnly)
      {
          // global:: is needed because inside this class its own name hides the
          // ReplayManagerVerifyUtil namespace.
          using (var cReplayManagerVerify = new global::ReplayManagerVerifyUtil.CReplayManagerVerify())
            {
                return cReplayManagerVerify.VerifyExchange(pDbListArray, pLogPath, pBaseName, (uint)pThrottle, bVerifyLogsOnly);
            }
        }
    }
}
