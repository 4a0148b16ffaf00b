// PLACEHOLDER
namespace DallaRex.UI { public class FrmCommunity : System.Windows.Forms.Form { public FrmCommunity(string url) { }  } }
