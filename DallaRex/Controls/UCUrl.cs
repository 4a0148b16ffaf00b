/*
 * Shows one web-page advert inside a host control and handles its placement, skip countdown,
 * rotation and close reporting. The constructor stores the placement data and starts navigation.
 * Load sizes and positions the control by placement type; for types 4 and 5 it also shows a
 * countdown panel, driven by a background thread that updates the labels through Invoke. Each
 * completed top-level page load reports a view and starts a rotation thread; after RefreshTime
 * seconds that thread reloads the placement and navigates to the new advert, which loops back
 * through DocumentCompleted. Closing or skipping fires a close event, removes the control from its
 * parent and disposes it, which also detaches the host Resize handler.
 */
using DallaRex.Service;
using DallaRex.UI;
using DallaRex.Utils;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using DallaRex.Xml;

namespace DallaRex.Controls
{
    public class UCUrl : UserControl
    {
        /// <summary>
        /// Host control whose client area is used for every position and size calculation, and
        /// whose Resize event re-runs SetLocation.
        /// </summary>
        private Control control;
        /// <summary>
        /// Placement mode copied from the advert place: 1 and 2 centre horizontally, 3 pins to a
        /// side, 4 and 5 cover the host's client area.
        /// </summary>
        private int type;

        /// <summary>
        /// Advert size from the placement; SetLocation centres with it, and type 4 gives it to the
        /// browser.
        /// </summary>
        private int width;

        private int height;

        /// <summary>
        /// Multiplier for the fixed pixel offsets (margins, panel and close-button positions), so
        /// the offsets grow with the host's display scaling.
        /// </summary>
        private float WinScaling;

        /// <summary>
        /// 1 places the advert at the left edge and 2 at the right edge for type 3; on rotation, 2
        /// takes Advert2 and any other value Advert1.
        /// </summary>
        private int Couplet;

        /// <summary>
        /// Written by the countdown thread and read on the UI thread inside Invoke; it is never
        /// reset, so the countdown runs once per control.
        /// </summary>
        private int secondsToSkip = 5;

        private Advertplace advertplace;

        private Advert advert;

        /// <summary>
        /// A value of 0 means "use the computed default" in SetLocation, so an explicit position of
        /// 0 behaves the same as none.
        /// </summary>
        private int pictureTop1;

        private int pictureLeft1;

        private int pictureTop2;

        private int pictureLeft2;

        /// <summary>
        /// Seconds left until the next rotation; the rotation thread decrements it, and
        /// DocumentCompleted starts a new rotation only while it is 0 or less.
        /// </summary>
        private int rotationTime;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PictureBox picClose;

        private System.Windows.Forms.Panel panel;

        private System.Windows.Forms.Label lblCountDown;

        private System.Windows.Forms.Label lblSkipChina;

        private System.Windows.Forms.Label lblSkipEng;

        private JalviTo.Module.Assi.Controls.ExtendedWebBrowser webBrowser;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_control">自己窗口</param>
        /// <param name="_advertplace">广告位</param>
        /// <param name="_advert">广告</param>
        /// <param name="_Couplet">上下联选项</param>
        public UCUrl(Control _control, Advertplace _advertplace, Advert _advert, int _Couplet, int _pictureLeft1 = 0, int _pictureTop1 = 0, int _pictureLeft2 = 0, int _pictureTop2 = 0)
        {
            // Kept hidden at creation; CountdownToRotation navigates again only while Visible is
            // true.
            this.Visible = false;
            InitializeComponent();
            this.control = _control;
            this.advertplace = _advertplace;
            this.type = advertplace.Type;
            this.advert = _advert;
            this.width = advertplace.Width;
            this.height = advertplace.Height;
            this.Couplet = _Couplet;
            this.pictureTop1 = _pictureTop1;
            this.pictureLeft1 = _pictureLeft1;
            this.pictureTop2 = _pictureTop2;
            this.pictureLeft2 = _pictureLeft2;
            // Read once here; later position changes reuse this factor even if the host's scaling
            // changes.
            this.WinScaling = SetWindow.GetWinScaling(_control);
            // Suppresses the browser's script error dialogs so that advert page errors do not
            // interrupt the user.
            webBrowser.ScriptErrorsSuppressed = true;
            // Navigation starts before Load runs, so DocumentCompleted can arrive after the
            // control is sized and placed.
            webBrowser.Navigate(advert.Source);
        }

