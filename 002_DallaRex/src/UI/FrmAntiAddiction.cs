// PLACEHOLDER
namespace DallaRex.UI { public class FrmAntiAddiction : System.Windows.Forms.Form { public FrmAntiAddiction(DallaRex.Result.LoginResult result, bool isMinor) { }  } }
