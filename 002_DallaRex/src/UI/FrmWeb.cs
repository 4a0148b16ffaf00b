// PLACEHOLDER
namespace DallaRex.UI { public class FrmWeb : System.Windows.Forms.Form { public FrmWeb(string url) { }  } }
