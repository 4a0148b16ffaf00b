/*
 * Runs a sample game window that exercises the SDK. Main prepares the registry and catches
 * exceptions from click handlers. The constructor subscribes a logging handler to each listed SDK
 * event and adds one button per SDK call. Setup with the configured AppKey starts only once the
 * window is shown. Each button's job runs inside Add's try/catch, so a call that fails
 * synchronously writes a log line instead of ending the program. Log is the one sink for all
 * results and may be called from any thread.
 */
using DallaRex;
using DallaRex.Interface;
using DallaRex.Xml;
using JalviTo.Module;
using JalviTo.Module.Assi.Controls;
using JalviTo.Module.Assi.Other;
using Microsoft.Win32;
using System;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;

namespace Example
{
    /// <summary>The game's window: sets the SDK up, logs its events, one button per job.</summary>
    public class GameForm : Form
    {
        private readonly TextBox log = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, ReadOnly = true };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 100 };

        [STAThread]
        public static void Main()
        {
            // What Windows has and this machine's registry lacks: Internet Explorer's version.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer").SetValue("svcVersion", "11.0");
            GameForm game = new GameForm();
            // A click handler's exception (under Mono: a URL the shell can't open) is logged and the game goes on, as on Windows.
            Application.ThreadException += (s, e) =>
            {
                game.Log("failed: " + e.Exception.Message);
                // Mono raises a click before it gives the mouse back, so the control whose handler threw would keep it for good;
                // Windows gives it back once the release is handled. Release it here as Windows does.
                foreach (Form form in Application.OpenForms)
                {
                    ReleaseMouse(form);
                }
            };
            // Blocks until the game window closes.
            Application.Run(game);
        }

        public GameForm()
        {
            Text = "Example game";
            Width = 900;
            Height = 600;
            Controls.Add(log);
            Controls.Add(buttons);
            // The SDK is handed this form before any of its calls are made.
            ApplicationManager.mainForm = this;

            // Handlers are attached here, before SetupAsync runs in Shown, so the init events
            // cannot fire before anyone listens.
            ApplicationManager.InitCompleteEvents += (s, e) => Log("init: " + e);
            ApplicationManager.SecondInitCompleteEvents += (s, e) => Log("second init: " + e);
            ApplicationManager.LoginCompleteEvents += (s, e) => Log("login: " + e);
            ApplicationManager.PaymentCompleteEvents += (s, e) => Log("payment: " + e);
            ApplicationManager.PayWindowCloseEvents += (s, e) => Log("pay window closed");
            ApplicationManager.PushUriEvents += (s, e) => Log("push uri: " + e.UriResult);
            ApplicationManager.RatingEvents += (s, e) => Log("rating: " + e);
            ApplicationManager.IsRatingEvents += (s, e) => Log("is rating: " + e);
            ApplicationManager.AntiAddictionCloseGameEvent += (s, e) => Log("anti-addiction close game: " + e);
            EventManager.Instance.AssetsChanged += (s, e) => Log("assets changed: " + e.Assets.Count);
            AdvertManager.CloseAdvertEvents += (s, e) => Log("ad closed: " + e);
            AdvertManager.ClickAdvertEvents += (s, e) => Log("ad clicked: " + e);

            // The JSON is left open so each button can close it differently. For example, goods +
            // "}" gives {"goodsKey":"gem60","comment":"example","callback":"cb1"}, while the next
            // button first appends ,"isOnlyMsPay":"1".
            const string goods = "{\"goodsKey\":\"gem60\",\"comment\":\"example\",\"callback\":\"cb1\"";
            Add("Login", () => ApplicationManager.OpenMgLogin());
            Add("Store window", () => ApplicationManager.OpenMgStore(goods + "}"));
            Add("Microsoft Store purchase", () => ApplicationManager.OpenMgStore(goods + ",\"isOnlyMsPay\":\"1\"}"));
            // An async lambda becomes an async void Action. Add's catch only sees exceptions
            // thrown before the first await. Later ones are raised on the UI thread and reach the
            // ThreadException handler in Main.
            Add("Assets", async () =>
            {
                var assets = await IPay.UseAssetsAsync();
                Log("assets: " + string.Join(", ", assets.Assets.Select(a => a.Id)));
                if (assets.Assets.Count > 0)
                {
                    // Only the first asset is consumed per click; the rest stay for later clicks.
                    Log("consumed " + assets.Assets[0].Id + ": " + await PaymentManager.ReportFulfillmentAsync(assets.Assets[0].Id));
                }
            });
            Add("Community bubble", () => ApplicationManager.ShowBubble(this));
            Add("Community page", () => ApplicationManager.OpenMgBubble());
            Add("Rating", async () =>
            {
                await ApplicationManager.ShowRatingReview();
                await ApplicationManager.IsRatingReview();
            });
            Add("Device ids", () =>
            {
                Log("cid: " + ApplicationManager.GetCid() + " advertising id: " + ApplicationManager.GetAdvertisingId()
                    + " device: " + new DeviceInfoSDK().getDeviceInfoStruct().ToJson());
                ApplicationManager.GetPushUri();
            });
            Add("Ad place", () => AdvertManager.ShowAdvert(this, new AdvertClientInfo { advertplaceKey = "image", parentWidth = ClientSize.Width, parentHeight = ClientSize.Height }));
            Add("Exit ad", async () => Log("exit ad: " + await AdvertManager.GetExitAdvertUrl("image")));
            Add("JalviTo browser", () =>
            {
                frmMain browser = new frmMain();
                browser.SetSizeAndCenterScreen(800, 600);
                // The page address is built from the same GamePlatformHost setting that is logged
                // at setup.
                browser.LoadUrl(ConfigurationManager.AppSettings["GamePlatformHost"] + "/page/index.html");
                browser.ShowEx();
                Log("browser window shown: " + browser.Visible);
            });
            Add("JalviTo purchase", () =>
            {
                PayModule.isNeedDebug = false;
                // The purchase arguments are one comma-joined string, in the order shown, ending
                // with the current SDK token.
                PayModule.OpenMsPay("gem60,cb2,example," + ApplicationManager.Token,
                    r => Log("JalviTo purchase succeeded: " + r), r => Log("JalviTo purchase failed: " + r));
            });

            Shown += async (s, e) =>
            {
                Log("setting up with " + ConfigurationManager.AppSettings["GamePlatformHost"]);
                // Runs after the window is first shown, so its log lines and any dialogs have a
                // visible owner.
                await ApplicationManager.SetupAsync(ConfigurationManager.AppSettings["AppKey"]);
            };
        }

        private void Add(string text, Action job)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) =>
            {
                try
                {
                    // Catches only what the job throws synchronously.
                    job();
                }
                catch (Exception ex)
                {
                    Log(text + " failed: " + ex.Message);
                }
            };
            buttons.Controls.Add(button);
        }

        private static void ReleaseMouse(Control control)
        {
            // Clears mouse capture on this control and, through the loop, on every descendant.
            control.Capture = false;
            foreach (Control child in control.Controls)
            {
                ReleaseMouse(child);
            }
        }

        private void Log(string line)
        {
            // SDK events may arrive on other threads. Off the UI thread, the call is reposted with
            // BeginInvoke, which returns at once, and the line is appended later on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => Log(line)));
                return;
            }
            // Each line is prefixed with a 24-hour hh:mm:ss timestamp and a space.
            log.AppendText(DateTime.Now.ToString("HH:mm:ss ") + line + Environment.NewLine);
        }
    }
}
