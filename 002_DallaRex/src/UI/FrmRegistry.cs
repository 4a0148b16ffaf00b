// PLACEHOLDER
namespace DallaRex.UI { public class FrmRegistry : System.Windows.Forms.Form { public FrmRegistry() { }  } }
