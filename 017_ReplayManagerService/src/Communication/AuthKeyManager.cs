using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Galnoren.Common.Logging;

namespace ReplayManagerService.Communication
{
    /// <summary>
    /// One issued authorization key: who it was issued to and when it was last used.
    /// </summary>
    public class AuthKeyInfo
    {
        public string UserName { get; set; }
        public bool IsServiceAccount { get; set; }
        public DateTime LastUsed { get; set; }
    }

    /// <summary>
    /// Issues and checks the authorization keys the RMService calls carry. A key is a new GUID
    /// string; it expires after a period without use (XmlConfig "AuthKeyTimeoutMinutes", default
    /// 8 hours) and is dropped on Logout.
    /// </summary>
    public static class AuthKeyManager
    {
        /// <summary>SOAP header holding the key on every RMService call.</summary>
        public const string HEADER_NAME = "AuthKey";
        public const string HEADER_NAMESPACE = "http://replaymanager.galnoren.com/";

        private static readonly Dictionary<string, AuthKeyInfo> keys = new Dictionary<string, AuthKeyInfo>();

        private static TimeSpan Timeout
        {
            get { return TimeSpan.FromMinutes(ReplayManagerCommon.Common.XmlConfig.GetNamedInt("AuthKeyTimeoutMinutes", 480)); }
        }

        public static string Issue(string userName, bool isServiceAccount)
        {
            string key = Guid.NewGuid().ToString("N");
            lock (keys)
            {
                keys[key] = new AuthKeyInfo { UserName = userName, IsServiceAccount = isServiceAccount, LastUsed = DateTime.UtcNow };
            }
            Logger.WriteLog("Authorization issued to [{0}]", userName);
            return key;
        }

        /// <summary>
        /// The key's record, refreshed, or null when the key is unknown or expired.
        /// </summary>
        public static AuthKeyInfo Lookup(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;

            lock (keys)
            {
                AuthKeyInfo info;
                if (!keys.TryGetValue(key, out info))
                    return null;

                if (DateTime.UtcNow - info.LastUsed > Timeout)
                {
                    keys.Remove(key);
                    return null;
                }

                info.LastUsed = DateTime.UtcNow;
                return info;
            }
        }

        public static void Revoke(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;

            lock (keys)
            {
                keys.Remove(key);
            }
        }

        /// <summary>
        /// The key carried by the request being served, or null.
        /// </summary>
        public static string GetRequestAuthKey()
        {
            OperationContext context = OperationContext.Current;
            if (context == null)
                return null;

            int index = context.IncomingMessageHeaders.FindHeader(HEADER_NAME, HEADER_NAMESPACE);
            if (index < 0)
                return null;

            return context.IncomingMessageHeaders.GetHeader<string>(index);
        }
    }
}
