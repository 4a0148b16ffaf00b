/*
 * Handles the backend side of a payment. It turns the caller's comma-separated data into a
 * navigation command, looks up the payment country and builds a query URL, then downloads and
 * parses the XML order. Later it sends either a signed success notice or a cancel request.
 * MicrosoftPurchaseOrderInfo carries the parsed order through PayModule, converts it to a
 * PayResult and builds the signed notification URL. StoreNavigationCommand holds the parsed
 * request fields and keeps its goods count above zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using JalviTo.Utils;
using DallaRex.Result;

namespace JalviTo.Server
{
    internal static class ReportServer
    {
        /// <summary>
        ///  获取订单信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static MicrosoftPurchaseOrderInfo GetOrderInfo(string data)
        {
            // A null command (fewer than four fields) gives a null Uri, and reading AbsoluteUri
            // then throws NullReferenceException, which OpenMsPay reports as an exception.
            StoreNavigationCommand command = GetCommand(data);
            string htmlData = DallaRex.Utils.PageHelper.GetPage(GetStoreUri(command).AbsoluteUri);
            // An empty response returns null, which OpenMsPay turns into "failed".
            if (string.IsNullOrEmpty(htmlData))
                return null;

            // Shows the raw response whether or not isNeedDebug is set.
            MessageBox.Show(htmlData);
            MicrosoftPurchaseOrderInfo orderInfo = ParseOrderInfo(htmlData, command);

            return orderInfo;
        }

        /// <summary>
        ///  获取命令
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        internal static StoreNavigationCommand GetCommand(string jsonData)
        {
            // Fields are read by position as goods key, callback id, comment and token, so
            // "k,cb,note,tok" gives Token "tok". Fields after the fourth are ignored, and a comma
            // inside a field shifts the ones after it.
            string[] splitData = jsonData.Split(',');
            if (splitData.Length < 4)
                return null;
            StoreNavigationCommand command = new StoreNavigationCommand()
            {
                Comment = splitData[2],
                DigitalGoodsKey = splitData[0],
                CallbackId = splitData[1],
                Token = splitData[3]
            };
            return command;
        }
        /// <summary>
        ///   解析html
        /// </summary>
        /// <returns></returns>
        internal static MicrosoftPurchaseOrderInfo ParseOrderInfo(String data, StoreNavigationCommand command)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, DTDs and external entities named in the response are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(data);
            // The root element must be named "microsoft"; otherwise rootNode is null and the next
            // line throws, as it also does when xmlResult is missing.
            XmlNode rootNode = xmlDoc.SelectSingleNode("microsoft");
            string result = rootNode.SelectSingleNode("xmlResult").InnerText.Trim();
            // Any result text other than "success" returns null, which the caller treats as a
            // missing order.
            if (result == "success")
            {
                MicrosoftPurchaseOrderInfo orderInfo = new MicrosoftPurchaseOrderInfo();
                try
                {
                    // A missing element throws here, and the empty catch keeps what was read so
                    // far. secretKey is read last, so any missing element leaves it null and
                    // OpenMsPay rejects the order.
                    orderInfo.productId = rootNode.SelectSingleNode("productId").InnerText.Trim();
                    orderInfo.orderKey = rootNode.SelectSingleNode("orderKey").InnerText.Trim();
                    orderInfo.amount = rootNode.SelectSingleNode("amount").InnerText.Trim();
                    orderInfo.currencyCode = rootNode.SelectSingleNode("currencyCode").InnerText.Trim();
                    orderInfo.description = rootNode.SelectSingleNode("description").InnerText.Trim();
                    orderInfo.notifyUrl = rootNode.SelectSingleNode("notifyUrl").InnerText.Trim();
                    orderInfo.returnUrl = rootNode.SelectSingleNode("returnUrl").InnerText.Trim();
                    orderInfo.secretKey = rootNode.SelectSingleNode("secretKey").InnerText.Trim();
                }
                catch
                {
                }
                // The comment comes from the caller's data, not from the XML.
                orderInfo.comment = command.Comment;
                return orderInfo;
            }
            return null;
        }

        /// <summary>
        /// 上报结果
        /// </summary>
        /// <param name="orderInfo"></param>
        internal static void MSPurchaseSendReport(MicrosoftPurchaseOrderInfo orderInfo)
        {
            // Tells the backend about the purchase with a GET on the signed notify URL; the
            // response is shown only when isNeedDebug is set.
            string url = orderInfo.createUrl();
            if (JalviTo.Module.PayModule.isNeedDebug)
            {
                MessageBox.Show(url);
            }
            string data = DallaRex.Utils.PageHelper.GetPage(url);
            if (JalviTo.Module.PayModule.isNeedDebug)
            {
                MessageBox.Show(data);
            }
        }

        /// <summary>
        /// 支付取消
        /// </summary>
        /// <param name="orderInfo"></param>
        internal static void MSPaymentCancel(MicrosoftPurchaseOrderInfo orderInfo)
        {
            // The response to the cancel request is discarded.
            DallaRex.Utils.PageHelper.GetPage(orderInfo.returnUrl);
        }

        /// <summary>
        /// 获取stroe请求函数
        /// </summary>
        /// <param name="storeCommand"></param>
        /// <returns></returns>
        internal static Uri GetStoreUri(StoreNavigationCommand storeCommand)
        {
            try
            {
                if (storeCommand == null)
                    return null;

                // Makes a backend request of its own before the URL is built; an exception there,
                // such as a missing PaymentCountry attribute, is caught below and the method
                // returns null.
                storeCommand.PaymentCountry = GetPaymentCountry(storeCommand.Token, storeCommand.DigitalGoodsKey);

                // The host comes from the StoreBackendHost app setting, with a fixed host when the
                // setting is absent, and the token becomes the last path segment.
                Uri storeUri = new Uri(string.Format((System.Configuration.ConfigurationManager.AppSettings["StoreBackendHost"] ?? "https://api.store-backend.example") + "/store/{0}", storeCommand.Token));

                StringBuilder sb = new StringBuilder(storeUri.OriginalString);
                // Chooses the separator before the first parameter: "&" when the base already has
                // parameters, "?" when it has no query, and nothing when the query is just "?".
                if (storeUri.Query.Length > 1)
                {
                    sb.Append("&");
                }
                else if (storeUri.Query.Length == 0)
                {
                    sb.Append("?");
                }

                if (storeCommand.Comment != null)
                {
                    sb.Append("comment=").Append(Uri.EscapeUriString(storeCommand.Comment));
                }

                if (!String.IsNullOrEmpty(storeCommand.CallbackId))
                {
                    sb.Append("&callback=").Append(Uri.EscapeUriString(storeCommand.CallbackId)).Append("&");
                }

                // The token is appended without escaping, and Sign carries the current DateTime
                // tick count, not a computed hash.
                sb.Append("token=").Append(storeCommand.Token).Append("&");
                //signature
                sb.Append("Sign=").Append(DateTime.Now.Ticks.ToString());
                //Payment
                sb.Append("&paymenttype=S&paymentcode=microsoft&paymentcountry=" + storeCommand.PaymentCountry);

                // DigitalGoodsCount starts at 1 and its setter rejects values below 1, so in
                // practice a non-empty goods key alone decides whether the goods parameters are
                // added.
                if (storeCommand != null && !String.IsNullOrEmpty(storeCommand.DigitalGoodsKey) && storeCommand.DigitalGoodsCount > 0)
                {
                    sb.Append("&goodskey=").Append(Uri.EscapeUriString(storeCommand.DigitalGoodsKey)).Append("&goodsnum=").Append(storeCommand.DigitalGoodsCount.ToString());
                }

                // With token "tok", comment "note", callback "cb" and goods key "k", the result
                // ends in
                // "/store/tok?comment=note&callback=cb&token=tok&Sign=<ticks>&paymenttype=S&paymentcode=microsoft&paymentcountry=CN&goodskey=k&goodsnum=1".
                storeUri = new Uri(sb.ToString(), UriKind.Absolute);

                return storeUri;
            }
            catch (Exception)
            {

            }
            // Any exception while building the URL, including one from GetPaymentCountry or from a
            // malformed URI, ends here with null.
            return null;
        }
        internal static string GetPaymentCountry(string token, string goodsKey)
        {
            string responseData = DallaRex.Utils.PageHelper.GetPage(string.Format((System.Configuration.ConfigurationManager.AppSettings["StoreBackendHost"] ?? "https://api.store-backend.example") + "/store/getGoodsPay/{0}?goodskey={1}", token, goodsKey));
            if (!string.IsNullOrEmpty(responseData))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(responseData);
                XmlNode rootNode = xmlDoc.SelectSingleNode("ROOT/List/Pay");
                if (rootNode != null)
                {
                    // A Pay node without a PaymentCountry attribute throws here, and the caller's
                    // catch turns that into a null store Uri.
                    return rootNode.Attributes["PaymentCountry"].Value;
                }

            }
            // Empty responses, and responses without a ROOT/List/Pay node, default to "CN".
            return "CN";
        }
    }

    /// <summary>
    /// Holds the order parsed from the backend XML as it passes through PayModule, including the
    /// fields that createUrl signs.
    /// </summary>
    class MicrosoftPurchaseOrderInfo
    {
        /// <summary>
        /// 交易的产品ID。
        /// </summary>
        internal string productId { get; set; }
        /// <summary>
        /// 应用为此购买请求提供的信息。
        /// </summary>
        internal string comment { get; set; }
        /// <summary>
        /// 供应商提供的交易ID。
        /// </summary>
        internal string transactionid { get; set; }
        /// <summary>
        /// 成功交易的Microsoft Store提供的唯一ID。
        /// </summary>
        internal string orderKey { get; set; }
        /// <summary>
        /// 交易中使用的产品的价格。
        /// </summary>
        internal string amount { get; set; }
        /// <summary>
        /// 交易中使用的产品的货币类型
        /// </summary>
        internal string currencyCode { get; set; }
        /// <summary>
        /// 交易的描述
        /// </summary>
        internal string description { get; set; }
        /// <summary>
        /// 提供商在此交易中指定的回调Notify的URL
        /// </summary>
        internal string notifyUrl { get; set; }
        /// <summary>
        /// 提供商在此交易中指定的回调Return的URL
        /// </summary>
        internal string returnUrl { get; set; }
        /// <summary>
        /// 提供商在此交易中指定的校验SercretKEY
        /// </summary>
        internal string secretKey { get; set; }

        /// <summary>
        /// Set to 1 only after the backend has been told of a successful purchase;
        /// convertPaymentResult reads it to mark the result complete.
        /// </summary>
        internal int nofityFlag { get; set; }

        /// <summary>
        /// 提供商购买/消费得状态
        /// </summary>
        internal string status { get; set; }

        // Convert
        internal PayResult convertPaymentResult()
        {
            // Result and IsComplete are set only when nofityFlag is 1; otherwise they keep the
            // defaults of a new PayResult. The goods key comes from productId.
            PayResult ret = new PayResult();
            ret.Comment = comment;
            ret.OrderKey = orderKey;
            ret.Amount = amount;
            if (nofityFlag == 1)
            {
                ret.Result = "success";
                ret.IsComplete = 1;
            }
            ret.GoodsKey = productId;
            return ret;
        }

        //生成通知url
        internal String createUrl()
        {
            String url = notifyUrl;
            url += "?orderkey=" + orderKey;
            url += "&transactionid=" + transactionid;
            url += "&amount=" + amount;
            // Only description is URL-encoded; the other values are appended as they are.
            url += "&description=" + System.Web.HttpUtility.UrlEncode(description);
            url += "&currencycode=" + currencyCode;
            url += "&status=" + status;
            url += "&version=v1";

            //sign
            string text = String.Format("{0}|{1}|{2}|{3}|{4}|{5}", "microsoft", amount, currencyCode, transactionid, status, md5sign(secretKey));
            // The signature is the MD5 hex of
            // "microsoft|amount|currencyCode|transactionid|status|" followed by the MD5 hex of
            // secretKey. Amount, currency, transaction id and status are therefore covered by it,
            // while orderKey and description are not.
            String sign = md5sign(text);

            url += "&sign=" + sign;
            return url;
        }

        //md5加密
        internal String md5sign(String sign)
        {
            // The UTF-8 bytes are hashed with MD5Managed and rendered as text by byteToHexStr. A
            // null input makes GetBytes throw ArgumentNullException, which OpenMsPay avoids by
            // rejecting orders without a secret key.
            byte[] bytes = Encoding.UTF8.GetBytes(sign);
            MD5Managed csp = new MD5Managed();
            return MD5Managed.byteToHexStr(csp.ComputeHash(bytes));
        }
    }
    /// <summary>
    /// Encapsulates the response from a store navigation HTTP request.
    /// </summary>
    public class StoreNavigationCommand
    {
        /// <summary>
        /// Gets or sets the information provided by the app for the purchase request.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets the digital goods token parsed from the response.
        /// </summary>
        public string Token { get; set; }

        public string CallbackId { get; set; }

        public string DigitalGoodsKey { get; set; }

        internal string PaymentCountry { get; set; }

        /// <summary>
        /// Gets the count of the digital goods parsed from the response.
        /// </summary>
        internal int DigitalGoodsCount
        {
            get
            {
                return _DigitalGoodsCount;
            }
            set
            {
                // Keeps the count at 1 or more, which GetStoreUri relies on when it adds the goods
                // parameters.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("DigitalGoodsCount must be greater than zero.");
                _DigitalGoodsCount = value;
            }
        }
        /// <summary>
        /// Starts at 1, so the goods parameters are included whenever a goods key is present;
        /// writing this field directly bypasses the setter's check.
        /// </summary>
        internal int _DigitalGoodsCount = 1;
    }
}
