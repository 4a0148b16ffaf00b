/*
 * Advert holds one ad's data and builds its click-through URL, picking a Store or web link by
 * Method and tagging the link with a cid for the ad place, ad key and resource. AdvertClientInfo
 * is a plain property bag describing where an ad is placed, with positions, sizes, tags and parent
 * size.
 */
using DallaRex.Interface;
using System;
using System.Linq;

namespace DallaRex.Xml
{
    public class Advert
    {
        internal long AdvertId{get;set;}
        internal string AdvertKey { get; set; }
        internal string Source { get; set; }
        internal int ResourceType { get; set; }
        internal int Method { get; set; }
        internal string Link { get; set; }
        internal string MarketIdType { get; set; }
        internal string MarketWebUrl { get; set; }
        internal string MarketStoreUrl { get; set; }
        internal string MarketId { get; set; }
        internal int IsForce { get; set; }
        internal int VideoTime { get; set; }
        internal string AdvertResourceId { get; set; }
        internal string pfnName { get; set; }


        /// <summary>
        /// Method 0 prefers MarketStoreUrl and falls back to Link; Method 1 does the reverse. Any
        /// other Method leaves url empty, so the result is just the query. With place "home",
        /// AdvertKey "a1" and resource "r9", a link without a query gets "?cid=ad-home:a1:r9" and
        /// one with a query gets "&amp;cid=ad-home:a1:r9".
        /// </summary>
        internal string getUrl(string advertPlaceKey)
        {
            string url = "";
            if (Method == 0)
            {
                url = MarketStoreUrl;
                if (url == null || url == "")
                {
                    url = Link;
                }
            }
            else if (Method == 1)
            {
                url = Link;
                if (url == null || url == "")
                {
                    url = MarketStoreUrl;
                }
            }
            // With neither link given, url is null and the cid starts the query.
            if (url != null && url.Contains("?"))
            {
                url += @"&cid=ad-" + advertPlaceKey + ":" + AdvertKey + ":" + AdvertResourceId;
            }else
            {
                url += @"?cid=ad-" + advertPlaceKey + ":" + AdvertKey + ":" + AdvertResourceId;
            }
            return url;
        }
    }

    public class AdvertClientInfo
    {
        /// <summary>
        /// Starts at 2 unless a caller assigns another value.
        /// </summary>
        public int appType { get; set; } = 2;
        public string advertplaceKey { get; set; }

        public int left { get; set; }
        public int top { get; set; }
        public int left2 { get; set; }
        public int top2 { get; set; }
        public int width { get; set; }
        public int height { get; set; }

        public string tag { get; set; }
        public string tag2 { get; set; }
        public int handle2 { get; set; }

        public int parentWidth { get; set; }
        public int parentHeight { get; set; }
        public bool isOnlyPic { get; set; }
    }
}
