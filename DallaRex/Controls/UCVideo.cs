/*
 * Shows one video advert inside a host control, positioned by the advert place's type (1 to 5) and
 * optional pixel offsets, and played with Windows Media Player with its own controls hidden. On
 * load the control sizes and places itself, shows the close button or, for the full-screen types 4
 * and 5, a skip panel whose background thread counts down before a skip label appears. It hooks
 * the host's Resize so SetLocation runs again, and the Dispose override removes that handler.
 * Clicking the video reports the click and may open the advert's web link. Closing reports a close
 * event, removes the control from its parent and disposes it. This happens via the close button, a
 * skip label, or a timer set after playback reaches the Playing state a second time.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DallaRex.Service;
using DallaRex.UI;
using DallaRex.Utils;
using DallaRex.Xml;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using AxWMPLib;

namespace DallaRex.Controls
{
    public partial class UCVideo : UserControl
    {
        /// <summary>
        /// Host whose client area sets placement and full-screen size; its Resize event keeps this
        /// control placed.
        /// </summary>
        private Control control;
        /// <summary>
        /// Advert place type that chooses the branch in UCVideo_Load and SetLocation.
        /// </summary>
        private int type;
        private int width;
        private int height;
        //获取窗体的缩放比例
        private float WinScaling;
        int Couplet;//对联 1左 2右
        Xml.Advertplace advertplace;
        Xml.Advert advert;
        /// <summary>
        /// Offsets for the first (or left) position; a value of 0 means the position is computed
        /// instead of taken from here.
        /// </summary>
        int pictureTop1;
        int pictureLeft1;
        /// <summary>
        /// Offsets used only for the right couplet advert (Couplet == 2) of type 3.
        /// </summary>
        int pictureTop2;
        int pictureLeft2;
        private int rotationTime;
        /// <summary>
        /// Seconds before the skip label replaces the countdown; the countdown thread decrements
        /// it.
        /// </summary>
        private int secondsToSkip = 10;
        /// <summary>
        /// Counts how many times the player has entered the Playing state; the second time triggers
        /// the show report and the auto-close timer.
        /// </summary>
        private int playStateChangeCount { get; set; }
        public UCVideo(Control _control, Xml.Advertplace _advertplace, Xml.Advert _advert, int _Couplet, int _pictureLeft1 = 0, int _pictureTop1 = 0, int _pictureLeft2 = 0, int _pictureTop2 = 0)
        {
            control = _control;
            advertplace = _advertplace;
            type = advertplace.Type;
            advert = _advert;
            width = advertplace.Width;
            height = advertplace.Height;
            Couplet = _Couplet;
            pictureTop1 = _pictureTop1;
            pictureLeft1 = _pictureLeft1;
            pictureTop2 = _pictureTop2;
            pictureLeft2 = _pictureLeft2;
            // The scaling factor is read before layout so every margin below can be multiplied by
            // it.
            WinScaling = SetWindow.GetWinScaling(_control);
            InitializeComponent();
        }

        /// <summary>
        /// Delegate that CountdownFunction uses to run itself again through Invoke.
        /// </summary>
        private delegate void Countdown();
        /// <summary>
        /// Width and height come from the advert place; types 4 and 5 then stretch to the host's
        /// client area. The close button shows only when IsCloseBtn is 1 and the type is not 4 or
        /// 5, which replace it with the skip panel.
        /// </summary>
        private void UCVideo_Load(object sender, EventArgs e)
        {
            this.Width = width;
            this.Height = height;
            SetLocation();
            picClose.Visible = advertplace.IsCloseBtn == 1;
            if (type == 4)
            {
                this.BackColor = System.Drawing.Color.Black;
                // Type 4 covers the host with a black background; SetLocation centres the player
                // inside it at the advert's own size.
                this.Size = new System.Drawing.Size(control.ClientRectangle.Width, control.ClientRectangle.Height);
                panel.Parent = this;
                panel.Visible = true;
                picClose.Visible = false;
                lblSkipChina.Visible = false;
                ControlLocation(panel, lblSkipChina);
                lblSkipEng.Visible = false;
                ControlLocation(panel, lblSkipEng);
                // The countdown starts at secondsToSkip, 10 seconds, shown as "10s".
                lblCountDown.Text = this.secondsToSkip.ToString() + "s";
                lblCountDown.Size = panel.Size;
                lblCountDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // Keeps the skip panel near the top-right corner; with width 1000 and scaling 1.5
                // this gives (1000 - 255, 45) = (745, 45).
                panel.Location = new System.Drawing.Point(this.Size.Width - (int)(170 * WinScaling), (int)(30 * WinScaling));
                new Thread(new ThreadStart(this.CountdownToSkip)) { IsBackground = true }.Start();
            }
            else if (type == 5)
            {
                this.Size = new System.Drawing.Size(control.ClientRectangle.Width, control.ClientRectangle.Height);
                panel.Parent = this;
                panel.Visible = true;
                picClose.Visible = false;
                lblSkipChina.Visible = false;
                ControlLocation(panel, lblSkipChina);
                lblSkipEng.Visible = false;
                ControlLocation(panel, lblSkipEng);
                lblCountDown.Text = this.secondsToSkip.ToString() + "s";
                lblCountDown.Size = panel.Size;
                lblCountDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                panel.Location = new System.Drawing.Point(this.Size.Width - (int)(170 * WinScaling), (int)(30 * WinScaling));
                new Thread(new ThreadStart(this.CountdownToSkip)) { IsBackground = true }.Start();
                // Type 5 also docks to fill, so the host's layout keeps it full size after later
                // resizes.
                this.Dock = DockStyle.Fill;
            }
            else
            {
                this.panel.Visible = false;
            }
            if (picClose.Visible)
            {
                // Puts the close button in the top-right corner; at width 740 and scaling 1 it
                // lands at (719, 1).
                picClose.Location = new Point(this.Width - (int)(21 * WinScaling), (int)(1 * WinScaling));
            }
            // uiMode "none" hides the player's own controls so only this control's close and skip
            // elements appear.
            axWindowsMediaPlayer1.uiMode = "none";
            axWindowsMediaPlayer1.URL = advert.Source;
            axWindowsMediaPlayer1.Ctlcontrols.play();
            // Subscribed only after the first placement; Dispose removes this handler again.
            control.Resize += new EventHandler(Control_Resize);
        }
        /// <summary>
        /// 两个控件取双居中
        /// </summary>
        /// <param name="control1">父控件</param>
        /// <param name="control2">子控件</param>
        private void ControlLocation(Control control1, Control control2)
        {
            // Centres control2 within control1; a 65x28 label in a 150x50 panel goes to
            // ((150-65)/2, (50-28)/2) = (42, 11).
            control2.Location = new System.Drawing.Point((control1.Width - control2.Width) / 2, (control1.Height - control2.Height) / 2);
        }
        private void CountdownToSkip()
        {
            // secondsToSkip is decremented before the one-second sleep, so the label reads 9s after the
            // first second. At zero the countdown hides and one skip label appears: the Chinese
            // one when the language contains "zh", otherwise the English one. The labels are
            // changed on the UI thread; an advert closed meanwhile ends the countdown.
            while (secondsToSkip > 0)
            {
                secondsToSkip--;
                Thread.Sleep(1000);
                try
                {
                    this.Invoke(new Action(() =>
                    {
                        lblCountDown.Text = this.secondsToSkip.ToString() + "s";
                        if (secondsToSkip == 0)
                        {
                            CountdownFunction();
                            lblCountDown.Visible = false;
                            if (ApplicationManager.Language.Contains("zh"))
                            {
                                lblSkipChina.Visible = true;
                            }
                            else
                            {
                                lblSkipEng.Visible = true;
                            }
                        }
                    }));
                }
                catch (InvalidOperationException)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Only calls itself again through Invoke when called off the UI thread; on the UI thread
        /// it does nothing further.
        /// </summary>
        private void CountdownFunction()
        {
            if (this.axWindowsMediaPlayer1.InvokeRequired)
            {
                Countdown countdown = new Countdown(CountdownFunction);
                this.Invoke(countdown);
            }
        }
        private async void CountdownToRotation()
        {
            // Counts rotationTime down once per second. At zero it restarts at 20 while hidden;
            // otherwise it reloads the advert place and switches the player to the new source.
            while (rotationTime > 0)
            {
                rotationTime--;
                Thread.Sleep(1000);
                Control.CheckForIllegalCrossThreadCalls = false;
                //获取广告位
                if (rotationTime == 0)
                {
                    if (!this.Visible)
                    {
                        rotationTime = 20;
                    }
                    else
                    {
                        CountdownFunction();
                        Xml.Advertplace newAdvertplace = await AdvertService.loadAdvert(advertplace.AdvertPlaceKey, false);
                        advertplace = newAdvertplace;
                        //获取广告
                        if (Couplet == 2) { advert = newAdvertplace.Advert2; }
                        else { advert = newAdvertplace.Advert1; }
                        if (this.Visible)
                        {
                            // Checked again after the await because the control may have been
                            // hidden while the place was reloading.
                            axWindowsMediaPlayer1.launchURL(advert.Source);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs the rotation countdown on a background thread so it does not block the UI.
        /// </summary>
        private void Rotation()
        {
            new Thread(new ThreadStart(this.CountdownToRotation)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Sets this control's position inside the host. Types 1 and 2 centre horizontally, type 1
        /// centres vertically and type 2 sits near the bottom. Type 3 hugs the left or right edge
        /// by Couplet, type 4 fills the host and type 5 sits at the origin. Any nonzero offset
        /// field overrides the computed coordinate.
        /// </summary>
        private void SetLocation()
        {
            int controlWidth = control.ClientRectangle.Width;
            int controlHeight = control.ClientRectangle.Height;
            int x = 0;
            int y = 0;
            if (type == 1)
            {
                if (pictureLeft1 == 0)
                {
                    // Horizontal centring: host width 1000 and advert width 300 give x = 350.
                    x = (controlWidth - width) / 2;
                }
                else
                {
                    x = pictureLeft1;
                }
                if (pictureTop1 == 0)
                {
                    y = (controlHeight - height) / 2;
                }
                else
                {
                    y = pictureTop1;
                }
                this.Location = new System.Drawing.Point(x, y);
            }
            else if (type == 2)
            {
                if (pictureLeft1 == 0)
                {
                    x = (controlWidth - width) / 2;
                }
                else
                {
                    x = pictureLeft1;
                }
                if (pictureTop1 == 0)
                {
                    // Bottom placement with a scaled 10-pixel margin; height 800, advert 200 and
                    // scaling 1.25 give 800 - 200 - 12 = 588, since 12.5 truncates to 12.
                    y = controlHeight - height - (int)(10 * WinScaling);
                }
                else
                {
                    y = pictureTop1;
                }
                this.Location = new System.Drawing.Point(x, y);
            }
            else if (type == 3)
            {
                if (Couplet == 1)
                {
                    if (pictureLeft1 == 0)
                    {
                        x = (int)(10 * WinScaling);
                    }
                    else
                    {
                        x = pictureLeft1;
                    }
                    if (pictureTop1 == 0)
                    {
                        y = (controlHeight - height) / 2;
                    }
                    else
                    {
                        y = pictureTop1;
                    }
                    this.Location = new System.Drawing.Point(x, y);
                }
                else if (Couplet == 2)
                {
                    int x1 = 0;
                    int y1 = 0;
                    if (pictureLeft2 == 0)
                    {
                        // Right couplet sits a scaled 10 pixels from the host's right edge.
                        x1 = controlWidth - width - (int)(10 * WinScaling);
                    }
                    else
                    {
                        x1 = pictureLeft2;
                    }
                    if (pictureTop2 == 0)
                    {
                        y1 = (controlHeight - height) / 2;
                    }
                    else
                    {
                        y1 = pictureTop2;
                    }

                    this.Location = new System.Drawing.Point(x1, y1);
                }
            }
            else
            {
                if (type == 4)
                {
                    this.Size = new System.Drawing.Size(controlWidth, controlHeight);
                    // Centres the player at the advert's own size inside the full-host area.
                    this.axWindowsMediaPlayer1.Location = new System.Drawing.Point((this.Size.Width - this.width) / 2, (this.Size.Height - this.height) / 2);
                    panel.Location = new System.Drawing.Point(this.Size.Width - (int)(170 * WinScaling), (int)(30 * WinScaling));
                }
                else if (type == 5)
                {
                    this.Location = new System.Drawing.Point(0, 0);
                }
            }
        }

        /// <summary>
        /// Runs whenever the host is resized, so the advert follows the host's new size.
        /// </summary>
        private void Control_Resize(object sender, EventArgs e)
        {
            SetLocation();
        }

        /// <summary>
        /// Reports the close first, while advert and advertplace are still readable, then hides,
        /// detaches and disposes. The parent checks allow this to run again from the auto-close
        /// timer after a removal.
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            closeAdvert();
            this.Visible = false;
            if (this.Parent != null && this.Parent.Controls != null && this.Parent.Controls.Contains(this))
            {
                this.Parent.Controls.Remove(this);
            }
            this.Dispose(true);
        }

        private void closeAdvert()
        {
            // Sends the place key, advert key and resource id as a small JSON string to the
            // close-event listeners.
            AdvertManager.FireCloseAdvertEvents("{\"advertplaceKey\":\"" + advertplace.AdvertPlaceKey + "\",\"AdvertKey\":\"" + advert.AdvertKey + "\",\"AdvertResourceId\":\"" + advert.AdvertResourceId + "\"}");
            // When hosted in the form named FormAd_MGSDK, that form is closed as well through
            // AdFormShow.
            if (this.Parent != null && this.Parent.Name == "FormAd_MGSDK")
            {
                AdFormShow.Instance.CloseMdi(1);
            }

        }

        private void axWindowsMediaPlayer1_ClickEvent(object sender, _WMPOCXEvents_ClickEvent e)
        {
            // Click reporting is started without awaiting, so the link opens without waiting for
            // the server.
            IsClickAdvert();
            Uri link;
            // Only an absolute http or https link is passed to Process.Start; any other result of
            // getUrl opens nothing.
            if (Uri.TryCreate(advert.getUrl(advertplace.AdvertPlaceKey), UriKind.Absolute, out link)
                && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(link.AbsoluteUri);
            }
        }

        private void axWindowsMediaPlayer1_PlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            // State 3 is the Windows Media Player Playing state.
            if (e.newState == 3)
            {
                //根据播放器返回的值判断一次视频播放完成，在关闭当前窗体
                playStateChangeCount++;
                if (playStateChangeCount == 2)
                {
                    // The show is reported once, on the second entry to Playing; later entries do
                    // not reach this branch.
                    AdvertService.showAdvert(advertplace.AdvertPlaceKey, advert.AdvertKey, advert.AdvertResourceId);
                    var formCloseTime = advert.VideoTime;
                    Task.Run(() =>
                    {
                        // Waits the advert's VideoTime in seconds plus half a second, so a
                        // 15-second video closes after 15500 ms.
                        Thread.Sleep(formCloseTime * 1000 + 500);
                        // The close must run on the UI thread; exceptions from the close are
                        // swallowed so a timer firing late does not end the app.
                        this.Invoke(new Action(() =>
                        {
                            try
                            {
                                picClose_Click(null, null);
                            }
                            catch (Exception)
                            {
                                return;
                            }
                        }));
                    });
                }
            }
        }
        /// <summary>
        /// Reports the click along with whether the advertised package is detected as installed.
        /// Click listeners are notified only if the service accepts the report.
        /// </summary>
        public async Task IsClickAdvert()
        {
            try
            {
                var accepted = await AdvertService.installStatusAdvert(advertplace.AdvertPlaceKey, advert.AdvertKey, advert.AdvertResourceId, AdvertManager.DetectInstall(advert.pfnName));
                if (accepted)
                {
                    AdvertManager.FireClickAdvertEvents("{\"advertplaceKey\":\"" + advertplace.AdvertPlaceKey + "\",\"AdvertKey\":\"" + advert.AdvertKey + "\",\"AdvertResourceId\":\"" + advert.AdvertResourceId + "\"}");
                }
            }
            catch (Exception ex)
            {
                // Callers do not await the report, so a failure is logged here.
                ErrorLog.ErrorInfo(ex, "ClickAdvertEx");
            }
        }

        /// <summary>
        /// Same teardown as the close button: report the close, hide, leave the parent and dispose.
        /// </summary>
        private void lblSkipEng_Click(object sender, EventArgs e)
        {
            closeAdvert();
            this.Visible = false;
            this.Parent.Controls.Remove(this);
            this.Dispose(true);
        }

        /// <summary>
        /// Chinese skip label; it performs the same teardown as the English one.
        /// </summary>
        private void lblSkipChina_Click(object sender, EventArgs e)
        {
            closeAdvert();
            this.Visible = false;
            this.Parent.Controls.Remove(this);
            this.Dispose(true);
        }
    }
}
