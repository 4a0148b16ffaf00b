/*
 * String extensions built on the Windows Runtime crypto API: a regex check for email shape and two
 * MD5 digests of the string's UTF-8 bytes, one returned as Base64 (24 characters) and one as hex
 * (32 characters).
 */
using System.Text.RegularExpressions;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;

namespace DallaRex.Utils
{
    internal static class StrHelper
    {
        //是否为邮箱格式
        internal static bool IsEmail(string value)
        {
            // The address must end in a 2 to 4 letter suffix or a 1 to 3 digit group, optionally
            // closed by a bracket for the literal IPv4 form; a null value throws.
            return Regex.IsMatch(value, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }

        //MD5摘要，Base64输出
        internal static string Md5Hash(this string value)
        {
            IBuffer buffer = CryptographicBuffer.ConvertStringToBinary(value, BinaryStringEncoding.Utf8);
            return CryptographicBuffer.EncodeToBase64String(HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5).HashData(buffer));
        }

        //MD5摘要，十六进制输出
        public static string Md5(this string value)
        {
            CryptographicHash hash = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5).CreateHash();
            IBuffer buffer = CryptographicBuffer.ConvertStringToBinary(value, BinaryStringEncoding.Utf8);
            hash.Append(buffer);
            return CryptographicBuffer.EncodeToHexString(hash.GetValueAndReset());
        }
    }
}
