/*
 * Sends account requests for the current session: password sign-in, guest sign-in, registration,
 * phone code request and phone login, plus a language setting. Each one builds an HttpRequestData
 * from a UrlInvariant address, sends it through HttpXmlRequest and hands the XML reply to a
 * matching XmlParse method. Every method except guest sign-in attaches ApplicationManager.Token.
 */
using System;
using System.Threading.Tasks;
using DallaRex.Utils;
using DallaRex.Xml;
using DallaRex.Tools.Http;
using DallaRex.Tools;

namespace DallaRex.Service
{
    class LoginService
    {
        internal static async Task<SignIn> Signin(string account, string password)
        {
            var requestData = new HttpRequestData(UrlInvariant.SignInUrl);
            requestData.HttpArgs.Add(new HttpArg("account", account));
            // The password is never sent as typed; StrHelper.Md5Hash is applied first. Registry
            // hashes the same way, so the two requests carry matching password values.
            requestData.HttpArgs.Add(new HttpArg("password", StrHelper.Md5Hash(password)));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));
            
            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseSignIn(xml);
        }

		/// <summary>
		/// 游客登录
		/// </summary>
		internal static async Task<Guest> SigninGuest()
		{
			// No arguments are added, not even the session token; the reply is parsed as a Guest.
			var requestData = new HttpRequestData(UrlInvariant.GetNewAccount);
			var xml = await HttpXmlRequest.GetAsync(requestData);
			return XmlParse.ParseGuest(xml);
		}

		internal static async Task<ConfirmResult> Registry(string account, string password)
        {
            var requestData = new HttpRequestData(UrlInvariant.RegistryUrl);
            requestData.HttpArgs.Add(new HttpArg("account", account));
            requestData.HttpArgs.Add(new HttpArg("password", StrHelper.Md5Hash(password)));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));
            
            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParserRegistry(xml);
        }

        internal static async Task<PhoneSignIn> PhoneCode(string phonenumber)
        {
            var requestData = new HttpRequestData(UrlInvariant.PhoneCodeUrl);
            requestData.HttpArgs.Add(new HttpArg("phonenumber", phonenumber));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParsePhoneCode(xml);
        }

        /// <summary>
        /// Pairs with PhoneCode: it sends the same phone number together with the code the user
        /// entered.
        /// </summary>
        internal static async Task<PhoneSignIn> PhoneLogin(string phonenumber, string code)
        {
            var requestData = new HttpRequestData(UrlInvariant.PhoneLoginUrl);
            requestData.HttpArgs.Add(new HttpArg("phonenumber", phonenumber));
            requestData.HttpArgs.Add(new HttpArg("code", code));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParsePhoneLogin(xml);
        }

        internal static async Task LanAsync(string language)
        {
            var requestData = new HttpRequestData(UrlInvariant.SetLanUrl);
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));
            requestData.HttpArgs.Add(new HttpArg("language", language));
            
            // Uses GetLanguageAsync instead of GetAsync, and any response is discarded, so callers
            // learn only whether the task completes.
            await HttpXmlRequest.GetLanguageAsync(requestData);
        }
    }
}
