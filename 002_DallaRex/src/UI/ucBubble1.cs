// PLACEHOLDER
namespace DallaRex.UI { public class ucBubble1 : System.Windows.Forms.UserControl { } }
