using DallaRex.Service;

namespace DallaRex.UI
{
    /// <summary>
    /// The store page of one goods: the payment URL filled with the goods, region, language and
    /// token.
    /// </summary>
    public class FrmPay : FrmWeb
    {
        public FrmPay(string goodsKey, string comment, string callback, string isOnlyMsPay)
            : base(UrlInvariant.PaymentUrl.Replace("{GOODSKEY}", goodsKey).Replace("{REGION}", ApplicationManager.Region)
                  .Replace("{LANGUAGE}", ApplicationManager.Language).Replace("{TOKEN}", ApplicationManager.Token))
        {
        }
    }
}
