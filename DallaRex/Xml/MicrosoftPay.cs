/*
 * Carries the fields XmlParse.ParseMicrosoftPay reads from a payment reply, and converts them into
 * a PayResult for callers.
 */
using DallaRex.Result;

namespace DallaRex.Xml
{
    class MicrosoftPay
    {
		// 返回的结果
		internal int IsComplete { get; set; }

		internal string Result { get; set; }

		internal string ProductId { get; set; }
		internal string GoodsKey { get; set; }

		internal string OrderKey { get; set; }

		internal string ErrorMsg { get; set; }

		internal string Amount { get; set; }

		internal string Comment { get; set; }

		internal string CallbackId { get; set; }

		internal string CurrencyCode { get; set; }

		internal string MsGoodsKeyJson { get; set; }

		internal string Description { get; set; }

		internal string NotifyUrl { get; set; }

		internal string ReturnUrl { get; set; }

		internal string SecretKey { get; set; }

		internal string TransactionId { get; set; }

		/// <summary>
		/// Read by convertPaymentResult, where the value 1 turns the result into a success.
		/// </summary>
		internal int nofityFlag { get; set; }

		internal string MsAppKeyVerify { get; set; }

		/// <summary>
		/// Copies Comment, OrderKey, Amount and GoodsKey into the new PayResult. Result and
		/// IsComplete are set to "success" and 1 only when nofityFlag is 1; otherwise they keep
		/// PayResult's defaults.
		/// </summary>
		internal PayResult convertPaymentResult()
        {
			PayResult pay = new PayResult
			{
				Comment = Comment,
				OrderKey = OrderKey,
				Amount = Amount
			};
			if (nofityFlag == 1)
			{
				pay.Result = "success";
				pay.IsComplete = 1;
			}
			pay.GoodsKey = GoodsKey;
			return pay;
		}
    }
}
