using System;

namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// Storage Center passwords as the registry settings kept them: SysPass2 (AES), SysPass
    /// (Blowfish) and SysPassword (TEA). The keys of these three schemes are not part of the
    /// source, so such values can be neither read nor written here; each call says so. The XML
    /// settings keep passwords with DPAPI instead (ProtectionLevel.Protected).
    /// </summary>
    public static class Password
    {
        public static string EncryptV2(string password)
        {
            throw KeyMissing("AES (SysPass2)");
        }

        public static string DecryptV2(string encrypted)
        {
            throw KeyMissing("AES (SysPass2)");
        }

        public static string DecryptV1(string encrypted)
        {
            throw KeyMissing("Blowfish (SysPass)");
        }

        public static string LegacyDecrypt(string encrypted)
        {
            throw KeyMissing("TEA (SysPassword)");
        }

        private static Exception KeyMissing(string scheme)
        {
            return new NotSupportedException(string.Format("The {0} registry password key is not available.", scheme));
        }
    }
}
