/*
 * Plays one advert's video in an embedded Windows Media Player control and places that control
 * inside a host control according to the advert place's type. The constructor records the host
 * size, the placement, the advert and any configured offsets. The Load handler then sizes and
 * positions the control, shows either the close button or a skip panel with a countdown thread,
 * starts playback, and follows the host's Resize event. A click on the player reports the click
 * and opens the advert's web link. The close button and the skip label both fire a close event,
 * detach the control from its parent and dispose it, and Dispose unhooks the Resize handler.
 */
using AxWMPLib;
using DallaRex;
using DallaRex.Service;
using DallaRex.UI;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WMPLib;

namespace DallaRex.Controls
{
    public class UCVideoEx : UserControl
    {
        /// <summary>
        /// Host control, which may be null; then the size comes from the client info and no Resize
        /// handling is attached.
        /// </summary>
        private Control control;
        /// <summary>
        /// Host client size captured at construction; SetLocation reads the live size instead
        /// whenever a host control exists.
        /// </summary>
        private int ClientRectangleWidth;

        private int ClientRectangleHeight;

        /// <summary>
        /// Chooses the layout: 1 centred, 2 near the bottom, 3 one side of a couplet, 4 host-sized
        /// black backdrop with a centred player, 5 docked to fill; 4 and 5 also show the skip
        /// countdown.
        /// </summary>
        private int AdType;

        private int AdWidth;

        private int AdHeight;

        /// <summary>
        /// Multiplies the fixed 10-pixel margins, so a scaling of 1.5 gives a 15-pixel margin.
        /// </summary>
        private float WinScaling;

        /// <summary>
        /// In type 3, 1 places the advert on the left and 2 on the right; during rotation, 2
        /// selects Advert2 and any other value selects Advert1.
        /// </summary>
        private int CoupletType;

        /// <summary>
        /// Offsets from the client info; a value of zero means SetLocation computes a default
        /// position for that axis.
        /// </summary>
        private int pictureTop1;

        private int pictureLeft1;

        private int pictureTop2;

        private int pictureLeft2;

        /// <summary>
        /// Seconds left before CountdownToRotation reloads the advert.
        /// </summary>
        private int rotationTime;

        /// <summary>
        /// Seconds before the skip label appears; a background thread decrements it once per
        /// second.
        /// </summary>
        private int secondsToSkip = 10;

        private delegate void Countdown();

        private Advertplace advertplace;

        private Advert advert;

        private IContainer components;

        private PictureBox picClose;

        private Panel panelSkip;

        private Label lblCountDown;

        private Label lblSkipEng;

        private AxWindowsMediaPlayer axWindowsMediaPlayer1;

        private int playStateChangeCount
        {
            get;
            set;
        } = 0;


        /// <summary>
        /// The client info is always read for the offsets, so it must be non-null even when a host
        /// control is given; the advert place is also dereferenced unconditionally.
        /// </summary>
        public UCVideoEx(Control _control, Advertplace _advertplace, Advert _advert, int _couplet, AdvertClientInfo _adClientInfo)
        {
            this.InitializeComponent();
            this.control = _control;
            if (_control != null)
            {
                this.ClientRectangleWidth = _control.ClientRectangle.Width;
                this.ClientRectangleHeight = _control.ClientRectangle.Height;
            }
            else
            {
                this.ClientRectangleWidth = _adClientInfo.parentWidth;
                this.ClientRectangleHeight = _adClientInfo.parentHeight;
            }
            this.advertplace = _advertplace;
            this.AdType = this.advertplace.Type;
            this.advert = _advert;
            this.AdWidth = this.advertplace.Width;
            this.AdHeight = this.advertplace.Height;
            this.CoupletType = _couplet;
            this.pictureTop1 = _adClientInfo.top;
            this.pictureLeft1 = _adClientInfo.left;
            this.pictureTop2 = _adClientInfo.top2;
            this.pictureLeft2 = _adClientInfo.left2;
            this.WinScaling = SetWindow.GetWinScaling(this);
            // Layout waits for Load. The player's EndInit that follows closes the BeginInit that
            // InitializeComponent leaves open for the player.
            this.Load += UCVideoEx_Load;
            ((ISupportInitialize)axWindowsMediaPlayer1).EndInit();
        }

