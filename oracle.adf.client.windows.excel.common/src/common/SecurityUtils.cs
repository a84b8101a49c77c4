/*
 * Turns a text into a fixed-length fingerprint: its UTF-8 bytes are hashed with SHA-1, and each of
 * the 20 digest bytes is written as two hex digits.
 */
using System.Security.Cryptography;
using System.Text;

namespace oracle.adf.client.windows.common
{
    public static class SecurityUtils
    {
        /// <summary>The SHA-1 digest of the text's UTF-8 bytes, as 40 upper-case hex digits.</summary>
        public static string ComputeSHA1Hash(string data)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte part in sha1.ComputeHash(Encoding.UTF8.GetBytes(data)))
                {
                    // X2 pads each byte to two upper-case digits, so 10 gives "0A", which keeps
                    // the result at exactly 40 characters.
                    hex.Append(part.ToString("X2"));
                }
                return hex.ToString();
            }
        }
    }
}
