/*
 * Encrypts strings to Base64 DES ciphertext and decrypts that Base64 back to text. The shorter
 * overloads fill in missing arguments: with no key they use PASSWORD as both key and IV, and with
 * only a key they use it as the IV too. Both three-argument methods shape the key and IV the same
 * way before use, so ciphertext only decrypts when both sides get the same key and IV strings.
 * Each call builds its own provider and streams and keeps no state.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;  
   

namespace Taobao.Seller
{
    public class EncryptDecrypt
    {
        /// <summary>
        /// 用来做加密解密的密钥
        /// </summary>
        private static string PASSWORD = "YOUR_DES_KEY";

        /// <summary>
        /// DES解缩
        /// </summary>
        /// <param name="encryptedValue"></param>
        /// <returns></returns>
        public static string DESDecrypt(string encryptedValue)
        {
            // Reads only ciphertext produced with PASSWORD as key and IV, such as the output of
            // DESEncrypt(string).
            return DESDecrypt(encryptedValue, PASSWORD, PASSWORD);
        }

        /// <summary>
        /// DES解缩
        /// </summary>
        /// <param name="encryptedValue"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string DESDecrypt(string encryptedValue, string key)
        {
            // The key also serves as the IV.
            return DESDecrypt(encryptedValue, key, key);
        }

        /// <summary>
        /// DES解缩
        /// </summary>
        /// <param name="encryptedValue"></param>
        /// <param name="key"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public static string DESDecrypt(string encryptedValue, string key, string IV)
        {
            //设置密钥及密钥向量 

            //为了够长，否则会提示"指定的密钥大小不符合算法密钥大小

            key += "12345678";

            // Pads so that short inputs still reach eight characters, e.g. key "abc" becomes
            // "abc12345678" and then "abc12345" after the cut below.
            IV += "12345678";

            // Keeps only the first eight characters, so "abcdefghXYZ" and "abcdefgh" give the same
            // key; DES needs exactly eight key bytes, which UTF-8 gives when those characters are
            // ASCII.
            key = key.Substring(0, 8);

            IV = IV.Substring(0, 8);
            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            cryptoProvider.Key = System.Text.Encoding.UTF8.GetBytes(key);
            cryptoProvider.IV = System.Text.Encoding.UTF8.GetBytes(IV);
            ICryptoTransform cp;
            // The provider's default mode and padding (CBC with PKCS7) apply, so the encrypting
            // side must use the same defaults.
            cp = cryptoProvider.CreateDecryptor();

            MemoryStream stream = new MemoryStream();

            // In write mode ciphertext goes in and plaintext collects in the MemoryStream.
            CryptoStream cStream = new CryptoStream(stream, cp, CryptoStreamMode.Write);
            try
            {
                //Convert the Base64 string to a byte[]
                byte[] buffer = Convert.FromBase64String(encryptedValue);

                cStream.Write(buffer, 0, buffer.Length);

                // Processes the last block and strips the padding; a wrong key or damaged
                // ciphertext usually surfaces as a CryptographicException here.
                cStream.FlushFinalBlock();

            }
            catch (Exception error)
            {
                // Errors from Base64 parsing or decryption reach the caller.
                throw error;
            }

            finally
            {
                // Closing the CryptoStream also closes the MemoryStream, but ToArray still works
                // on a closed MemoryStream.
                cStream.Close();
            }

            // ASCIIEncoding.UTF8 is the inherited Encoding.UTF8, so the plaintext bytes are read
            // as UTF-8, matching how DESEncrypt encodes them.
            return System.Text.ASCIIEncoding.UTF8.GetString(stream.ToArray());

        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="originalValue"></param>
        /// <returns></returns>
        public static string DESEncrypt(string originalValue)
        {
            // Same PASSWORD key and IV as the one-argument DESDecrypt, so the two round-trip.
            return DESEncrypt(originalValue, PASSWORD, PASSWORD);
        }


        /// <summary>
        /// 进行DES加密
        /// </summary>
        /// <param name="originalValue">原始值</param>
        /// <param name="key">密钥 要求为8位</param>
        /// <returns></returns>
        public static string DESEncrypt(string originalValue, string key)
        {
            // Pairs with DESDecrypt(string, string) given the same key.
            return DESEncrypt(originalValue, key, key);
        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="originalValue"></param>
        /// <param name="key"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public static string DESEncrypt(string originalValue, string key, string IV)
        {
            //设置密钥及密钥向量 

            //为了够长，否则会提示"指定的密钥大小不符合算法密钥大小

            key += "12345678";

            IV += "12345678";

            key = key.Substring(0, 8);

            IV = IV.Substring(0, 8);
            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            cryptoProvider.Key = System.Text.Encoding.UTF8.GetBytes(key);
            cryptoProvider.IV = System.Text.Encoding.UTF8.GetBytes(IV);
            ICryptoTransform cp;

            // Same key and IV shaping as DESDecrypt, so an identical pair of strings round-trips.
            cp = cryptoProvider.CreateEncryptor();

            MemoryStream stream = new MemoryStream();

            CryptoStream cStream = new CryptoStream(stream, cp, CryptoStreamMode.Write);
            try
            {
                //Convert the UTF8 string to a byte[]
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(originalValue);

                cStream.Write(buffer, 0, buffer.Length);

                // Adds PKCS7 padding, so the output is a multiple of eight bytes: 5 plaintext
                // bytes give 8, and 8 bytes give 16.
                cStream.FlushFinalBlock();

            }
            catch (Exception error)
            {
                throw error;
            }

            finally
            {
                cStream.Close();
            }

            // Base64 of 8 bytes is 12 characters, of 16 bytes 24.
            string convertedValue = Convert.ToBase64String(stream.ToArray());

          

            return convertedValue;

        }

    }
}
