using System.Security.Cryptography;
using System.Text;

namespace JalviTo.Utils
{
    /// <summary>
    /// MD5 hashing for the store report signs.
    /// </summary>
    public class MD5Managed
    {
        public byte[] ComputeHash(byte[] buffer)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(buffer);
            }
        }

        /// <summary>
        /// Lower-case hex, two digits a byte.
        /// </summary>
        public static string byteToHexStr(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
