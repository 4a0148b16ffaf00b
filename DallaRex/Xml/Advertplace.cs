/*
 * Represents an advert placement parsed by XmlParse.ParseAdvertPlace, together with the adverts it
 * holds. Advert1 and Advert2 pick the first and second adverts from AdvertList. When the list has
 * too few entries, they fall back to an empty Advert. GetExitUrl and ReportExitAd both work on
 * Advert1. The first produces the URL to show on exit. The second reports that exit through
 * AdvertService, but only when it is given a non-empty URL such as the one GetExitUrl returns.
 */
using DallaRex.Service;
using DallaRex.Utils;
using System;
using System.Collections.Generic;

namespace DallaRex.Xml
{
    public class Advertplace
    {
        /// <summary>
        /// These caches are rewritten on every read of Advert1 and Advert2. ReportExitAd reads
        /// advert1 directly, so it depends on the Advert1 checks just before it having filled this
        /// field.
        /// </summary>
        private Advert advert1, advert2;
        internal long AdvertPlaceId { get; set; }
        internal string AdvertPlaceKey { get; set; }
        internal int Type { get; set; }
        internal int IsCloseBtn { get; set; }
        internal int Width { get; set; }
        internal int Height { get; set; }
        internal int RefreshTime { get; set; }
        internal int StopFlag { get; set; }
        /// <summary>
        /// First advert of the list, or a new empty Advert when the list is null or empty.
        /// </summary>
        internal Advert Advert1
        {
            get
            {
                if (AdvertList != null && AdvertList.Count > 0)
                {
                    advert1 = AdvertList[0];
                }
                else
                {
                    advert1 = new Advert();
                }
                return advert1;
            }
        }
        /// <summary>
        /// Second advert when the list has two or more entries. With exactly one entry it repeats
        /// the first, so a one-item list gives the same object for Advert1 and Advert2.
        /// </summary>
        internal Advert Advert2
        {
            get
            {
                if(AdvertList != null && AdvertList.Count > 1)
                {
                    advert2 = AdvertList[1];
                }
                else if(AdvertList != null && AdvertList.Count > 0)
                {
                    advert2 = AdvertList[0];
                }
                else
                {
                    advert2 = new Advert();
                }
                return advert2;
            }
        }
        internal List<Advert> AdvertList { get; set; }
        /// <summary>
        /// Returns "" when Advert1 has no AdvertKey, as is the case for the empty fallback Advert.
        /// ResourceType 2 uses Source as the URL directly. Other types build the URL from the
        /// placement key.
        /// </summary>
        internal string GetExitUrl()
        {
            string exitUrl = "";
            if (Advert1 != null && Advert1.AdvertKey != null)
            {
                if (Advert1.ResourceType == 2)
                {
                    exitUrl = Advert1.Source;
                }
                else
                {
                    exitUrl = Advert1.getUrl(AdvertPlaceKey);
                }
                ErrorLog.ErrorInfo("exitUrl=" + exitUrl);
            }
            return exitUrl;
        }
        /// <summary>
        /// Calls the service only for a keyed Advert1 and a non-empty exitUrl, and passes whether
        /// the advert's package is detected as installed. Otherwise it returns "" without any call.
        /// </summary>
        internal string ReportExitAd(string exitUrl)
        {
            string exitResult = "";
            if (Advert1 != null && Advert1.AdvertKey != null && exitUrl != null && exitUrl != "")
            {
                exitResult = AdvertService.ExitAdvert(AdvertPlaceKey, Advert1.AdvertKey, Advert1.AdvertResourceId, AdvertManager.DetectInstall(advert1.pfnName));
                ErrorLog.ErrorInfo("exitReport=" + exitResult);
            }
            return exitResult;
        }
    }
}
