/*
 * Builds a borderless login window for the account saved in UserInfo.Instance and wires its
 * buttons. Entering the game signs in through FrmRegistry and stays open if that fails. Switching
 * closes this window and opens a new FrmRegistry. Binding first signs the saved account in through
 * ILogin and then hands over to FrmEmail. Switching and binding both close this window before
 * showing their next form under FormShow.frmMdi. A failed sign-in only reveals lblNotice. The
 * window places and sizes itself in the MDI host when it loads.
 */
using DallaRex.Interface;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The login window shown for a saved account: enter the game with it, switch account, or
    /// bind a phone or email to it.
    /// </summary>
    public class FrmSecondLogin : Form
    {
        private Label lblAccount;

        private Label lblNotice;

        private Button btnEnterGame;

        private Button btnSwitch;

        private Button btnBindPhone;

        private Button btnBindEmail;

        private Button btnClose;

        public FrmSecondLogin()
        {
            // Every caption set below is read from LanguageInfo after this call, so the call stays
            // first.
            LanguageInfo.GetLanguage(LanguageInfo.IntLanguage());
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.White;
            ClientSize = new Size(500, 300);
            Text = LanguageInfo.NormalLogin;
            // Shows the saved account name, read once here; the label does not follow later
            // changes to UserInfo.
            lblAccount = new Label { Name = "lblAccount", Text = UserInfo.Instance.Account, Location = new Point(30, 40), Size = new Size(440, 24), TextAlign = ContentAlignment.MiddleCenter };
            btnEnterGame = new Button { Name = "btnEnterGame", Text = LanguageInfo.EnterGame, Location = new Point(30, 80), Size = new Size(440, 36) };
            btnSwitch = new Button { Name = "btnSwitch", Text = LanguageInfo.SwitchAccount, Location = new Point(30, 126), Size = new Size(440, 32) };
            Label lblBind = new Label { Text = LanguageInfo.BindNotice, Location = new Point(30, 170), Size = new Size(440, 20) };
            btnBindPhone = new Button { Name = "btnBindPhone", Text = LanguageInfo.BindPhon, Location = new Point(30, 196), Size = new Size(215, 32) };
            btnBindEmail = new Button { Name = "btnBindEmail", Text = LanguageInfo.BindEmail, Location = new Point(255, 196), Size = new Size(215, 32) };
            // With FormBorderStyle.None there is no system caption or close box, so this small
            // button at the top-right corner is the only way to close from the window.
            btnClose = new Button { Name = "btnClose", Text = "X", Location = new Point(465, 5), Size = new Size(30, 26) };
            // Stays hidden until a sign-in attempt fails.
            lblNotice = new Label { Name = "lblNotice", ForeColor = Color.Orange, Location = new Point(30, 240), Size = new Size(440, 20), Visible = false };
            // A binding the account already has is not offered again.
            btnBindPhone.Visible = string.IsNullOrEmpty(UserInfo.Instance.BindPhone);
            btnBindEmail.Visible = string.IsNullOrEmpty(UserInfo.Instance.BindEmail);
            btnEnterGame.Click += btnEnterGame_Click;
            btnSwitch.Click += btnSwitch_Click;
            // The flag tells BindAsync which binding to open: false for phone, true for email.
            btnBindPhone.Click += (sender, e) => BindAsync(false);
            btnBindEmail.Click += (sender, e) => BindAsync(true);
            btnClose.Click += (sender, e) => FormShow.CloseMdi();
            Controls.AddRange(new Control[] { lblAccount, btnEnterGame, btnSwitch, lblBind, btnBindPhone, btnBindEmail, btnClose, lblNotice });
            // Placement waits for Load, when the form is about to be shown inside the MDI host.
            Load += FrmSecondLogin_Load;
        }

        private void FrmSecondLogin_Load(object sender, EventArgs e)
        {
            // FrmEmail, opened from here, lays itself out by this scaling.
            SetWindow.WinScaling = SetWindow.GetWinScaling(this);
            // Pins the window to the top-left corner of the host; SizeMdi is then handed this
            // window's full size.
            Left = 0;
            Top = 0;
            FormShow.SizeMdi(Size);
        }

        private async void btnEnterGame_Click(object sender, EventArgs e)
        {
            // Only the false result is handled here; on success this handler does nothing further.
            if (!await FrmRegistry.SignInAsync(this, UserInfo.Instance.Account, UserInfo.Instance.Password))
            {
                lblNotice.Text = LanguageInfo.NoticeInfo002;
                lblNotice.Visible = true;
            }
        }

        private void btnSwitch_Click(object sender, EventArgs e)
        {
            // This window closes before the registry window opens, so the two are never shown
            // together.
            Close();
            new FrmRegistry
            {
                MdiParent = FormShow.frmMdi
            }.Show();
        }

        private async void BindAsync(bool isMail)
        {
            // The binding goes to the signed-in account, so the saved account signs in first;
            // FrmEmail signs in again and raises the login once the binding succeeds.
            string account = UserInfo.Instance.Account;
            string password = UserInfo.Instance.Password;
            // The sign-in runs on a pool thread. The await resumes on the UI thread, which is what
            // lets the lines below touch lblNotice and open forms.
            SignIn result = await Task.Run(() => ILogin.SignInAsync(account, password));
            // Only the exact string "success" counts. Any other value, including a different
            // letter case, shows the notice and keeps this window open.
            if (result.Result != "success")
            {
                lblNotice.Text = LanguageInfo.NoticeInfo002;
                lblNotice.Visible = true;
                return;
            }
            Close();
            // The account and password captured before the await are the ones passed on, so
            // FrmEmail signs in with the same credentials checked above.
            new FrmEmail(isMail, false, account, password)
            {
                MdiParent = FormShow.frmMdi
            }.Show();
        }
    }
}
