// PLACEHOLDER
namespace DallaRex.UI { public class FrmBubble : System.Windows.Forms.Form { public FrmBubble() { }  } }