        private void UCUrl_Load(object sender, EventArgs e)
        {
            // The placement size applies to types 1 to 3; types 4 and 5 overwrite it below with
            // the host's client size.
            this.Width = this.width;
            this.Height = this.height;
            SetLocation();
            // The close button shows only when IsCloseBtn is exactly 1; types 4 and 5 hide it
            // again below.
            picClose.Visible = advertplace.IsCloseBtn == 1;
            // 全屏
            if (this.type == 4)
            {
                this.BackColor = System.Drawing.Color.Black;
                // Undocking keeps the browser at the advert size, so it can be centred on the
                // black background instead of filling the control.
                webBrowser.Dock = DockStyle.None;
                webBrowser.Size = new System.Drawing.Size(this.width, this.height);
                this.Size = new System.Drawing.Size(control.ClientRectangle.Width, control.ClientRectangle.Height);
                // Centres the browser: for a 1920x1080 host and a 1280x720 advert it lands at
                // (320, 180).
                ControlLocation(this, webBrowser);
                panel.Parent = this;
                panel.Visible = true;
                picClose.Visible = false;
                lblSkipChina.Visible = false;
                ControlLocation(panel, lblSkipChina);
                lblSkipEng.Visible = false;
                ControlLocation(panel, lblSkipEng);
                lblCountDown.Text = secondsToSkip + "s";
                // Making the label as large as the panel lets MiddleCenter place the seconds in
                // the panel's middle.
                lblCountDown.Size = this.panel.Size;
                lblCountDown.TextAlign = ContentAlignment.MiddleCenter;
                // Pins the panel near the top-right corner: at width 1920 and scaling 1.25 it goes
                // to (1920 - 212, 37) = (1708, 37).
                this.panel.Location = new Point(this.Size.Width - (int)(170 * WinScaling), (int)(30 * WinScaling));
                Thread countdownThread = new Thread(CountdownToSkip);
                countdownThread.IsBackground = true;
                countdownThread.Start();
            }
            else if (this.type == 5)
            {
                // Unlike type 4, the browser keeps its designer Dock Fill, so the page stretches
                // over the whole host area.
                this.Size = new System.Drawing.Size(control.ClientRectangle.Width, control.ClientRectangle.Height);
                panel.Parent = this;
                panel.Visible = true;
                picClose.Visible = false;
                lblSkipChina.Visible = false;
                ControlLocation(panel, lblSkipChina);
                lblSkipEng.Visible = false;
                ControlLocation(panel, lblSkipEng);
                lblCountDown.Text = secondsToSkip + "s";
                lblCountDown.Size = this.panel.Size;
                lblCountDown.TextAlign = ContentAlignment.MiddleCenter;
                this.panel.Location = new Point(this.Size.Width - (int)(170 * WinScaling), (int)(30 * WinScaling));
                Thread countdownThread = new Thread(CountdownToSkip);
                countdownThread.IsBackground = true;
                countdownThread.Start();
            }
            else
            {
                panel.Visible = false;
            }
            if (picClose.Visible)
            {
                // Right-aligns the close button: a 300-wide control at scaling 1.5 puts it at (300
                // - 31, 1) = (269, 1).
                picClose.Location = new System.Drawing.Point(this.Width - (int)(21 * WinScaling), (int)(1 * WinScaling));
            }
            // Paired with the unsubscribe in Dispose; without that, the host's Resize would keep
            // calling SetLocation on a disposed control.
            control.Resize += new System.EventHandler(this.Control_Resize);
        }
        // 控件居中
        private void ControlLocation(Control control1, Control control2)
        {
            // Integer division truncates, and a child larger than its parent gets negative
            // coordinates, so it overflows evenly on both sides.
            control2.Location = new Point((control1.Width - control2.Width) / 2, (control1.Height - control2.Height) / 2);
        }

