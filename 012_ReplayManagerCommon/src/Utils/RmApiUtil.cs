using System;
using System.ServiceModel.Channels;
using ReplayManagerCommon.Common;

namespace ReplayManagerCommon.Utils
{
    /// <summary>
    /// Adjusts the bindings of the service API from settings: the client programs take the
    /// user's settings (HKCU\SOFTWARE\Galnoren\ReplayManager), the service's own endpoints the
    /// machine settings (XmlConfig). SendTimeout and ReceiveTimeout are in seconds; a value that
    /// is missing or not above 0 leaves the binding's own.
    /// </summary>
    public static class RmApiUtil
    {
        private const string STR_UserAppName = "ReplayManager";
        private const string STR_SendTimeout = "SendTimeout";
        private const string STR_ReceiveTimeout = "ReceiveTimeout";

        /// <summary>
        /// Matches ReplayManagerAPI.AdjustBinding, for ReplayManagerService.AdjustBindingCallback.
        /// </summary>
        public static Binding AdjustBindingPerUser(Binding binding, string server)
        {
            int sendTimeout = 0;
            int receiveTimeout = 0;
            try
            {
                sendTimeout = RegConfig.GetUserNamedInt(STR_UserAppName, STR_SendTimeout, 0);
                receiveTimeout = RegConfig.GetUserNamedInt(STR_UserAppName, STR_ReceiveTimeout, 0);
            }
            catch (Exception)
            {
                // A host without a usable registry (PowerShell off Windows) has no user settings.
            }
            return AdjustTimeouts(binding, sendTimeout, receiveTimeout);
        }

        public static Binding AdjustBindingPerLocalMachine(Binding binding)
        {
            return AdjustTimeouts(binding, XmlConfig.GetNamedInt(STR_SendTimeout, 0), XmlConfig.GetNamedInt(STR_ReceiveTimeout, 0));
        }

        private static Binding AdjustTimeouts(Binding binding, int sendTimeout, int receiveTimeout)
        {
            if (sendTimeout > 0)
            {
                binding.SendTimeout = TimeSpan.FromSeconds(sendTimeout);
            }
            if (receiveTimeout > 0)
            {
                binding.ReceiveTimeout = TimeSpan.FromSeconds(receiveTimeout);
            }
            return binding;
        }
    }
}
