using JalviTo.Module.Assi.Controls;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// A page window shown as a dialog: its caller sets FormType, WebUrl and the size before
    /// ShowDialog; the page opens when the window loads.
    /// </summary>
    public class FrmUI : Form
    {
        private readonly ExtendedWebBrowser webBrowser;

        public string FormType { get; set; }

        public string WebUrl { get; set; }

        public FrmUI()
        {
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            webBrowser = new ExtendedWebBrowser
            {
                Dock = DockStyle.Fill,
                ScriptErrorsSuppressed = true,
                ObjectForScripting = new ExchangeManager()
            };
            Controls.Add(webBrowser);
            Load += (s, e) => webBrowser.Navigate(WebUrl);
        }
    }
}
