// PLACEHOLDER
namespace DallaRex.UI { public class FormBaduAd : System.Windows.Forms.Form { public FormBaduAd(string url) { }  } }
