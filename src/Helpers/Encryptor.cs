using System;
using System.Security.Cryptography;
using System.Text;

namespace Velvozo.Helpers
{
    public static class Encryptor
    {
        /// <summary>
        /// Returns 32 lowercase hex characters, two per byte of the 16-byte digest. A null text
        /// throws from GetBytes.
        /// </summary>
        public static String MD5Hash(String text)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            // ASCII encodes any non-ASCII character as '?', so hashes only compare equal when both
            // sides hash the same ASCII bytes.
            x.ComputeHash(Encoding.ASCII.GetBytes(text));
            byte[] bytes = x.Hash;
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte b in bytes){
                stringBuilder.Append(b.ToString("x2"));
            }
            return stringBuilder.ToString();
        }
    }
}
