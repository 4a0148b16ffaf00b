/*
 * Runs the start-up requests against the platform host, plus a session refresh. InitializeAsync
 * sends the app key and screen, OS, app and locale details, then parses the XML reply into a
 * ConfirmResult. SecondInitializeAsync sends device and advertising ids, the push channel URI and
 * the session token, and reduces the reply to a bool. ThirdInitializeAsync registers a CID along
 * with the token. The second and third methods read ApplicationManager.Token and, as side effects,
 * write PushUri and CID into ApplicationManager. Most parameter values are written to ErrorLog as
 * they are added.
 */
using System.Threading.Tasks;
using DallaRex.Tools;
using System.Globalization;
using DallaRex.Tools.Http;
using DallaRex.Utils;
using DallaRex.Xml;

namespace DallaRex.Service
{
    class InitService
    {
        internal static async Task<ConfirmResult> InitializeAsync(string appKey, DeviceInfo deviceInfo)
        {
            var requestData = new HttpRequestData(UrlInvariant.InitUrl);
            // The view sizes are formatted with the invariant culture, so the number text sent
            // does not depend on the device's regional settings.
            requestData.HttpArgs.Add(new HttpArg("ViewWidth", deviceInfo.ViewWidth.ToString(CultureInfo.InvariantCulture)));
            requestData.HttpArgs.Add(new HttpArg("ViewHeight", deviceInfo.ViewHeight.ToString(CultureInfo.InvariantCulture)));
            requestData.HttpArgs.Add(new HttpArg("ScaleFactor", deviceInfo.ScaleFactor));

            requestData.HttpArgs.Add(new HttpArg("Key", appKey));
            // Each argument is logged right after it is added, so the log shows exactly what the
            // request carries, in the same order.
            ErrorLog.ErrorInfo($"Key={appKey}");

			requestData.HttpArgs.Add(new HttpArg("DeviceId", deviceInfo.DeviceId));
            ErrorLog.ErrorInfo($"DeviceId={deviceInfo.DeviceId}");

            requestData.HttpArgs.Add(new HttpArg("PackageName", deviceInfo.PackageName));
            ErrorLog.ErrorInfo($"PackageName={deviceInfo.PackageName}");

            requestData.HttpArgs.Add(new HttpArg("SDKVersion", deviceInfo.SDKVersion));
            ErrorLog.ErrorInfo($"SDKVersion={deviceInfo.SDKVersion}");

            requestData.HttpArgs.Add(new HttpArg("OSName", deviceInfo.OSName));
            ErrorLog.ErrorInfo($"OSName={deviceInfo.OSName}");

            requestData.HttpArgs.Add(new HttpArg("OSVersion", deviceInfo.OSVersion));
            ErrorLog.ErrorInfo($"OSVersion={deviceInfo.OSVersion}");

            requestData.HttpArgs.Add(new HttpArg("appversion", deviceInfo.AppVersion));
            ErrorLog.ErrorInfo($"AppVersion={deviceInfo.AppVersion}");

            requestData.HttpArgs.Add(new HttpArg("AppPlatformVersion", deviceInfo.AppPlatformVersion));
            ErrorLog.ErrorInfo($"AppPlatformVersion={deviceInfo.AppPlatformVersion}");

            requestData.HttpArgs.Add(new HttpArg("DeviceName", deviceInfo.DeviceName));
            ErrorLog.ErrorInfo($"DeviceName={deviceInfo.DeviceName}");

            requestData.HttpArgs.Add(new HttpArg("Language", deviceInfo.Language));
            ErrorLog.ErrorInfo($"Language={deviceInfo.Language}");

            requestData.HttpArgs.Add(new HttpArg("Sdkflag", deviceInfo.Sdkflag));
            ErrorLog.ErrorInfo($"Sdkflag={deviceInfo.Sdkflag}");

            requestData.HttpArgs.Add(new HttpArg("Region", deviceInfo.Region));
            ErrorLog.ErrorInfo($"Region={deviceInfo.Region}");

            var xmlResult = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseInitialize(xmlResult);
        }

