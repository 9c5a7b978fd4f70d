/*
 * Provides static string helpers: TripleDES encryption and decryption of text, removal of
 * HTML-like tags, and truncation with a suffix. Encrypt and Decrypt derive the same key and share
 * the static IV, so Decrypt can read back only text produced by Encrypt.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace DataAccess
{
    public  class CommonHelper
    {
        /// <summary>
        /// Eight bytes, matching the TripleDES block size; both methods must use the same value or
        /// decryption fails or yields garbled text.
        /// </summary>
        private static readonly byte[] IV = { 0xF0, 0x3, 0x2D, 0x1D, 0x0, 0x4C, 0xAD, 0x3B };
        /// <summary>
        /// 对字符串进行加密
        /// </summary>
        /// <param name="s">待加密的字符串</param>
        public static string Encrypt(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            string encryt = string.Empty;
            try
            {
                byte[] strBytes = Encoding.UTF8.GetBytes(s);
                // Mode and padding keep the provider defaults (CBC and PKCS7), so the ciphertext
                // is the UTF-8 length rounded up to the next multiple of 8: 5 bytes become 8 (12
                // Base64 characters), and 8 bytes become 16.
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                //断言加密服务提供程序（CSP）提供的加密服务是密码散列服务
                MD5CryptoServiceProvider provide = new MD5CryptoServiceProvider();
                //获得MD5加密的16个字节的 由 Hash 计算的密钥的值
                des.Key = provide.ComputeHash(Encoding.ASCII.GetBytes("cryptoKey"));

                des.IV = IV;
                //进行字符串密码加密并返回
                encryt = Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(strBytes, 0, strBytes.Length));
            }
            catch
            {
                throw;
            }
            return encryt;
        }

        public static string Decrypt(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            //解密之后的字符串
            string decryptString = string.Empty;
            try
            {

                //将解码后的字符串后转成真正的Byte数组
                byte[] bytes = Convert.FromBase64String(s);
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

                //断言加密服务提供程序（CSP）提供的加密服务是密码散列服务
                MD5CryptoServiceProvider provide = new MD5CryptoServiceProvider();
                //ComputeHash:计算指定字节数组的哈希代码,获得MD5加密的16个字节的 由 Hash 计算的密钥的值
                des.Key = provide.ComputeHash(Encoding.ASCII.GetBytes("cryptoKey"));
                // The key and IV must match Encrypt exactly; otherwise TransformFinalBlock usually
                // throws CryptographicException on bad padding, and input that is not Base64 has
                // already thrown FormatException.
                des.IV = IV;
                //进行解密字符串
                decryptString = Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
            catch
            {
                throw;
            }
            return decryptString;
        }

        /// <summary>
        /// 去除HTML代码
        /// </summary>
        public static string ClearHtmlCode(string text)
        {
            if (text != null)
            {
                text = text.Trim();
            }
            if (string.IsNullOrEmpty(text)) return string.Empty;
            // Removes each match of '<' plus at least one letter, '/' or '?', up to the nearest
            // '>': "<p>Hi</p>" gives "Hi", but "a < b" stays because a space follows '<'. '.'
            // skips newlines, so a tag split across lines is kept.
            text = Regex.Replace(text,@"<[\/?a-zA-Z]{1,}.*?>", "");
            return text;
        }

        /// <summary>
        /// 获取指定长度的字符串，多余的用指定字符替代
        /// </summary>
        /// <param name="stringToSub">原始字符</param>
        /// <param name="length">截断后指定长度</param>
        /// <param name="endstring">替代字符，先默认是…</param>
        /// <returns>string</returns>
        public static string GetSubString(string stringToSub, int length, string endstring)
        {
            string result = "";
            if (stringToSub == null) return result;
            // ("abcdef", 3, "…") gives "abc…", while ("abc", 3, "…") returns "abc" unchanged; a
            // negative length passes this test and Substring throws ArgumentOutOfRangeException.
            if (stringToSub.Length > length)
            {
                result = stringToSub.Substring(0, length) + endstring;
            }
            else
            {
                result = stringToSub;
            }
            return result;
        }
    }    
}
