using JalviTo.Module.Assi.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The community page in the MDI host; the page calls the SDK through window.external, and
    /// closing the window closes the host.
    /// </summary>
    public class FrmCommunity : Form
    {
        private readonly ExtendedWebBrowser webBrowser;

        public string WebUrl { get; }

        public FrmCommunity(string url)
        {
            WebUrl = url;
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Size = new Size(800, 600);
            webBrowser = new ExtendedWebBrowser
            {
                Dock = DockStyle.Fill,
                ScriptErrorsSuppressed = true,
                ObjectForScripting = new ExchangeManager()
            };
            Controls.Add(webBrowser);
            Load += (s, e) =>
            {
                Location = Point.Empty;
                FormShow.SizeMdi(Size);
                webBrowser.Navigate(WebUrl);
            };
            FormClosed += (s, e) => FormShow.CloseMdi();
        }
    }
}