        internal static async Task<bool> SecondInitializeAsync(string appKey, DeviceInfo deviceInfo)
        {
            var requestData = new HttpRequestData(UrlInvariant.InitMarketingUrl);

            requestData.HttpArgs.Add(new HttpArg("appkey", appKey));
            ErrorLog.ErrorInfo($"appkey={appKey}");
            requestData.HttpArgs.Add(new HttpArg("DeviceId", deviceInfo.DeviceId));
            ErrorLog.ErrorInfo($"DeviceId={deviceInfo.DeviceId}");

            requestData.HttpArgs.Add(new HttpArg("AdvertisingId", deviceInfo.AdvertisingId));
            ErrorLog.ErrorInfo($"AdvertisingId={deviceInfo.AdvertisingId}");
            requestData.HttpArgs.Add(new HttpArg("Sdkflag", deviceInfo.Sdkflag));
            ErrorLog.ErrorInfo($"Sdkflag={deviceInfo.Sdkflag}");
            requestData.HttpArgs.Add(new HttpArg("AshwId", deviceInfo.AshwId));
            ErrorLog.ErrorInfo($"AshwId={deviceInfo.AshwId}");
            // The push URI is awaited from the device before it is added. It is stored in
            // ApplicationManager.PushUri before the request is sent, so the stored value changes
            // even if the request later fails. PushUriResult reads that stored value.
            var pushUri = await deviceInfo.GetPushUri();
            requestData.HttpArgs.Add(new HttpArg("pushuri", pushUri));
            ErrorLog.ErrorInfo($"pushuri={pushUri}");
            ApplicationManager.PushUri = pushUri;

            requestData.HttpArgs.Add(new HttpArg("PackageName", deviceInfo.PackageName));
            ErrorLog.ErrorInfo($"PackageName={deviceInfo.PackageName}");
            requestData.HttpArgs.Add(new HttpArg("msappid", deviceInfo.Msappid));
            ErrorLog.ErrorInfo($"msappid={deviceInfo.Msappid}");
            requestData.HttpArgs.Add(new HttpArg("PackageVersion", deviceInfo.PackageVersion));
            ErrorLog.ErrorInfo($"PackageVersion={deviceInfo.PackageVersion}");
            requestData.HttpArgs.Add(new HttpArg("Token", ApplicationManager.Token));
            // The token goes into the request in full, but only a masked placeholder is logged,
            // unlike every other argument in this method.
            ErrorLog.ErrorInfo("Token=***");

            var xmlString = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseResult(xmlString);
        }

        internal static async Task<bool> ThirdInitializeAsync(DeviceInfo deviceInfo)
        {
            // The CID task is blocked on synchronously rather than awaited. Its result is stored
            // in ApplicationManager.CID before the empty check, so a null or empty CID still
            // overwrites any earlier value.
            var cid = deviceInfo.GetCid().GetAwaiter().GetResult();
            ApplicationManager.CID = cid;

            // With no CID, the method returns false without contacting the server.
            if (string.IsNullOrEmpty(cid))
            {
                return false;
            }

            var requestData = new HttpRequestData(UrlInvariant.InitCIDUrl);
            requestData.HttpArgs.Add(new HttpArg("CID", cid));
            ErrorLog.ErrorInfo($"CID={cid}");
            requestData.HttpArgs.Add(new HttpArg("Token", ApplicationManager.Token));

            var xmlString = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseResult(xmlString);
        }

		internal static async Task<string> RefreshSessionAsync(string token)
		{
			// Substitutes the token into the {TOKEN} path placeholder and returns the raw response
			// text unparsed, so callers must interpret it themselves.
			return await HttpXmlRequest.GetResponseAsync(new HttpRequestData(UrlInvariant.RefreshUrl.Replace("{TOKEN}", token)));
		}
	}
}
