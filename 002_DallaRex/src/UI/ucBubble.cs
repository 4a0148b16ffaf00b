// PLACEHOLDER
namespace DallaRex.UI { public class ucBubble : System.Windows.Forms.UserControl { } }
