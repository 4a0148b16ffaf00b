/*
 * Sends verification-code and bind requests as GET calls and parses each XML reply into a Bind.
 * Each call carries the caller's values plus the current token. The two Send methods request a
 * code and the two Bind methods submit it, so a caller sends first and then binds with the code
 * the user received.
 */
using DallaRex.Service;
using DallaRex.Tools;
using DallaRex.Tools.Http;
using DallaRex.Xml;
using System.Threading.Tasks;

namespace DallaRex.Interface
{
    /// <summary>
    /// Binding an email address or a phone number to the signed-in account.
    /// </summary>
    static class IBind
    {
        internal static Task<Bind> BindEmailAsync(string email, string code)
        {
            return BindAsync(UrlInvariant.BindEmailUrl, new HttpArg("email", email), new HttpArg("code", code));
        }

        internal static Task<Bind> BindTelAsync(string tel, string code)
        {
            return BindAsync(UrlInvariant.BindTelUrl, new HttpArg("tel", tel), new HttpArg("code", code));
        }

        internal static Task<Bind> SendEmailAsync(string email)
        {
            return BindAsync(UrlInvariant.SendEmailUrl, new HttpArg("email", email));
        }

        internal static Task<Bind> SendTelAsync(string tel)
        {
            return BindAsync(UrlInvariant.SendTelUrl, new HttpArg("tel", tel));
        }

        private static async Task<Bind> BindAsync(string url, params HttpArg[] args)
        {
            var requestData = new HttpRequestData(url);
            requestData.HttpArgs.AddRange(args);
            // The token is added after the caller's arguments and read from ApplicationManager at
            // call time; an unset token still goes out, as an empty value, because HttpArg turns
            // null into "".
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseBind(xml);
        }
    }
}
