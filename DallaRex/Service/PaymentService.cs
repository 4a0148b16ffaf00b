/*
 * Talks to the payment endpoints. MsPayAsync requests a payment order from a caller-supplied store
 * URL. NotifyMgAsync reports a purchase outcome with an MD5 signature. The two verify methods call
 * JSON endpoints that take a service token in the path and copy selected fields into an
 * MsPayVerifyResult. The first two methods parse XML replies, while the verify methods parse JSON
 * with Windows.Data.Json.
 */
using DallaRex.Interface;
using DallaRex.Result;
using DallaRex.Tools;
using DallaRex.Tools.Http;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace DallaRex.Service
{
    class PaymentService
    {
        /// <summary>
        /// Fixed values sent with every order request: the payment code, the payment type and a
        /// goods count of one.
        /// </summary>
        static string PaymentCode = "microsoft";
        static string PaymentType = "S";
        static string GoodsNum = "1";

		/// <summary>
		/// 获取支付token
		/// </summary>
		internal async static Task<MicrosoftPay> MsPayAsync(string storeUrl, string goodsKey, string comment, string callbackId)
		{
            var request = new HttpRequestData(storeUrl);
            request.HttpArgs.Add(new HttpArg("PaymentCode", PaymentCode));
            request.HttpArgs.Add(new HttpArg("PaymentType", PaymentType));
            request.HttpArgs.Add(new HttpArg("GoodsNum", GoodsNum));
            request.HttpArgs.Add(new HttpArg("goodsKey", goodsKey));
            request.HttpArgs.Add(new HttpArg("comment", comment));
            request.HttpArgs.Add(new HttpArg("callback", callbackId));

            var xmlString = await HttpXmlRequest.GetAsync(request);
            return XmlParse.ParseMicrosoftPay(xmlString);
        }

		internal async static Task<bool> NotifyMgAsync(MicrosoftPay microsoftPay, string purchaseStatus)
		{
            // The signed string joins seven pipe-separated fields in a fixed order, with the MD5
            // of the secret key in place of the key itself. For example:
            // microsoft|6.00|USD|T1|success|<md5 of key>|O1. Changing any field, separator or
            // position changes the resulting sign. The secret key is not sent; it only influences
            // the hash.
            var sign = $"{"microsoft"}|{microsoftPay.Amount}|{microsoftPay.CurrencyCode}|{microsoftPay.TransactionId}|{purchaseStatus}|{StrHelper.Md5(microsoftPay.SecretKey)}|{microsoftPay.OrderKey}";

			var request = new HttpRequestData(microsoftPay.NotifyUrl);
			request.HttpArgs.Add(new HttpArg("orderKey", microsoftPay.OrderKey));
			request.HttpArgs.Add(new HttpArg("transactionId", microsoftPay.TransactionId));
			request.HttpArgs.Add(new HttpArg("amount", microsoftPay.Amount));
			// The description is percent-escaped with Uri.EscapeDataString before being added,
			// while the other values are added as given.
			request.HttpArgs.Add(new HttpArg("description", Uri.EscapeDataString(microsoftPay.Description)));
			request.HttpArgs.Add(new HttpArg("currencyCode", microsoftPay.CurrencyCode));
			request.HttpArgs.Add(new HttpArg("status", purchaseStatus));
			request.HttpArgs.Add(new HttpArg("version", "v2"));
			request.HttpArgs.Add(new HttpArg("sign", StrHelper.Md5(sign)));
			request.IsSigned = true;

			var xmlString = await HttpXmlRequest.GetAsync(request);
			return XmlParse.ParseResult(xmlString);
		}

		/// <summary>
		/// 获取 microsoft 支付验证 token
		/// </summary>
		/// <param name="token">服务商token</param>
		internal async static Task<MsPayVerifyResult> MsPayVerifyGetTokenAsync(string token)
        {
            string url = UrlInvariant.MsPayVerifyGetToken.Replace("{TOKEN}", token);

            var resToken = await HttpXmlRequest.GetResponseAsync(new HttpRequestData(url));
            // Only a marker is logged here, not the response body.
            ErrorLog.ErrorDebug("msv1-resToken received");

            MsPayVerifyResult r = new MsPayVerifyResult();
            var json = JsonObject.Parse(resToken);

            // Both code and data must be present as JSON strings; GetString throws when the value
            // has another JSON type. ErrorCode, OrderId and Status are left at their defaults.
            r.ResCode = json["code"].GetString();
            r.ResData = json["data"].GetString();

            return r;
		}

        /// <summary>
        /// 验证支付结果
        /// </summary>
        /// <param name="token">服务商token</param>
        /// <param name="orderKey">订单号</param>
        /// <param name="accessToken">访问token</param>
        /// <param name="serviceTicket">Microsoft Store ID 密钥</param>
        internal async static Task<MsPayVerifyResult> MsPayVerifyAsync(string token, string orderKey, string accessToken, string serviceTicket)
		{
			var request = new HttpRequestData(
                UrlInvariant.MsPayVerify.Replace("{TOKEN}", token));
			request.HttpArgs.Add(new HttpArg("order_key", orderKey));
			request.HttpArgs.Add(new HttpArg("ms_store_id_secret", serviceTicket));
			request.HttpArgs.Add(new HttpArg("access_token", accessToken));

			var refresh = await HttpXmlRequest.GetResponseAsync(request);
			// Unlike the token request, this logs the full response text.
			ErrorLog.ErrorDebug("MS3-MsPayVerifyAsync=" + refresh);

			MsPayVerifyResult msPayVerifyResult = new MsPayVerifyResult();

			var json = JsonObject.Parse(refresh);

			msPayVerifyResult.ResCode = json["code"].GetString();

            // OrderId and Status are read only when code is the string "0". Any other code returns
            // a result whose ResCode alone is set.
            if (msPayVerifyResult.ResCode == "0")
            {
                var jsonData = json["data"].GetObject();

                if (jsonData != null)
                {
                    msPayVerifyResult.OrderId = jsonData["orderId"].GetString();
                    msPayVerifyResult.Status = jsonData["status"].GetString();
                }
            }
            return msPayVerifyResult;
		}
	}
}