        /// <summary>
        /// 倒计时
        /// </summary>
        private void CountdownToSkip()
        {
            // secondsToSkip starts at 5, so the label reads 4s, 3s, 2s, 1s, 0s one second apart. The skip
            // label appears only after that, in Chinese when the language contains "zh" and in
            // English otherwise. The labels are changed on the UI thread; an advert closed
            // meanwhile ends the countdown.
            while (secondsToSkip > 0)
            {
                // The value drops before the one-second sleep, so the first label update, 4s,
                // appears one second after Load.
                secondsToSkip--;
                Thread.Sleep(1000);
                try
                {
                    this.Invoke(new Action(() =>
                    {
                        lblCountDown.Text = secondsToSkip + "s";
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
        /// Called from the UI thread, this does nothing. Called from another thread, it invokes
        /// itself on the UI thread and returns, so the net effect is a blocking round trip to the
        /// UI thread.
        /// </summary>
        private void CountdownFunction()
        {
            if (webBrowser.InvokeRequired)
            {
                this.Invoke(new Countdown(CountdownFunction));
            }
        }

        /// <summary>
        /// 轮播倒计时
        /// </summary>
        private async void CountdownToRotation()
        {
            // With RefreshTime 30 this loops about 30 times, sleeping one second each, before
            // reloading the placement.
            while (rotationTime > 0)
            {
                rotationTime--;
                Thread.Sleep(1000);
                if (rotationTime == 0)
                {
                    CountdownFunction();
                    try
                    {
                        // When started with new Thread, the thread ends at the first await that
                        // does not complete at once, and the rest runs on the thread that
                        // completes the task.
                        Advertplace place = await AdvertService.loadAdvert(advertplace.AdvertPlaceKey, true);
                        // Replacing the placement makes later view, close and click reports use
                        // the new keys and RefreshTime.
                        advertplace = place;
                        if (this.Couplet == 2)
                        {
                            advert = place.Advert2;
                        }
                        else
                        {
                            advert = place.Advert1;
                        }
                        // 广告窗口显示时才进行轮播
                        if (this.Visible)
                        {
                            // Navigating, on the UI thread, raises DocumentCompleted again, which
                            // resets rotationTime and starts the next rotation thread, so this one
                            // ends. While the control is hidden no navigation happens, so rotation
                            // stops after this cycle.
                            this.Invoke(new Action(() => webBrowser.Navigate(advert.Source)));
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // No reply, or the advert closed meanwhile: the rotation ends.
                        ErrorLog.ErrorInfo(ex, "RotationEx");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 轮播
        /// </summary>
        private void Rotation()
        {
            // A background thread does not keep the process alive when the application exits.
            Thread rotationThread = new Thread(CountdownToRotation);
            rotationThread.IsBackground = true;
            rotationThread.Start();
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        private void SetLocation()
        {
            // Every branch measures against the host's client area, so borders and title bars are
            // excluded.
            int controlWidth = control.ClientRectangle.Width;
            int controlHeight = control.ClientRectangle.Height;
            int x = 0;
            int y = 0;
            // 中间
            if (this.type == 1)
            {
                if (pictureLeft1 == 0)
                {
                    // Centres horizontally: a 1000-wide host and a 300-wide advert give x = 350.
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
                this.Location = new Point(x, y);
            }
            // 底部
            else if (this.type == 2)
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
                    // Sits 10 scaled pixels above the bottom: with a 600-high host, height 200 and
                    // scaling 1.5, y = 600 - 200 - 15 = 385.
                    y = controlHeight - height - (int)(10 * WinScaling);
                }
                else
                {
                    y = pictureTop1;
                }
                this.Location = new Point(x, y);
            }
            // 上下联
            else if (this.type == 3)
            {
                if (this.Couplet == 1)
                {
                    if (pictureLeft1 == 0)
                    {

                        // Left couplet sits 10 scaled pixels from the left edge and is centred
                        // vertically.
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
                    this.Location = new Point(x, y);
                }
                else if (this.Couplet == 2)
                {
                    int x2 = 0;
                    int y2 = 0;
                    if (pictureLeft2 == 0)
                    {
                        // Right couplet mirrors the left one with a 10 scaled pixel margin on the
                        // right; a Couplet value other than 1 or 2 leaves the location unchanged.
                        x2 = controlWidth - width - (int)(10 * WinScaling);
                    }
                    else
                    {
                        x2 = pictureLeft2;
                    }
                    if (pictureTop2 == 0)
                    {
                        y2 = (controlHeight - height) / 2;
                    }
                    else
                    {
                        y2 = pictureTop2;
                    }
                    this.Location = new Point(x2, y2);
                }
            }
            // 全屏  
            else if (this.type == 4)
            {
                // On a resize this re-fits the control to the host and re-centres the browser and
                // the countdown panel, using the same formulas as Load.
                this.Size = new System.Drawing.Size(controlWidth, controlHeight);
                this.webBrowser.Location = new Point((this.Size.Width - width) / 2, (this.Size.Height - height) / 2);
                this.panel.Location = new Point(this.Size.Width - (int)(170 * WinScaling), (int)(30 * WinScaling));
            }
            else if (this.type == 5)
            {
                this.Location = new Point(0, 0);
            }
        }
        /// <summary>
        /// 更改位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_Resize(object sender, EventArgs e)
        {
            SetLocation();
        }

        /// <summary>
        /// The close report runs first because it reads the current advert place and advert;
        /// removing and disposing follow.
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

        /// <summary>
        /// 关闭广告 埋点
        /// </summary>
        private void closeAdvert()
        {
            // The payload is a JSON object with the keys advertplaceKey, AdvertKey and
            // AdvertResourceId, built by string concatenation.
            AdvertManager.FireCloseAdvertEvents("{\"advertplaceKey\":\"" + advertplace.AdvertPlaceKey + "\",\"AdvertKey\":\"" + advert.AdvertKey + "\",\"AdvertResourceId\":\"" + advert.AdvertResourceId + "\"}");
            // Only when the parent control is named FormAd_MGSDK is its MDI form closed as well.
            if (this.Parent != null && this.Parent.Name == "FormAd_MGSDK")
            {
                AdFormShow.Instance.CloseMdi(1);
            }
            
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // DocumentCompleted also fires for frames. Matching e.Url to the top-level document
            // URL means the view is reported and rotation started once per page; a page the
            // advert navigates to by itself while a rotation counts starts no second one.
            if (webBrowser.ReadyState == WebBrowserReadyState.Complete && e.Url == this.webBrowser.Document.Url && rotationTime <= 0)
            {
                AdvertService.showAdvert(advertplace.AdvertPlaceKey, advert.AdvertKey, advert.AdvertResourceId);
                // RefreshTime is counted in one-second ticks. If it is zero or negative,
                // CountdownToRotation exits at once and the advert never rotates.
                rotationTime = advertplace.RefreshTime;
                Rotation();
            }
        }

        private void pictureBox_Click(object sender, EventArgs e)
        {
            MessageBox.Show("");
            IsClickAdvert();
            Uri uri;
            if (Uri.TryCreate(advert.getUrl(advertplace.AdvertPlaceKey), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }

        // 上报安装状态及点击
        public async Task IsClickAdvert()
        {
            try
            {
                // The click event fires only when the service returns true; a false reply sends
                // nothing further.
                bool accepted = await AdvertService.installStatusAdvert(advertplace.AdvertPlaceKey, advert.AdvertKey, advert.AdvertResourceId, AdvertManager.DetectInstall(advert.pfnName));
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
        /// Same sequence as picClose_Click, but it needs a parent to be present.
        /// </summary>
        private void lblSkipEng_Click(object sender, EventArgs e)
        {
            closeAdvert();
            this.Visible = false;
            this.Parent.Controls.Remove(this);
            this.Dispose(true);
        }

        private void lblSkipChina_Click(object sender, EventArgs e)
        {
            closeAdvert();
            this.Visible = false;
            this.Parent.Controls.Remove(this);
            this.Dispose(true);
        }

        /// <summary>
        /// Disposing detaches the host's Resize handler, so the host no longer holds a reference to
        /// this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && control != null)
            {
                control.Resize -= Control_Resize;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the countdown panel holds the three labels, and the browser's
        /// DocumentCompleted drives view reporting and rotation. Designer sizes are replaced in
        /// Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DallaRex.Controls.UCUrl));
            this.picClose = new System.Windows.Forms.PictureBox();
            this.panel = new System.Windows.Forms.Panel();
            this.lblSkipEng = new System.Windows.Forms.Label();
            this.lblSkipChina = new System.Windows.Forms.Label();
            this.lblCountDown = new System.Windows.Forms.Label();
            this.webBrowser = new JalviTo.Module.Assi.Controls.ExtendedWebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // picClose
            // 
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
            this.picClose.Location = new System.Drawing.Point(130, 26);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(20, 20);
            this.picClose.TabIndex = 26;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.panel.Controls.Add(this.lblSkipEng);
            this.panel.Controls.Add(this.lblSkipChina);
            this.panel.Controls.Add(this.lblCountDown);
            this.panel.ForeColor = System.Drawing.Color.White;
            this.panel.Location = new System.Drawing.Point(101, 60);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(150, 50);
            this.panel.TabIndex = 27;
            // 
            // lblSkipEng
            // 
            this.lblSkipEng.BackColor = System.Drawing.Color.Transparent;
            this.lblSkipEng.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSkipEng.ForeColor = System.Drawing.Color.White;
            this.lblSkipEng.Image = ((System.Drawing.Image)(resources.GetObject("lblSkipEng.Image")));
            this.lblSkipEng.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSkipEng.Location = new System.Drawing.Point(43, 11);
            this.lblSkipEng.Name = "lblSkipEng";
            this.lblSkipEng.Size = new System.Drawing.Size(65, 28);
            this.lblSkipEng.TabIndex = 2;
            this.lblSkipEng.Text = "Skip";
            this.lblSkipEng.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSkipEng.Click += new System.EventHandler(this.lblSkipEng_Click);
            // 
            // lblSkipChina
            // 
            this.lblSkipChina.BackColor = System.Drawing.Color.Transparent;
            this.lblSkipChina.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSkipChina.ForeColor = System.Drawing.Color.White;
            this.lblSkipChina.Image = ((System.Drawing.Image)(resources.GetObject("lblSkipChina.Image")));
            this.lblSkipChina.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSkipChina.Location = new System.Drawing.Point(30, 11);
            this.lblSkipChina.Name = "lblSkipChina";
            this.lblSkipChina.Size = new System.Drawing.Size(98, 28);
            this.lblSkipChina.TabIndex = 1;
            this.lblSkipChina.Text = "跳过广告";
            this.lblSkipChina.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSkipChina.Click += new System.EventHandler(this.lblSkipChina_Click);
            // 
            // lblCountDown
            // 
            this.lblCountDown.BackColor = System.Drawing.Color.Transparent;
            this.lblCountDown.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountDown.ForeColor = System.Drawing.Color.White;
            this.lblCountDown.Location = new System.Drawing.Point(0, 0);
            this.lblCountDown.Name = "lblCountDown";
            this.lblCountDown.Size = new System.Drawing.Size(68, 19);
            this.lblCountDown.TabIndex = 0;
            this.lblCountDown.Text = "水电费";
            this.lblCountDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(858, 495);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            // 
            // UCUrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.picClose);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.webBrowser);
            this.Name = "UCUrl";
            this.Size = new System.Drawing.Size(858, 495);
            this.Load += new System.EventHandler(this.UCUrl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Signature CountdownFunction uses to invoke itself on the UI thread.
        /// </summary>
        private delegate void Countdown();
    }
}
