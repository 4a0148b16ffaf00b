/*
 * Records and checks an app rating for the current user, sending ApplicationManager's app key,
 * user id and token, and reading the plain text response.
 */
using System;
using System.Threading.Tasks;
using DallaRex.Tools;
using DallaRex.Tools.Http;

namespace DallaRex.Service
{
    class RatingService
    {
        internal static async Task<bool> RatingAsync()
        {
            var requestData = new HttpRequestData(UrlInvariant.RatingUrl);

            requestData.HttpArgs.Add(new HttpArg("appkey", ApplicationManager.AppKey));
            requestData.HttpArgs.Add(new HttpArg("customerkey", ApplicationManager.UserId));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

            var response = await HttpXmlRequest.GetResponseAsync(requestData);

            // The check is an exact, case-sensitive match with no trimming, so " success" or
            // "Success" returns false.
            if (response == "success")
            {
                return true;
            }

            return false;
        }

        internal static async Task<bool> IsRatingAsync()
        {
            var requestData = new HttpRequestData(UrlInvariant.IsRatingUrl);

            requestData.HttpArgs.Add(new HttpArg("appkey", ApplicationManager.AppKey));
            requestData.HttpArgs.Add(new HttpArg("customerkey", ApplicationManager.UserId));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

            var response = await HttpXmlRequest.GetResponseAsync(requestData);

            long count;
            // A reply such as "3" returns true; "0", a negative number, empty text or non-numeric
            // text returns false.
            if (long.TryParse(response, out count) && count > 0)
            {
                return true;
            }

            return false;
        }
    }
}
