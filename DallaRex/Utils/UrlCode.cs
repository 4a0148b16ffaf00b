/*
 * Percent-encodes a value as UTF-8 for use in a URL query, with spaces becoming plus signs.
 */
using System.Web;

namespace DallaRex.Utils{
    /// <summary>
    /// 对于要通过url传递的参数，需要进行URL安全的字符编码。至于为什么要进行编码，是因为对于网络传输而言，有些字符是不能直接传输的，比如“:”，“@”,"?"等字符，
    /// 常用url安全字符编码等，如何进行编码和解码最简单的方法是调用相关的类库。
    /// </summary>
    public class UrlCode
    {
        //编码
        public static string GetCode(string account)
        {
           return HttpUtility.UrlEncode(account);
        }
    }
}
