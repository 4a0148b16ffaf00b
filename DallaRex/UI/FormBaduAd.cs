using JalviTo.Module.Assi.Controls;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The ad's landing page in a plain browser window.
    /// </summary>
    public class FormBaduAd : Form
    {
        private ExtendedWebBrowser webBrowser;

        public FormBaduAd(string url)
        {
            webBrowser = new ExtendedWebBrowser();
            webBrowser.Dock = DockStyle.Fill;
            Controls.Add(webBrowser);
            webBrowser.Navigate(url);
        }
    }
}
