/*
 * Login form built in code, offering account sign-in, sign-up, guest access and third-party
 * buttons that load after the form appears. Every successful path ends in the shared SignInAsync,
 * which saves the credentials through UserInfo, closes the form and raises the login-complete
 * event. A failed step only shows a message in lblNotice and leaves the form open. Sign-up
 * registers first and then signs in with the same entries. The guest path gets an account from the
 * server, puts it in the text boxes and signs in with it.
 */
using DallaRex.Interface;
using DallaRex.Service;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The login window shown when no account is saved: sign in, sign up, guest, and the
    /// third-party ways.
    /// </summary>
    public class FrmRegistry : Form
    {
        private TextBox txtAccount;

        private TextBox txtPassword;

        private Button btnLogin;

        private Button btnSignUp;

        private Button btnVisitor;

        private Button btnClose;

        private Label lblNotice;

        private Label lblOther;

        private Panel panelThird;

        public FrmRegistry()
        {
            // Loads the texts for the current language before the captions below read them.
            LanguageInfo.GetLanguage(LanguageInfo.IntLanguage());
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.White;
            ClientSize = new Size(500, 400);
            Text = LanguageInfo.Login;
            Label lblAccount = new Label { Text = LanguageInfo.UserName, Location = new Point(30, 40), Size = new Size(120, 20) };
            txtAccount = new TextBox { Name = "txtAccount", Location = new Point(150, 38), Size = new Size(300, 20) };
            Label lblPassword = new Label { Text = LanguageInfo.Password, Location = new Point(30, 80), Size = new Size(120, 20) };
            txtPassword = new TextBox { Name = "txtPassword", Location = new Point(150, 78), Size = new Size(300, 20), UseSystemPasswordChar = true };
            btnLogin = new Button { Name = "btnLogin", Text = LanguageInfo.Login, Location = new Point(30, 120), Size = new Size(440, 36) };
            btnSignUp = new Button { Name = "btnSignUp", Text = LanguageInfo.SignUp, Location = new Point(30, 166), Size = new Size(215, 32) };
            btnVisitor = new Button { Name = "btnVisitor", Text = LanguageInfo.Visitor, Location = new Point(255, 166), Size = new Size(215, 32) };
            btnClose = new Button { Name = "btnClose", Text = "X", Location = new Point(465, 5), Size = new Size(30, 26) };
            lblNotice = new Label { Name = "lblNotice", ForeColor = Color.Orange, Location = new Point(30, 206), Size = new Size(440, 20), Visible = false };
            lblOther = new Label { Text = LanguageInfo.OtherLogin, Location = new Point(30, 236), Size = new Size(440, 20), TextAlign = ContentAlignment.MiddleCenter };
            // Filled on load by ThirdLogin.GetThirdWay, and left empty if the language request
            // fails.
            panelThird = new Panel { Name = "panelThird", Location = new Point(0, 256), Size = new Size(500, 90) };
            btnLogin.Click += btnLogin_Click;
            btnSignUp.Click += btnSignUp_Click;
            btnVisitor.Click += btnVisitor_Click;
            btnClose.Click += (sender, e) => FormShow.CloseMdi();
            Controls.AddRange(new Control[] { lblAccount, txtAccount, lblPassword, txtPassword, btnLogin, btnSignUp, btnVisitor, btnClose, lblNotice, lblOther, panelThird });
            Load += FrmRegistry_Load;
        }

        private async void FrmRegistry_Load(object sender, EventArgs e)
        {
            // FrmEmail, opened from here, lays itself out by this scaling.
            SetWindow.WinScaling = SetWindow.GetWinScaling(this);
            // The form sits at the origin of its MDI host, which takes the form's size.
            Left = 0;
            Top = 0;
            FormShow.SizeMdi(Size);
            try
            {
                // The third-party ways come with the language reply, which GetThirdWay reads.
                await LoginService.LanAsync(LanguageInfo.IntLanguage());
                ThirdLogin.GetThirdWay(panelThird);
            }
            catch (Exception ex)
            {
                // The failure is only logged, so account, sign-up and guest login keep working
                // without the third-party buttons.
                ErrorLog.ErrorInfo(ex, "GetThirdWay");
            }
        }

        /// <summary>
        /// Checks only that each field is non-empty, account first, so with both empty only the
        /// account message shows; whitespace-only text passes.
        /// </summary>
        private bool CheckInput()
        {
            if (string.IsNullOrEmpty(txtAccount.Text))
            {
                NoticeOption(LanguageInfo.NoticeInfo001);
                return false;
            }
            if (string.IsNullOrEmpty(txtPassword.Text))
            {
                NoticeOption(LanguageInfo.NoticeInfo003);
                return false;
            }
            return true;
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            // The && keeps a failed input check from reaching the server, where CheckInput has
            // already set its own message, so NoticeInfo002 appears only for a rejected sign-in.
            if (CheckInput() && !await SignInAsync(this, txtAccount.Text, txtPassword.Text))
            {
                NoticeOption(LanguageInfo.NoticeInfo002);
            }
        }

        private async void btnSignUp_Click(object sender, EventArgs e)
        {
            if (!CheckInput())
            {
                return;
            }
            // The entries are read into locals on the UI thread because the lambda below runs on a
            // pool thread; the same values are reused for the sign-in that follows.
            string account = txtAccount.Text;
            string password = txtPassword.Text;
            ConfirmResult result = await Task.Run(() => ILogin.RegistryAsync(account, password));
            // Any IsComplete other than 1 counts as a failed registration, and the sign-in is only
            // tried after a successful one.
            if (result.IsComplete != 1)
            {
                NoticeOption(LanguageInfo.NoticeInfo009);
            }
            else if (!await SignInAsync(this, account, password))
            {
                NoticeOption(LanguageInfo.NoticeInfo002);
            }
        }

        private async void btnVisitor_Click(object sender, EventArgs e)
        {
            Guest guest = await Task.Run(() => ILogin.GuestAsync());
            if (guest.IsComplete != 1)
            {
                NoticeOption(LanguageInfo.NoticeInfo011);
                return;
            }
            // The guest credentials stay in the boxes, so after a failed sign-in the login button
            // can retry with them.
            txtAccount.Text = guest.Account;
            txtPassword.Text = guest.Password;
            if (!await SignInAsync(this, guest.Account, guest.Password))
            {
                NoticeOption(LanguageInfo.NoticeInfo002);
            }
        }

        private void NoticeOption(string desc)
        {
            lblNotice.Text = desc;
            lblNotice.Visible = true;
        }

        /// <summary>
        /// Signs in; on success saves the account, closes the login form and raises the login.
        /// </summary>
        internal static async Task<bool> SignInAsync(Form form, string account, string password)
        {
            // Runs on a pool thread; a result other than exactly "success" leaves the form and the
            // stored account untouched.
            SignIn result = await Task.Run(() => ILogin.SignInAsync(account, password));
            if (result.Result != "success")
            {
                return false;
            }
            UserInfo.Instance.Account = account;
            UserInfo.Instance.Password = password;
            UserInfo.Instance.BindPhone = result.BindPhone;
            UserInfo.Instance.BindEmail = result.BindEmail;
            // The account is saved before the form closes and the event fires, so login handlers
            // already find it stored.
            UserInfo.Instance.SaveXml();
            form.Close();
            ApplicationManager.FireLoginCompleteEvents(result.convertLoginResult());
            return true;
        }
    }
}
