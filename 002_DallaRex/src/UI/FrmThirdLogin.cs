// PLACEHOLDER
namespace DallaRex.UI { public class FrmThirdLogin : System.Windows.Forms.Form { public FrmThirdLogin(string url) { } public void OnThirdLoginResult(bool b) { } public void CloseWebbrowser() { } } }
