/*
 * Lists the current session's assets and reports an asset as used, each via a token-carrying
 * request whose XML reply is parsed by the matching XmlParse method.
 */
using DallaRex.Result;
using DallaRex.Tools;
using DallaRex.Tools.Http;
using DallaRex.Xml;

namespace DallaRex.Service
{
    class PayService
    {
        internal static async System.Threading.Tasks.Task<AssetsList> Assets()
        {
            var requestData = new HttpRequestData(UrlInvariant.AssetsUrl);
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));

            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParserAssets(xml);
        }

        internal static async System.Threading.Tasks.Task<ConfirmResult> AssetId(string assetId)
        {
            var requestData = new HttpRequestData(UrlInvariant.AssetIdUrl);
            // The asset id comes first, followed by the session token.
            requestData.HttpArgs.Add(new HttpArg("assetId", assetId));
            requestData.HttpArgs.Add(new HttpArg("token", ApplicationManager.Token));
            
            var xml = await HttpXmlRequest.GetAsync(requestData);
            return XmlParse.ParserAssetId(xml);
        }
    }
}
