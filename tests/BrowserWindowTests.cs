/*
 * Exercises the browser window frmMain, the third-party login form and the toast-advert child
 * process. The UI tests run on the UI thread through Platform.OnUiThread and reach handlers that
 * have no public trigger, such as form closing, a hotkey message and a tray double click, by
 * calling them directly or through reflection. The toast test starts ToastChild.exe under mono
 * with a fake xdg-open placed first on PATH, then reads both the child's exit code and what the
 * opener was asked to open.
 */
using DallaRex.Result;
using DallaRex.UI;
using DallaRex.Utils;
using JalviTo.Module.Assi.Controls;
using JalviTo.Module.Assi.Other;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace DallaRex.Tests
{
    public class BrowserWindowTests
    {
        [Fact]
        public void BrowserWindowShowsCentredAndClosingOnlyHidesIt()
        {
            Platform.Start();
            Platform.OnUiThread(async () =>
            {
                frmMain main = new frmMain();
                main.SetSizeAndCenterScreen(400, 300);
                // Started first because ShowEx(true) does not return until the window is closed;
                // it polls until the window is visible, then closes it.
                Task close = CloseWhenShown(main);
                // As a dialog first: Mono's ShowDialog disables every open form, this one too
                // once it has been shown, and a disabled form ignores Close.
                main.ShowEx(true); // returns once closing has hidden it
                await close;

                main.ShowEx();
                main.LoadUrl("about:blank");
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                // Centred on the primary screen: a 1920x1080 screen gives (760, 390, 400, 300).
                Assert.Equal(new Rectangle((screen.Width - 400) / 2, (screen.Height - 300) / 2, 400, 300), main.Bounds);
                // The page's window.external: this window has no third-party sign-in to tell.
                ((ThirdLoginExchangeManager)main.getWebview().ObjectForScripting).notify("success");
                main.Close();
                // Close leaves the form alive but hidden, so ShowEx can bring the same instance
                // back.
                Assert.False(main.Visible);
                Assert.False(main.IsDisposed);
                main.ShowEx();
                Assert.True(main.Visible);

                // Windows shutting down, or the application exiting, closes it for real.
                FormClosingEventArgs exit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
                // The handler is called directly, so the form is not really closed and only
                // whether it sets Cancel is checked.
                typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { exit });
                Assert.False(exit.Cancel);
            });
        }

        [Fact]
        public void HotkeyMinimizesAndTrayDoubleClickRestores()
        {
            Platform.Start();
            Platform.OnUiThread(async () =>
            {
                // A game registers the hotkey on the window's handle. (Under Xvfb no window manager
                // iconifies a shown window, so the message comes before the window is shown.)
                frmMain main = new frmMain();
                Message hotkey = Message.Create(main.Handle, 0x0312, (IntPtr)100, IntPtr.Zero); // WM_HOTKEY, id 100
                // Delivers the message to the form's window procedure as if the system had sent
                // it.
                main.WindowTarget.OnMessage(ref hotkey);
                Assert.Equal(FormWindowState.Minimized, main.WindowState);

                // The tray raises its double click from the shell's messages; no public path does.
                NotifyIcon tray = (NotifyIcon)typeof(frmMain).GetField("notifyIcon1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                typeof(NotifyIcon).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tray, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
                Assert.Equal(FormWindowState.Normal, main.WindowState);
                Assert.True(main.Visible);
                // Restoring brings the window back to normal and shows it again, while the tray
                // icon is hidden.
                Assert.False(tray.Visible);
            });
        }

        [Fact]
        public void PageNotifyReachesTheThirdLoginForm()
        {
            List<LoginResult> logins = new List<LoginResult>();
            EventHandler<LoginResult> onLogin = (s, e) => logins.Add(e);
            Platform.OnUiThread(async () =>
            {
                await Platform.SetupAsync();
                // Set to 0, which in LoginTests' runs brings no real-name form between a
                // successful sign-in and the login event.
                ApplicationManager.AntiAddition = 0;
                // The event is static, so the handler is removed in finally to keep it out of
                // later tests.
                ApplicationManager.LoginCompleteEvents += onLogin;
                try
                {
                    FrmThirdLogin form = new FrmThirdLogin("about:blank");
                    form.Show();
                    // What the page calls as window.external.notify
                    ThirdLoginExchangeManager external = (ThirdLoginExchangeManager)form.Controls.OfType<ExtendedWebBrowser>().Single().ObjectForScripting;

                    external.notify("denied");
                    Label notice = form.Controls.OfType<Label>().Single();
                    Assert.True(notice.Visible);
                    Assert.Equal(LanguageInfo.NoticeInfo002, notice.Text);
                    // A denied answer shows the notice but raises no login.
                    Assert.Empty(logins);

                    external.notify("success");
                    Assert.Equal(ApplicationManager.Token, logins.Single().Token);
                    // Success raises one login carrying the current token and disposes the form.
                    Assert.True(form.IsDisposed);
                }
                finally
                {
                    ApplicationManager.LoginCompleteEvents -= onLogin;
                }
            });
        }

        [Fact]
        public async Task ToastAdLaunchesTheAdUrlAndEndsTheProcess()
        {
            // A fake desktop opener first on the child's PATH records what it is asked to open.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "toast-" + Guid.NewGuid().ToString("N"))).FullName;
            string opened = Path.Combine(dir, "opened");
            // The script appends its first argument as a line to the record file.
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
            // The script must be executable to be found on PATH.
            Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();

            // The child exits with 0, and the opener receives only the URL that precedes the first
            // '|'.
            Assert.Equal(0, RunToastAd(dir, "mgadurl=http://127.0.0.1/ad?id=7|7|Summer"));
            // The opener can still be running after the child exits, so the record file is polled
            // for.
            await Platform.Until(() => File.Exists(opened) && File.ReadAllText(opened).Length > 0);
            Assert.Equal("http://127.0.0.1/ad?id=7", File.ReadAllText(opened).Trim());

            Assert.Equal(3, RunToastAd(dir, "action=open")); // 3: ToastAd returned
            // Still one line: the second run opened nothing.
            Assert.Single(File.ReadAllLines(opened));
            Directory.Delete(dir, true);
        }

        private static int RunToastAd(string path, string args)
        {
            // The arguments are quoted as one argument; ToastChild.exe is expected in the test's
            // base directory.
            ProcessStartInfo start = new ProcessStartInfo("mono", "ToastChild.exe \"" + args + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            // Prepends the folder with a ':' separator, so the fake xdg-open is found ahead of any
            // other.
            start.EnvironmentVariables["PATH"] = path + ":" + start.EnvironmentVariables["PATH"];
            using (Process child = Process.Start(start))
            {
                child.WaitForExit();
                return child.ExitCode;
            }
        }

        private static async Task CloseWhenShown(Form form)
        {
            await Platform.Until(() => form.Visible);
            form.Close();
        }
    }
}
