using JalviTo.Module.Assi.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// A store page in the MDI host. The page calls the SDK through window.external; closing the
    /// window closes the host and raises PayWindowCloseEvents.
    /// </summary>
    public class FrmWeb : Form
    {
        private readonly ExtendedWebBrowser webBrowser;

        public string WebUrl { get; }

        public FrmWeb(string url)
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
            FormClosed += (s, e) =>
            {
                FormShow.CloseMdi();
                ApplicationManager.FirePayWindowCloseEvents();
            };
        }
    }
}