        /// <summary>
        /// The ad size is set before SetLocation so its centring sums use this advert's width and
        /// height.
        /// </summary>
        private void UCVideoEx_Load(object sender, EventArgs e)
        {
            // The advert's own size is the default; types 4 and 5 override it below.
            this.Width = this.AdWidth;
            this.Height = this.AdHeight;
            if (this.control != null)
            {
                // For type 4, SetLocation already sizes this control to the host and centres the
                // player; the lines below then set the same result from the captured size.
                this.SetLocation();
            }
            // The close button shows only when IsCloseBtn is 1; types 4 and 5 hide it again in
            // favour of the skip panel.
            this.picClose.Visible = (this.advertplace.IsCloseBtn == 1);
            if (this.AdType == 4)
            {
                this.BackColor = Color.Black;
                this.axWindowsMediaPlayer1.Dock = DockStyle.None;
                this.axWindowsMediaPlayer1.Size = new Size(this.AdWidth, this.AdHeight);
                // The float casts leave the integer values unchanged.
                this.Width = (int)((float)this.ClientRectangleWidth);
                this.Height = (int)((float)this.ClientRectangleHeight);
                Size size = new Size((int)((float)this.ClientRectangleWidth), (int)((float)this.ClientRectangleHeight));
                this.Size = size;
                // Centres the player. For example, a 1280x720 host with a 640x360 advert puts the
                // player at (320, 180).
                this.ControlLocation(this, this.axWindowsMediaPlayer1);
                this.panelSkip.Visible = true;
                this.picClose.Visible = false;
                this.lblSkipEng.Visible = false;
                this.lblCountDown.Text = this.secondsToSkip + "s";
                // A background thread, so it never keeps the process alive after the forms close.
                Thread thread = new Thread(new ThreadStart(this.CountdownToSkip))
                {
                    IsBackground = true
                };
                thread.Start();
            }
            else if (this.AdType == 5)
            {
                this.Size = new Size(ClientRectangleWidth, ClientRectangleHeight);
                this.panelSkip.Visible = true;
                this.picClose.Visible = false;
                this.lblSkipEng.Visible = false;
                this.lblCountDown.Text = this.secondsToSkip + "s";
                Thread thread = new Thread(new ThreadStart(this.CountdownToSkip))
                {
                    IsBackground = true
                };
                thread.Start();
                // Docking after sizing lets the control follow the parent's size from now on.
                this.Dock = DockStyle.Fill;
            }
            else
            {
                this.panelSkip.Visible = false;
            }
            // Hides the player's own controls so only the video shows.
            this.axWindowsMediaPlayer1.uiMode = "none";
            this.axWindowsMediaPlayer1.URL = this.advert.Source;
            this.axWindowsMediaPlayer1.Ctlcontrols.play();
            if (this.control != null)
            {
                // Only attached when a host exists; Dispose detaches it.
                this.control.Resize += new EventHandler(this.Control_Resize);
            }
        }

        /// <summary>
        /// Centres the second control within the first. A child larger than the parent gets a
        /// negative offset: a width of 600 inside 500 gives x = -50.
        /// </summary>
        private void ControlLocation(Control control1, Control control2)
        {
            control2.Location = new Point((control1.Width - control2.Width) / 2, (control1.Height - control2.Height) / 2);
        }

