/*
 * Shows a third-party sign-in page in an embedded browser inside the MDI host. The page's script
 * reaches this form through a ThirdLoginExchangeManager holding it, reporting the outcome through
 * OnThirdLoginResult and closing it through CloseWebbrowser. Success raises the SDK's
 * login-complete event with the current token; failure only shows a notice.
 */
using DallaRex.Result;
using DallaRex.Utils;
using JalviTo.Module.Assi.Controls;
using JalviTo.Module.Assi.Other;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// A third-party sign-in page. The page reports its result through
    /// ThirdLoginExchangeManager.notify.
    /// </summary>
    public class FrmThirdLogin : Form
    {
        private ExtendedWebBrowser webBrowser;

        private Label lblNotice;

        public FrmThirdLogin(string url)
        {
            LanguageInfo.GetLanguage(LanguageInfo.IntLanguage());
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(800, 600);
            Button btnClose = new Button { Text = "X", Dock = DockStyle.Top, Height = 26 };
            lblNotice = new Label { ForeColor = Color.Orange, Dock = DockStyle.Top, Height = 20, Visible = false };
            webBrowser = new ExtendedWebBrowser { Dock = DockStyle.Fill };
            // Scripts on the loaded page can call into this object, which is how the page reaches
            // this form.
            webBrowser.ObjectForScripting = new ThirdLoginExchangeManager(this);
            btnClose.Click += (sender, e) => FormShow.CloseMdi();
            // Docked controls are laid out from the last added, so btnClose takes the top edge,
            // lblNotice sits under it, and the browser fills what remains.
            Controls.Add(webBrowser);
            Controls.Add(lblNotice);
            Controls.Add(btnClose);
            Load += (sender, e) =>
            {
                Left = 0;
                Top = 0;
                FormShow.SizeMdi(Size);
                webBrowser.Navigate(url);
            };
        }

        public void OnThirdLoginResult(bool succeeded)
        {
            if (succeeded)
            {
                // The token comes from ApplicationManager, not from the page.
                ApplicationManager.FireLoginCompleteEvents(new LoginResult { Result = "success", Token = ApplicationManager.Token });
            }
            else
            {
                lblNotice.Text = LanguageInfo.NoticeInfo002;
                lblNotice.Visible = true;
            }
        }

        public void CloseWebbrowser()
        {
            Close();
        }
    }
}
