/*
 * Each test calls Run, which on the UI thread resets the saved account file and
 * ApplicationManager's static settings, optionally registers the saved account, and hooks the
 * login event. Run then starts Drive with the test's steps before ApplicationManager.OpenMgLogin
 * opens the modal window, so the steps find windows in Application.OpenForms, fill text boxes and
 * click buttons while that window's loop runs. Drive waits for the test's done condition, and
 * however the steps end it closes the host MDI form, which lets OpenMgLogin return. Verification
 * codes are read back from PlatformServer.Codes, keyed by where they were sent.
 */
using DallaRex.Interface;
using DallaRex.Result;
using DallaRex.UI;
using DallaRex.Utils;
using Stubs.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace DallaRex.Tests
{
    /// <summary>
    /// The login windows opened by OpenMgLogin, driven as a player would: fill the boxes, click.
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// Used both to register accounts and as the saved password.
        /// </summary>
        private const string Password = "secret-123";

        [Fact]
        public void RegisterThenSignInRaisesLogin()
        {
            // A unique name keeps repeated runs from clashing with accounts the server already
            // holds.
            string account = NewName("reg");
            List<LoginResult> logins = Run(0, null, async () =>
            {
                Form f = await Window<FrmRegistry>();
                Type(f, "txtAccount", account);
                Type(f, "txtPassword", Password);
                Click(f, "btnSignUp");
            });

            Assert.Equal(account, logins.Single().UserName);
            // Reloads the file from disk, proving that the sign-up saved both the account and the
            // password.
            UserInfo.Instance.ReadXml();
            Assert.Equal(account, UserInfo.Instance.Account);
            Assert.Equal(Password, UserInfo.Instance.Password);
        }

        [Fact]
        public void SecondLoginEntersWithSavedAccount()
        {
            string account = NewName("saved");
            List<LoginResult> logins = Run(0, account, async () =>
            {
                Form f = await Window<FrmSecondLogin>();
                Assert.Equal(account, Find<Label>(f, "lblAccount").Text);
                Click(f, "btnEnterGame");
            });

            Assert.Equal(account, logins.Single().UserName);
            // The login also sets ApplicationManager's current user to the one signed in.
            Assert.Equal(logins[0].UserId, ApplicationManager.UserId);
        }

        [Fact]
        public void PhoneLoginWithCode()
        {
            // An 8-digit random suffix gives an 11-digit number such as 13912345678.
            string phone = "139" + new Random().Next(10000000, 99999999);
            string sentTo = null;
            List<LoginResult> logins = Run(0, null, async () =>
            {
                Form f = await Window<FrmRegistry>();
                PictureBox phoneWay = null;
                // Polled because the picture for this login method may appear after the form does.
                await Platform.Until(() => (phoneWay = f.Controls.Find("pic0", true).OfType<PictureBox>().FirstOrDefault()) != null);
                // A PictureBox has no PerformClick, so its protected OnClick is invoked.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(phoneWay, new object[] { EventArgs.Empty });

                Form email = await Window<FrmEmail>();
                // The code button counts down on the UI thread: with the check on, a change from
                // another thread would throw.
                bool check = Control.CheckForIllegalCrossThreadCalls;
                Control.CheckForIllegalCrossThreadCalls = true;
                try
                {
                    sentTo = await SendCode(email, phone);
                    // A tick of the countdown has reached the button; with the check on, that
                    // update must have come on the UI thread.
                    await Platform.Until(() => Find<Button>(email, "btnCode").Text == "59s");
                    Assert.True(Control.CheckForIllegalCrossThreadCalls);
                }
                finally
                {
                    Control.CheckForIllegalCrossThreadCalls = check;
                }
                Type(email, "txtPassword", PlatformServer.Codes[sentTo]);
                Click(email, "btnBindAndLogin");
            });

            Assert.Equal(sentTo, logins.Single().UserName);
        }

        [Fact]
        public async Task BindEmailFromSecondLogin()
        {
            string account = NewName("bind");
            string address = account + "@example.com";
            List<LoginResult> logins = Run(0, account, async () =>
            {
                Form f = await Window<FrmSecondLogin>();
                Click(f, "btnBindEmail");
                Form email = await Window<FrmEmail>();
                Type(email, "txtPassword", PlatformServer.Codes[await SendCode(email, address)]);
                Click(email, "btnBindAndLogin");
            });

            Assert.Equal(account, logins.Single().UserName);
            // A fresh sign-in shows that the server stored the bound address.
            Assert.Equal(address, (await ILogin.SignInAsync(account, Password)).BindEmail);
        }

        [Fact]
        public void BoundButNotSignedInKeepsTheFormWithItsNotice()
        {
            string account = NewName("nosign");
            Form email = null;
            List<LoginResult> logins = Run(0, account, async () =>
            {
                Form f = await Window<FrmSecondLogin>();
                f.Close();
                // The saved password no longer signs in (changed elsewhere) once the binding is done.
                email = new FrmEmail(true, false, account, "changed-pass") { MdiParent = FormShow.frmMdi };
                email.Show();
                Type(email, "txtPassword", PlatformServer.Codes[await SendCode(email, account + "@example.com")]);
                Click(email, "btnBindAndLogin");
                await Platform.Until(() => Find<Label>(email, "lblNotice").Text == LanguageInfo.NoticeInfo002);
                Assert.False(email.IsDisposed);
                Assert.True(email.Visible);
            }, () => true);

            Assert.Empty(logins);
        }

        [Theory]
        [InlineData("110101200801011234", true)]
        [InlineData("110101201506151234", false)]
        public void RealNameCheckLetsAdultsInAndClosesGameForMinors(string idNumber, bool adult)
        {
            string account = NewName("cert");
            List<string> closeGame = new List<string>();
            EventHandler<string> onClose = (s, e) => closeGame.Add(e);
            ApplicationManager.AntiAddictionCloseGameEvent += onClose;
            ApplicationManager.AntiAdditionCloseGame = 1;
            try
            {
                List<LoginResult> logins = Run(1, null, async () =>
                {
                    Form f = await Window<FrmRegistry>();
                    Type(f, "txtAccount", account);
                    Type(f, "txtPassword", Password);
                    Click(f, "btnSignUp");
                    Form cert = await Window<FrmAntiAddiction>();
                    Type(cert, "txtName", "Li Lei");
                    Type(cert, "txtCard", idNumber);
                    Click(cert, "btnSubmit");
                    if (!adult)
                    {
                        await Platform.Until(() => Find<Panel>(cert, "panelMinority").Visible);
                        Click(cert, "btnConfirm");
                    }
                }, adult ? (Func<bool>)null : () => closeGame.Count > 0);

                // An adult gives one login and no close; a minor gives no login and one close.
                Assert.Equal(adult ? 1 : 0, logins.Count);
                Assert.Equal(adult ? 0 : 1, closeGame.Count);
            }
            finally
            {
                ApplicationManager.AntiAddictionCloseGameEvent -= onClose;
            }
        }

        [Fact]
        public void EmptyAccountShowsNoticeAndNoLogin()
        {
            List<LoginResult> logins = Run(0, null, async () =>
            {
                Form f = await Window<FrmRegistry>();
                Type(f, "txtPassword", Password);
                Click(f, "btnLogin");
                Label notice = Find<Label>(f, "lblNotice");
                Assert.True(notice.Visible);
                Assert.Equal(LanguageInfo.NoticeInfo001, notice.Text);
                Click(f, "btnClose");
            }, () => FormShow.frmMdi == null);

            Assert.Empty(logins);
        }

        /// <summary>
        /// Saves the account (registered first) or none, opens the login window with the steps
        /// driving it, and returns the logins raised until done (by default the first login).
        /// </summary>
        private static List<LoginResult> Run(int antiAddition, string savedAccount, Func<Task> steps, Func<bool> done = null)
        {
            List<LoginResult> logins = new List<LoginResult>();
            EventHandler<LoginResult> onLogin = (s, e) => logins.Add(e);
            // By default, done at the first login raised.
            done = done ?? (() => logins.Count > 0);
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                ApplicationManager.AntiAddition = antiAddition;
                if (savedAccount != null)
                {
                    // Registered first so that the saved password below actually signs in.
                    await ILogin.RegistryAsync(savedAccount, Password);
                }
                UserInfo.Instance.Account = savedAccount ?? "";
                UserInfo.Instance.Password = savedAccount == null ? "" : Password;
                UserInfo.Instance.BindEmail = UserInfo.Instance.BindPhone = "";
                // Binds are cleared and the file rewritten, so no earlier test's account carries
                // over.
                UserInfo.Instance.SaveXml();
                ApplicationManager.LoginCompleteEvents += onLogin;
                try
                {
                    // Started first so its awaits are pending before OpenMgLogin's modal window
                    // takes over the loop; awaited afterwards to rethrow any failure in the steps.
                    Task drive = Drive(steps, done);
                    ApplicationManager.OpenMgLogin();
                    await drive;
                }
                finally
                {
                    ApplicationManager.LoginCompleteEvents -= onLogin;
                }
            });
            return logins;
        }

        // The login window is modal: the steps run inside its loop; a failure closes it.
        private static async Task Drive(Func<Task> steps, Func<bool> done)
        {
            try
            {
                await steps();
                await Platform.Until(done);
            }
            finally
            {
                // Runs on failure too, so OpenMgLogin always gets to return.
                FormShow.CloseMdi();
            }
        }

        // Asks the form for a code and waits for its "code sent" notice; returns where it went.
        private static async Task<string> SendCode(Form email, string target)
        {
            Type(email, "txtName", target);
            Click(email, "btnCode");
            await Platform.Until(() => Find<Label>(email, "lblNotice").Text == LanguageInfo.NoticeInfo006);
            // A key is the target itself or ends in "-" plus the target; Single fails unless
            // exactly one code matches.
            return PlatformServer.Codes.Keys.Single(k => k == target || k.EndsWith("-" + target));
        }

        private static async Task<Form> Window<T>() where T : Form
        {
            Form form = null;
            // The first shown, undisposed window of type T, captured inside the predicate.
            await Platform.Until(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => !f.IsDisposed && f.Visible)) != null);
            return form;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls; the cast fails if the named control is of another type.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void Type(Form form, string name, string text)
        {
            // Setting Text raises TextChanged as typing would, but no key events.
            Find<TextBox>(form, name).Text = text;
        }

        private static void Click(Form form, string name)
        {
            // PerformClick does nothing when the button cannot be selected, for example when it is
            // disabled or hidden.
            Find<Button>(form, name).PerformClick();
        }

        private static string NewName(string prefix)
        {
            // The prefix plus 8 hex digits, such as "reg3f9a1c2b".
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }
}