        /// <summary>
        /// The value is decremented before each one-second sleep, so the label reads 9s, 8s and so
        /// on, and shows the skip label after about ten seconds. Invoke blocks this thread until
        /// the UI thread has updated the labels.
        /// </summary>
        private void CountdownToSkip()
        {
            while (this.secondsToSkip > 0)
            {
                this.secondsToSkip--;
                Thread.Sleep(1000);
                // The labels are changed on the UI thread; an advert closed meanwhile ends the
                // countdown.
                try
                {
                    base.Invoke(new Action(() =>
                    {
                        this.lblCountDown.Text = this.secondsToSkip + "s";
                        if (this.secondsToSkip == 0)
                        {
                            // For a language containing "zh", the skip label gets different text,
                            // a smaller font and a new position.
                            if (ApplicationManager.Language.Contains("zh"))
                            {
                                this.lblSkipEng.Text = "跳过广告    ";
                                this.lblSkipEng.Font = new Font("Segoe UI", 12f);
                                this.lblSkipEng.Location = new Point(30, 14);
                            }
                            this.lblCountDown.Visible = false;
                            this.lblSkipEng.Visible = true;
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
        /// On a background thread, re-runs itself on the UI thread through Invoke. On the UI thread
        /// it does nothing further.
        /// </summary>
        private void CountdownFunction()
        {
            if (this.axWindowsMediaPlayer1.InvokeRequired)
            {
                UCVideoEx.Countdown d = new UCVideoEx.Countdown(this.CountdownFunction);
                base.Invoke(d);
            }
        }

        /// <summary>
        /// Runs on a background thread and counts rotationTime down by one each second. At zero, a
        /// hidden control restarts the count at 20. A visible one reloads the placement, picks the
        /// advert by couplet side and, if still visible, launches its source. rotationTime then
        /// stays at zero, so the loop ends.
        /// </summary>
        private async void CountdownToRotation()
        {
            while (this.rotationTime > 0)
            {
                this.rotationTime--;
                Thread.Sleep(1000);
                // Turns off the cross-thread check for every control in the process, so Visible
                // can be read from this thread.
                Control.CheckForIllegalCrossThreadCalls = false;
                if (this.rotationTime == 0)
                {
                    if (this.Visible == false)
                    {
                        this.rotationTime = 20;
                    }
                    else
                    {
                        this.CountdownFunction();
                        // This thread has no synchronisation context, so the code after the await
                        // continues on a thread-pool thread.
                        Advertplace a = await AdvertService.loadAdvert(this.advertplace.AdvertPlaceKey, false);
                        this.advertplace = a;
                        if (this.CoupletType == 2)
                        {
                            this.advert = a.Advert2;
                        }
                        else
                        {
                            this.advert = a.Advert1;
                        }
                        if (this.Visible)
                        {
                            axWindowsMediaPlayer1.launchURL(this.advert.Source);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The thread method is async void, so the thread itself ends at the first await and the
        /// rest continues as a task.
        /// </summary>
        private void Rotation()
        {
            Thread thread = new Thread(new ThreadStart(this.CountdownToRotation))
            {
                IsBackground = true
            };
            thread.Start();
        }

        /// <summary>
        /// Each axis uses its offset when non-zero, else a default. Example with an 800x600 host, a
        /// 300x250 advert and scaling 1.25: type 1 gives (250, 175); type 2 gives y = 600 - 250 -
        /// 12 = 338; couplet 2 gives x = 800 - 300 - 12 = 488. Type 5 and unknown types set nothing
        /// here.
        /// </summary>
        private void SetLocation()
        {
            int hostWidth = this.ClientRectangleWidth;
            int hostHeight = this.ClientRectangleHeight;
            if (this.control != null)
            {
                // A live host size wins over the captured one, so a Resize re-centres against the
                // new size.
                hostWidth = this.control.ClientRectangle.Width;
                hostHeight = this.control.ClientRectangle.Height;
            }
            int x = 0;
            int y = 0;
            if (this.AdType == 1)
            {
                if (this.pictureLeft1 == 0)
                {
                    x = (hostWidth - this.AdWidth) / 2;
                }
                else
                {
                    x = this.pictureLeft1;
                }
                if (this.pictureTop1 == 0)
                {
                    y = (hostHeight - this.AdHeight) / 2;
                }
                else
                {
                    y = this.pictureTop1;
                }
                base.Location = new Point(x, y);
                return;
            }
            if (this.AdType == 2)
            {
                if (this.pictureLeft1 == 0)
                {
                    x = (hostWidth - this.AdWidth) / 2;
                }
                else
                {
                    x = this.pictureLeft1;
                }
                if (this.pictureTop1 == 0)
                {
                    y = hostHeight - this.AdHeight - (int)(10f * this.WinScaling);
                }
                else
                {
                    y = this.pictureTop1;
                }
                base.Location = new Point(x, y);
                return;
            }
            if (this.AdType == 3)
            {
                if (this.CoupletType == 1)
                {
                    if (this.pictureLeft1 == 0)
                    {
                        x = (int)(10f * this.WinScaling);
                    }
                    else
                    {
                        x = this.pictureLeft1;
                    }
                    if (this.pictureTop1 == 0)
                    {
                        y = (hostHeight - this.AdHeight) / 2;
                    }
                    else
                    {
                        y = this.pictureTop1;
                    }
                    base.Location = new Point(x, y);
                    return;
                }
                if (this.CoupletType == 2)
                {
                    int left2 = 0;
                    int top2 = 0;
                    if (this.pictureLeft2 == 0)
                    {
                        left2 = hostWidth - this.AdWidth - (int)(10f * this.WinScaling);
                    }
                    else
                    {
                        left2 = this.pictureLeft2;
                    }
                    if (this.pictureTop2 == 0)
                    {
                        top2 = (hostHeight - this.AdHeight) / 2;
                    }
                    else
                    {
                        top2 = this.pictureTop2;
                    }
                    base.Location = new Point(left2, top2);
                    return;
                }
            }
            else
            {
                if (this.AdType == 4)
                {
                    base.Size = new Size(hostWidth, hostHeight);
                    // Centres the player inside the host-sized control, as ControlLocation does.
                    this.axWindowsMediaPlayer1.Location = new Point((base.Size.Width - this.AdWidth) / 2, (base.Size.Height - this.AdHeight) / 2);
                    return;
                }
            }
        }

        private void Control_Resize(object sender, EventArgs e)
        {
            this.SetLocation();
        }

        /// <summary>
        /// The close event fires first, while the advert fields are still intact. Dispose(true)
        /// then removes the Resize subscription.
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            this.closeAdvert();
            this.Visible = false;
            if (this.Parent != null && this.Parent.Controls != null && this.Parent.Controls.Contains(this))
            {
                this.Parent.Controls.Remove(this);
            }
            this.Dispose(true);
        }
        /// <summary>
        /// When the parent is the form named FormAd_MGSDK, that form is closed and CloseMdi(1) is
        /// called. The payload is JSON assembled by concatenation, for example
        /// {"advertplaceKey":"k","AdvertKey":"a","AdvertResourceId":"r"}.
        /// </summary>
        private void closeAdvert()
        {
            if (this.Parent != null && this.Parent.Name == "FormAd_MGSDK")
            {
                ((Form)this.Parent).Close();
                AdFormShow.Instance.CloseMdi(1);
            }

            AdvertManager.FireCloseAdvertEvents(string.Concat(new string[]
            {
                "{\"advertplaceKey\":\"",
                this.advertplace.AdvertPlaceKey,
                "\",\"AdvertKey\":\"",
                this.advert.AdvertKey,
                "\",\"AdvertResourceId\":\"",
                this.advert.AdvertResourceId,
                "\"}"
            }));
        }



        /// <summary>
        /// The click report is started without awaiting it, so the link opens without waiting for
        /// the service.
        /// </summary>
        private void axWindowsMediaPlayer1_ClickEvent(object sender, _WMPOCXEvents_ClickEvent e)
        {
            this.IsClickAdvert();

            // The link is opened only when it is an absolute http or https address.
            string url = this.advert.getUrl(this.advertplace.AdvertPlaceKey);
            if (IsWebUrl(url))
            {
                Process.Start(url);
            }
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void axWindowsMediaPlayer1_PlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
        }

        /// <summary>
        /// The fourth argument is the result of DetectInstall for the advert's pfnName.
        /// </summary>
        public async Task IsClickAdvert()
        {

            try
            {
                // The click event fires only when the service call returns true. Callers do not
                // await the report, so a failure is logged here.
                if (await AdvertService.installStatusAdvert(this.advertplace.AdvertPlaceKey, this.advert.AdvertKey, this.advert.AdvertResourceId, AdvertManager.DetectInstall(this.advert.pfnName)))
                {
                    AdvertManager.FireClickAdvertEvents(string.Concat(new string[]
                    {
                        "{\"advertplaceKey\":\"",
                        this.advertplace.AdvertPlaceKey,
                        "\",\"AdvertKey\":\"",
                        this.advert.AdvertKey,
                        "\",\"AdvertResourceId\":\"",
                        this.advert.AdvertResourceId,
                        "\"}"
                    }));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.ErrorInfo(ex, "ClickAdvertEx");
            }
        }

        /// <summary>
        /// Reachable once the countdown makes the label visible in types 4 and 5; it closes the
        /// advert the same way as the close button.
        /// </summary>
        private void lblSkipEng_Click(object sender, EventArgs e)
        {
            this.closeAdvert();
            this.Visible = false;
            if (this.Parent != null && this.Parent.Controls != null && this.Parent.Controls.Contains(this))
            {
                this.Parent.Controls.Remove(this);
            }
            this.Dispose(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing && this.control != null)
            {
                // A new delegate with the same target and method compares equal, so this removes
                // the handler added in the Load handler.
                this.control.Resize -= new EventHandler(this.Control_Resize);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls at 600x600 defaults, with the close button and skip panel
        /// anchored top-right. The player's BeginInit is matched by the EndInit in the constructor,
        /// not here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCVideoEx));

            this.panelSkip = new System.Windows.Forms.Panel();
            this.lblSkipEng = new System.Windows.Forms.Label();
            this.picClose = new System.Windows.Forms.PictureBox();
            this.lblCountDown = new System.Windows.Forms.Label();
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();

            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.panelSkip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
            this.SuspendLayout();
            // 
            // picClose
            // 

            this.picClose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
            this.picClose.Location = new System.Drawing.Point(580, 0);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(20, 20);
            this.picClose.TabIndex = 26;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // panelSkip
            // 
            this.panelSkip.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.panelSkip.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.panelSkip.Controls.Add(this.lblSkipEng);
            this.panelSkip.Controls.Add(this.lblCountDown);
            this.panelSkip.ForeColor = System.Drawing.Color.White;
            this.panelSkip.Location = new System.Drawing.Point(424, 30);
            this.panelSkip.Name = "panelSkip";
            this.panelSkip.Size = new System.Drawing.Size(156, 51);
            this.panelSkip.TabIndex = 27;

            // 
            // lblSkipEng
            // 
            this.lblSkipEng.AutoSize = true;
            this.lblSkipEng.BackColor = System.Drawing.Color.Transparent;
            this.lblSkipEng.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSkipEng.ForeColor = System.Drawing.Color.White;
            this.lblSkipEng.Image = ((System.Drawing.Image)(resources.GetObject("lblSkipEng.Image")));
            this.lblSkipEng.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSkipEng.Location = new System.Drawing.Point(41, 12);
            this.lblSkipEng.Name = "lblSkipEng";
            this.lblSkipEng.Size = new System.Drawing.Size(67, 25);
            this.lblSkipEng.TabIndex = 2;
            this.lblSkipEng.Text = "Skip    ";
            this.lblSkipEng.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSkipEng.Click += new System.EventHandler(this.lblSkipEng_Click);
            // 
            // lblCountDown
            // 
            this.lblCountDown.BackColor = System.Drawing.Color.Transparent;
            this.lblCountDown.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountDown.ForeColor = System.Drawing.Color.White;
            this.lblCountDown.Location = new System.Drawing.Point(0, 15);
            this.lblCountDown.Name = "lblCountDown";
            this.lblCountDown.Size = new System.Drawing.Size(150, 19);
            this.lblCountDown.TabIndex = 0;
            this.lblCountDown.Text = "这里是倒计时控件 5S";
            this.lblCountDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // axWindowsMediaPlayer1
            // 
            this.axWindowsMediaPlayer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(0, 0);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
            this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(600, 600);
            this.axWindowsMediaPlayer1.TabIndex = 28;


            axWindowsMediaPlayer1.PlayStateChange += axWindowsMediaPlayer1_PlayStateChange;
            axWindowsMediaPlayer1.ClickEvent += axWindowsMediaPlayer1_ClickEvent;
            // 
            // UCVideoEx
            // 
            base.AutoScaleDimensions = new SizeF(6F, 12F);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.BackColor = Color.Transparent;
            base.Controls.Add(this.picClose);
            base.Controls.Add(this.panelSkip);
            base.Controls.Add(this.axWindowsMediaPlayer1);
            base.Name = "UCVideoEx";

            base.Size = new Size(600, 600);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            panelSkip.ResumeLayout(false);
            panelSkip.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
