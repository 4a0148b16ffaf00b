/*
 * Runs the SDK start-up. Device values are copied into ApplicationManager, then the first server
 * initialisation decides whether the rest runs, and the init-complete event is raised either way.
 * Only a completed first step leads on to the second and third initialisation and then the ad task
 * fetch, in that order. InitPushUri separately registers the push URI against the current token.
 */
using DallaRex.Result;
using DallaRex.Service;
using DallaRex.Tools;
using DallaRex.Tools.Http;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.Threading.Tasks;

namespace DallaRex.Interface
{
    static class IInit
    {
        /// <summary>
        /// Reads the device, initialises the SDK with the server, then runs the second and third
        /// initialisation and fetches the ad task list.
        /// </summary>
        internal static async Task SetupAsync(string appKey)
        {
            DeviceInfo deviceInfo = new DeviceInfo();
            ApplicationManager.Language = deviceInfo.Language;
            ApplicationManager.Region = deviceInfo.Region;
            ApplicationManager.Version = deviceInfo.SDKVersion;
            ApplicationManager.MsAppId = deviceInfo.Msappid;

            // Created up front so the completion event below is still raised when InitializeAsync
            // throws.
            ConfirmResult result = new ConfirmResult();
            try
            {
                result = await InitService.InitializeAsync(appKey, deviceInfo);
            }
            catch (Exception ex)
            {
                // An unreachable server or an unreadable answer is reported as a failed init.
                ErrorLog.ErrorInfo(ex, "InitializeAsync");
            }
            bool isCompleted = result.IsComplete == 1;
            ApplicationManager.FireInitCompleteEvents(new InitResult
            {
                ErrorCode = isCompleted ? 0 : 1,
                IsCompleted = isCompleted,
                Token = ApplicationManager.Token
            });
            if (!isCompleted)
            {
                return;
            }
            bool second = await InitService.SecondInitializeAsync(appKey, deviceInfo);
            // Listeners learn the second step's outcome only as the text "success" or "fail"; a
            // failure does not stop the third step or the ad task fetch.
            ApplicationManager.FireSecondInitCompleteEvents(second ? "success" : "fail");
            await InitService.ThirdInitializeAsync(deviceInfo);
            await AdvertService.AdvertTaskAsync();
        }

        internal static async Task<bool> InitPushUri()
        {
            // The push URI is escaped because it is placed inside the query, and a null URI is
            // sent as empty; the token is inserted as it is.
            string url = UrlInvariant.InitPushUrl.Replace("{TOKEN}", ApplicationManager.Token)
                .Replace("{PUSHURI}", Uri.EscapeDataString(ApplicationManager.PushUri ?? ""));
            var xml = await HttpXmlRequest.GetAsync(new HttpRequestData(url));
            return XmlParse.ParseResult(xml);
        }
    }
}
