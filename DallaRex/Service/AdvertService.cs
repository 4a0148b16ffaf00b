/*
 * Wraps the ad server calls. Each call builds a GET request whose arguments end with the current
 * token, fetches XML, and parses it into a place or a boolean result. The show, install-status and
 * exit reports share the place key, ad key and resource id added by AdvertRequest. ExitAdvert is
 * the only synchronous call and returns raw page text. AdvertTaskAsync absorbs its own errors
 * because IInit calls it as the last start-up step.
 */
using System;
using System.Threading.Tasks;
using DallaRex.Tools;
using DallaRex.Tools.Http;
using DallaRex.Utils;
using DallaRex.Xml;

namespace DallaRex.Service
{
    class AdvertService
    {
        internal static async Task<Advertplace> loadAdvert(string advertplaceKey, bool isOnlyPic)
        {
            var requestData = new HttpRequestData(UrlInvariant.LoadAdvertUrl);
            requestData.HttpArgs.Add(new HttpArg("advertplacekey", advertplaceKey));
            // bool.ToString gives "True" or "False", so the server receives capitalised text here,
            // unlike the "1"/"0" sent for install status.
            requestData.HttpArgs.Add(new HttpArg("isonlypic", isOnlyPic.ToString()));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseAdvertPlace(xml);
        }

        internal static async Task<bool> showAdvert(string advertplaceKey, string advertKey, string advertResourceId)
        {
            var requestData = AdvertRequest(UrlInvariant.ShowAdvertUrl, advertplaceKey, advertKey, advertResourceId);

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseResult(xml);
        }

        internal static async Task<bool> installStatusAdvert(string advertplaceKey, string advertKey, string advertResourceId, bool isInstall)
        {
            var requestData = AdvertRequest(UrlInvariant.InstallAdvertUrl, advertplaceKey, advertKey, advertResourceId);
            requestData.HttpArgs.Add(new HttpArg("installstatus", isInstall ? "1" : "0"));

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseResult(xml);
        }

        /// <summary>
        /// Synchronous, as Advertplace.ReportExitAd calls it; returns the server's answer as text.
        /// </summary>
        internal static string ExitAdvert(string advertplaceKey, string advertKey, string advertResourceId, bool isInstall)
        {
            var requestData = AdvertRequest(UrlInvariant.ExitAdvertUrl, advertplaceKey, advertKey, advertResourceId);
            requestData.HttpArgs.Add(new HttpArg("installstatus", isInstall ? "1" : "0"));

            return PageHelper.GetPage(requestData.CreateUri().ToString());
        }

        /// <summary>
        /// Reports the installed apps of the ad tasks, as a colon-separated list of app keys.
        /// </summary>
        internal static async Task<bool> ReportInstalledApps(string appKeys)
        {
            var requestData = new HttpRequestData(UrlInvariant.InstallUrl);
            requestData.HttpArgs.Add(new HttpArg("appkeys", appKeys));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseResult(xml);
        }

        /// <summary>
        /// Fetches the ad task list once the token is there; XmlParse.ParseAdvertTask reports the
        /// installed apps. A failure is only logged, so it does not break the setup.
        /// </summary>
        internal static async Task AdvertTaskAsync()
        {
            try
            {
                var requestData = new HttpRequestData(UrlInvariant.AdvertTaskUrl);
                requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

                var xml = await HttpXmlRequest.GetAsync(requestData);
                XmlParse.ParseAdvertTask(xml);
            }
            catch (Exception ex)
            {
                ErrorLog.ErrorInfo(ex, "AdvertTaskEx");
            }
        }

        /// <summary>
        /// Shared builder for the per-ad reports. The argument order fixes the query order with the
        /// token last; callers may append more arguments after the token, as installstatus is.
        /// </summary>
        private static HttpRequestData AdvertRequest(string url, string advertplaceKey, string advertKey, string advertResourceId)
        {
            var requestData = new HttpRequestData(url);
            requestData.HttpArgs.Add(new HttpArg("advertplacekey", advertplaceKey));
            requestData.HttpArgs.Add(new HttpArg("advertkey", advertKey));
            requestData.HttpArgs.Add(new HttpArg("advertresourceid", advertResourceId));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));
            return requestData;
        }
    }
}
