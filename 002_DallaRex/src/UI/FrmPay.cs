// PLACEHOLDER
namespace DallaRex.UI { public class FrmPay : System.Windows.Forms.Form { public FrmPay(string goodsKey, string comment, string callback, string isOnlyMsPay) { }  } }
