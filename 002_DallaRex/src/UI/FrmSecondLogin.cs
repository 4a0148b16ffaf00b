// PLACEHOLDER
namespace DallaRex.UI { public class FrmSecondLogin : System.Windows.Forms.Form { public FrmSecondLogin() { }  } }
