/*
 * Turns panel passwords into Base64 text for the database and back, using DES with a key and IV
 * held in static fields; DesDecrypto reverses only text that DesEncrypto produced.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FTPContentDistributor.Util
{
    /// <summary>
    /// Encrypts the panel passwords kept in the database with DES, as Base64 text.
    /// </summary>
    public static class CryptoUtility
    {
        /// <summary>
        /// DES takes exactly 8 key bytes, and ASCII gives one byte per character.
        /// </summary>
        private static readonly byte[] DesKey = Encoding.ASCII.GetBytes("FtpCdKey");

        private static readonly byte[] DesIv = Encoding.ASCII.GetBytes("FtpCd-IV");

        public static string DesEncrypto(string text)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                // Disposing the CryptoStream before ToArray writes the final padded block into ms.
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(DesKey, DesIv), CryptoStreamMode.Write))
                {
                    // Null is encrypted as the empty string would be.
                    byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string DesDecrypto(string text)
        {
            // Text that is not Base64 throws FormatException here.
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(text)))
            using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(DesKey, DesIv), CryptoStreamMode.Read))
            using (StreamReader sr = new StreamReader(cs, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
