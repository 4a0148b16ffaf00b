/*
 * Queries certification status and submits identity details for the current session. Both methods
 * attach ApplicationManager.Token, send the request through HttpXmlRequest.GetAsync and parse the
 * XML reply with the same ParseIfAntiResult parser, so both return an AntiAddition of the same
 * shape.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using DallaRex.Result;
using DallaRex.Tools;
using DallaRex.Tools.Http;
using DallaRex.Xml;

namespace DallaRex.Service
{
    class AntiAdditionService
    {
        internal static async Task<AntiAddition> IfAntiAsync()
        {
            var requestData = new HttpRequestData(UrlInvariant.IfAntiUrl);
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));
            
            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseIfAntiResult(xml);
        }

        internal static async Task<AntiAddition> AntiAsync(string type, string card, string name)
        {
            var requestData = new HttpRequestData(UrlInvariant.AntiUrl);
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));
            requestData.HttpArgs.Add(new HttpArg("card_type", type));
            // Only the card id is URL-encoded before it is added; the card type and the real name
            // are added as given.
            requestData.HttpArgs.Add(new HttpArg("card_id", HttpUtility.UrlEncode(card)));
            requestData.HttpArgs.Add(new HttpArg("real_name", name));

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParseIfAntiResult(xml);
        }
    }
}
