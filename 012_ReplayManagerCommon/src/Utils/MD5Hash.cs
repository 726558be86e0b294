using System.Security.Cryptography;

namespace ReplayManagerCommon.Utils
{
    /// <summary>
    /// MD5 of part of a buffer; licence records carry it as their check sum.
    /// </summary>
    public class MD5Hash
    {
        public byte[] CalculateMD5Hash(byte[] data, int offset, int count)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data, offset, count);
            }
        }
    }
}
