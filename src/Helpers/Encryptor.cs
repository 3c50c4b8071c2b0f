/*
 * Computes the MD5 digest of a string and returns it as 32 lowercase hexadecimal characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Velvozo.Helpers
{
    public static class Encryptor
    {
        public static String MD5Hash(String text)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Encoding.ASCII turns every non-ASCII character into '?', so texts that differ only
            // in such characters hash the same.
            md5.ComputeHash(Encoding.ASCII.GetBytes(text));
            byte[] bytes = md5.Hash;
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte b in bytes){
                // "x2" writes each byte as two lowercase hex digits, so 10 becomes "0a".
                stringBuilder.Append(b.ToString("x2"));
            }
            return stringBuilder.ToString();
        }
    }
}
