// PLACEHOLDER
namespace DallaRex.UI { public class FrmUI : System.Windows.Forms.Form { public FrmUI() { } public string FormType { get; set; } public string WebUrl { get; set; } } }
