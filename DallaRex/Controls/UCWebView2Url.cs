/*
 * Shows a web-page advert inside a WinForms user control that hosts a WebView2, sized and placed
 * over a host control according to the ad place's type (1 to 5) and couplet side. Load sizes the
 * control and starts WebView2 initialization, which then navigates to advert.Source. Each
 * successful navigation reports a view and can start a background countdown that reloads the ad
 * place and navigates to its new advert. Types 4 and 5 fill the host and run a skip countdown on
 * another background thread, and links the page opens in new windows are reported as clicks and
 * shown in a separate form on its own STA thread. Closing fires a close event, detaches and
 * disposes the control, and so unhooks the host's Resize handler.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using DallaRex.UI;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DallaRex.Controls
{
    public class UCWebView2Url : UserControl
    {
        /// <summary>
        /// Seconds left on the skip countdown for types 4 and 5. CountdownToSkip decrements it and
        /// nothing resets it, so the countdown runs once per control.
        /// </summary>
        int secondsToSkip = 5;
        /// <summary>
        /// Host the ad is placed over. When it is null, SetLocation and the Resize hook are skipped
        /// and the size comes from adInfo.
        /// </summary>
        Control control;
        /// <summary>
        /// Host client size captured at construction. Types 4 and 5 use it in Load, and the click
        /// popup uses it when there is no host control.
        /// </summary>
        int ClientRectangleWidth;
        int ClientRectangleHeight;
        /// <summary>
        /// Copied from advertplace.Type at construction. It stays the same when rotation replaces
        /// advertplace.
        /// </summary>
        int AdType;
        int AdWidth;
        int AdHeight;
        /// <summary>
        /// Display scaling from SetWindow, multiplied into the 10-pixel edge margins in
        /// SetLocation.
        /// </summary>
        float WinScaling;
        /// <summary>
        /// A value of 2 selects Advert2 and the second position pair; any other value selects
        /// Advert1.
        /// </summary>
        int CoupletType;
        Advertplace advertplace;
        Advert advert;
        /// <summary>
        /// Explicit positions from adInfo. A 0 in one of them falls back to the computed default
        /// for that axis only.
        /// </summary>
        int pictureTop1;
        int pictureLeft1;
        int pictureTop2;
        int pictureLeft2;
        /// <summary>
        /// Seconds until the next rotation. A value of 0 means no rotation is counting, which lets
        /// NavigationCompleted record a view. The rotation thread writes it and the UI thread reads
        /// it.
        /// </summary>
        int rotationTime;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox picClose;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Label lblCountDown;
        private System.Windows.Forms.Label lblSkipEng;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;

        /// <summary>
        /// When there is no host control, the parent size comes from adInfo instead. A position of
        /// 0 in adInfo means "use the default placement" in SetLocation.
        /// </summary>
        public UCWebView2Url(Control _control, Advertplace _advertplace, Advert _advert, int _couplet,AdvertClientInfo adInfo)
        {
            InitializeComponent();
            control = _control;
            if (_control != null)
            {
                this.ClientRectangleWidth = _control.ClientRectangle.Width;
                this.ClientRectangleHeight = _control.ClientRectangle.Height;
            }else
            {
                this.ClientRectangleWidth = adInfo.parentWidth;
                this.ClientRectangleHeight = adInfo.parentHeight;
            }
            this.advertplace = _advertplace;
            this.AdType = advertplace.Type;
            this.advert = _advert;
            this.AdWidth = advertplace.Width;
            this.AdHeight = advertplace.Height;
            this.CoupletType = _couplet;
            this.pictureTop1 = adInfo.top;
            this.pictureLeft1 = adInfo.left;
            this.pictureTop2 = adInfo.top2;
            this.pictureLeft2 = adInfo.left2;
            WinScaling = Utils.SetWindow.GetWinScaling(this);
        }


        private void UCWebView2Url_Load(object sender, EventArgs e)
        {
            this.Width = this.AdWidth;
            this.Height = this.AdHeight;

            // Not awaited, so the rest of Load runs before the CoreWebView2 exists, and navigation
            // happens once initialization finishes.
            InitializeAsync();

            if (control!=null)
            {
                // Moves the control within the host. For types 4 and 5 it also resizes the control
                // to the host.
                SetLocation();
            }
            
            // IsCloseBtn of 1 shows the close image; any other value hides it. Types 4 and 5 hide
            // it again below.
            this.picClose.Visible = advertplace.IsCloseBtn==1;
            this.panel.Visible = true;
            // Type 4 fills the host on black and keeps the WebView2 at advert size, centered.
            // Example: host 1000x600 and ad 800x450 put the WebView2 at (100, 75).
            if (AdType == 4)
            {
                this.BackColor = Color.Black;
                this.webView21.Dock = DockStyle.None;
                this.webView21.Size = new Size(this.AdWidth, this.AdHeight);
                this.Size = new Size(ClientRectangleWidth, ClientRectangleHeight);
                ControlLocation(this, this.webView21);
                picClose.Visible = false;
                lblSkipEng.Visible = false;
                // The close image and skip label stay hidden until the countdown reaches 0, so
                // this control offers no way to close the ad before then.
                lblCountDown.Text = secondsToSkip.ToString() + "s";
                Thread t = new Thread(CountdownToSkip);
                t.IsBackground = true;
                t.Start();
            }
            else if(AdType == 5)
            {
                // The WebView2 stays docked to fill here, so the page takes the whole host size
                // instead of being centered.
                this.Size = new Size(ClientRectangleWidth, ClientRectangleHeight);
                picClose.Visible = false;
                lblSkipEng.Visible = false;
                lblCountDown.Text = secondsToSkip.ToString() + "s";
                Thread t = new Thread(CountdownToSkip);
                t.IsBackground = true;
                t.Start();
            }
            else
            {
                // Types other than 4 and 5 show no skip panel.
                this.panel.Visible = false;
            }
            if (control != null)
            {
                // Re-runs SetLocation whenever the host resizes. Dispose removes this handler.
                control.Resize += Control_Resize;
            }         
        }
        public async Task InitializeAsync()
        {
            try
            {
                // CoreWebView2 is null until this completes, so every settings change must come
                // after it.
                await this.webView21.EnsureCoreWebView2Async();
                this.webView21.CoreWebView2.Settings.IsWebMessageEnabled = false;
                this.webView21.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                this.webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                this.webView21.CoreWebView2.Settings.IsZoomControlEnabled = false;
                this.webView21.CoreWebView2.Settings.IsStatusBarEnabled = false;
                // Links that ask for a new window are routed to the popup form instead of a
                // WebView2 window.
                this.webView21.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
                this.webView21.CoreWebView2.Navigate(this.advert.Source);
                this.webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                
            }
            catch (Exception exp)
            { 
                // Without the WebView2 runtime the advert stays blank; the log tells why.
                ErrorLog.ErrorInfo(exp, "WebView2InitializeAsyncEx");
            }
        }

        /// <summary>
        /// Every successful navigation, including those made by rotation, counts as one view. It
        /// resets rotationTime to RefreshTime and starts a new rotation thread. A RefreshTime of 0
        /// or less means the loop never runs, so the ad does not rotate. A page that navigates by
        /// itself while a rotation is counting starts no second one.
        /// </summary>
        private void webView21_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (e.IsSuccess && this.rotationTime <= 0)
            {
                Service.AdvertService.showAdvert(this.advertplace.AdvertPlaceKey, this.advert.AdvertKey, this.advert.AdvertResourceId);
                this.rotationTime = this.advertplace.RefreshTime;
                Rotation();
            }
        }

        private async void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {

            // Setting Handled stops WebView2 from opening its own window for the link.
            e.Handled = true;
            ErrorLog.ErrorInfo("bdAdUrl=" + e.Uri);
            // Click reporting runs on a pool thread, in parallel with opening the form.
            Task.Run(() => { IsClickAdvert(); });


            string url = e.Uri;

            // With no host control, the popup uses the parent size from adInfo. With a host, it
            // uses the client size of the first open form that has no parent.
            int width = ClientRectangleWidth;
            int height = ClientRectangleHeight;
            if (control!=null)
            {
                
                var topLevelForm = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(x => x.Parent == null);
                width = topLevelForm.ClientRectangle.Width;
                height = topLevelForm.ClientRectangle.Height;
            }
            
            // The form and its container are built on a new STA thread, as WinForms forms require.
            // The container is closed and recreated with argument 1, then sized to the same width
            // and height before the form is attached to it.
            Thread thread = new Thread(delegate (object obj) {
                FormBaduAd frm = new FormBaduAd(url);
                AdFormShow.Instance.CloseMdi(1);
                AdFormShow.Instance.NewMdi(1);
                AdFormShow.Instance.frmMdi.IsMdiContainer = true;
                frm.Height = height;
                frm.Width = width;
                AdFormShow.Instance.SizeMdi(new Size(width, height));
                frm.MdiParent = (Form)AdFormShow.Instance.frmMdi;

                frm.Show();
                AdFormShow.Instance.ShowEx(AdFormShow.Instance.frmMdi, true, 1);

            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private void ControlLocation(Control control1,Control control2)
        {
            // Centers control2 in control1 using integer division, so a child larger than its
            // parent gets a negative offset.
            control2.Location = new Point((control1.Width - control2.Width) / 2, (control1.Height - control2.Height) / 2);
        }

        private void CountdownToSkip()
        {
           
            // Runs on a background thread. After each second the label shows the remaining count,
            // so "4s" appears one second after "5s". At 0 the counter hides and the skip label
            // shows. The labels are changed on the UI thread; an ad closed meanwhile ends the
            // countdown.
            while (this.secondsToSkip > 0)
            {
                secondsToSkip--;
                Thread.Sleep(1000);
                try
                {
                    this.Invoke(new Action(() =>
                    {
                        this.lblCountDown.Text = secondsToSkip.ToString() + "s";             
                        if (secondsToSkip == 0)
                        {
                            // When the language contains "zh", the skip label gets another text, a
                            // smaller font and a shifted position. Otherwise the designer text
                            // stays.
                            if (ApplicationManager.Language.Contains("zh"))
                            {
                                this.lblSkipEng.Text = "跳过广告    ";
                                this.lblSkipEng.Font = new System.Drawing.Font("Segoe UI", 12F);
                                this.lblSkipEng.Location = new Point(30,14);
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

        private delegate void Countdown();


        private void CountdownFunction() {
            
            if (this.InvokeRequired)
            {
                this.Invoke(new Countdown(CountdownFunction));
            }
            
        }
        
       
        /// <summary>
        /// Ticks rotationTime down once per second. At 0 it fetches the ad place again with
        /// loadAdvert and picks the advert by CoupletType, as the constructor does. After the await
        /// the code is not on the UI thread, so navigation goes through Invoke.
        /// </summary>
        private async void CountdownToRotation()
        {
            while (this.rotationTime > 0)
            {
                this.rotationTime--;
                Thread.Sleep(1000);
                // Example: a RefreshTime of 30 gives 30 one-second sleeps, then the reload inside
                // the last pass of the loop.
                if (rotationTime == 0)
                {
                    CountdownFunction();
                    try
                    {
                        Advertplace place = await Service.AdvertService.loadAdvert(advertplace.AdvertPlaceKey, false);
                        // Only advertplace and advert are replaced. AdType, the sizes and the
                        // positions keep their constructor values.
                        this.advertplace = place;
                        if (this.CoupletType == 2)
                        {
                            this.advert = place.Advert2;
                        }
                        else
                        {
                            this.advert = place.Advert1;
                        }                   
                        // Navigation is marshalled to the UI thread that owns CoreWebView2, and its
                        // NavigationCompleted starts the next rotation, so this one ends. While
                        // hidden, the new advert is stored but not loaded, so NavigationCompleted
                        // does not fire and rotation stops.
                        if (this.Visible)
                        {
                      
                            this.Invoke(new Action(() => {

                                this.webView21.CoreWebView2.Navigate(advert.Source);
                            }));
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // No reply, or the ad closed meanwhile: the rotation ends.
                        ErrorLog.ErrorInfo(ex, "RotationEx");
                        return;
                    }
                }              
            }
        }

        private void Rotation()
        {
            // Background, so this thread does not keep the process alive. Only NavigationCompleted
            // starts it, after setting rotationTime.
            Thread t = new Thread(CountdownToRotation);
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();

        }

        private void SetLocation()
        {
          
                

            // Needs a non-null control. Types 1 to 3 keep the advert size and only move; types 4
            // and 5 resize to the host.
            int controlWidth = control.ClientRectangle.Width;
            int controlHeight = control.ClientRectangle.Height;
            int left = 0;
            int top = 0;
            // Type 1 is centered on each axis unless a position is given. Example: host 1000x600,
            // ad 300x250 and zero positions give (350, 175).
            if (AdType == 1)
            {
                if (pictureLeft1 == 0)
                {
                    left = (controlWidth - AdWidth) / 2;
                }
                else
                {
                    left = pictureLeft1;
                }
                if (pictureTop1 == 0)
                {
                    top = (controlHeight- AdHeight) / 2;
                }
                else
                {
                    top = pictureTop1;
                }
                this.Location = new Point(left, top);
                return;
            }
            // Type 2 is centered horizontally and sits at the bottom by default. Example: at
            // scaling 1.5, host height 600 and ad height 100 give top 600 - 100 - 15 = 485.
            if (AdType == 2)
            {
                if (this.pictureLeft1 == 0)
                {
                    left = (controlWidth - AdWidth) / 2;
                }
                else
                {
                    left = this.pictureLeft1;
                }
                if (this.pictureTop1 == 0)
                {
                    top = controlHeight - AdHeight - (int)(10 * WinScaling);
                }
                else
                {
                    top = pictureTop1;
                }
                this.Location = new Point(left, top);
                return;
            }
            // For a couplet, side 1 defaults to the left margin and side 2 to the right margin.
            // Both are centered vertically, and side 2 reads the second position pair.
            if (AdType == 3)
            {
                if (CoupletType == 1)
                {
                    if (pictureLeft1 == 0)
                    {
                        left = (int)(10 * WinScaling);
                    }
                    else
                    {
                        left = pictureLeft1;
                    }
                    if (this.pictureTop1 == 0)
                    {
                        top = (controlHeight- AdHeight) / 2;
                    }
                    else
                    {
                        top = pictureTop1;
                    }
                    this.Location = new Point(left, top);
                    return;
                }
                if (CoupletType == 2)
                {
                    int left2 = 0;
                    int top2 = 0;
                    if (pictureLeft2 == 0)
                    {
                        // Example: host width 1000, ad width 120 and scaling 1 give left2 = 870.
                        left2 = controlWidth - AdWidth - (int)(10 * WinScaling);
                    }
                    else
                    {
                        left2 = pictureLeft2;
                    }
                    if (pictureTop2 == 0)
                    {
                        top2 = (controlHeight- AdHeight) / 2;
                    }
                    else
                    {
                        top2 = this.pictureTop2;
                    }
                    this.Location = new Point(left2, top2);
                    return;
                }
            }
            if (AdType == 4)
            {
                // Resizes to the host and re-centers the WebView2 with the same arithmetic
                // ControlLocation uses in Load.
                this.Size = new Size(controlWidth, controlHeight);
                this.webView21.Location = new Point((this.Size.Width - AdWidth) / 2, (this.Size.Height - AdHeight) / 2);
                return;
            }
            if (AdType == 5)
            {
                // Only the size changes; the docked WebView2 follows it.
                this.Size = new Size(controlWidth, controlHeight);
            }

        }

  
        private void Control_Resize(object sender,EventArgs e)
        {
            SetLocation();
            // Logs the resulting size after every host resize.
            ErrorLog.ErrorInfo("OpenAdvert6 Width=" + this.Width + " Height=" + this.Height);
        }

        private void picClose_Click(object sender, EventArgs e)
        {
            // The close event fires first, while advertplace and advert are still readable. The
            // control is then hidden, detached from any parent and disposed.
            closeAdvert();
            this.Visible = false;
            if (this.Parent!=null && this.Parent.Controls != null)
            {
                if (this.Parent.Controls.Contains(this))
                {
                    this.Parent.Controls.Remove(this);
                }
               
            }
            this.Dispose(true); 
        }

        private void closeAdvert()
        {
            // Reports the place key, advert key and resource id as one JSON-shaped string built by
            // concatenation.
            AdvertManager.FireCloseAdvertEvents("{\"advertplaceKey\":\"" + advertplace.AdvertPlaceKey + "\",\"AdvertKey\":\"" + advert.AdvertKey + "\",\"AdvertResourceId\":\"" + advert.AdvertResourceId + "\"}");
            // When the direct parent is the form named FormAd_MGSDK, that form is closed, and so
            // is the container created with argument 1.
            if (this.Parent != null && this.Parent.Name == "FormAd_MGSDK")
            {
                ((Form)this.Parent).Close();
                AdFormShow.Instance.CloseMdi(1);
            }
        }

        private async void IsClickAdvert()
        {
            try
            {
                // Reports the click together with the install status that DetectInstall returns
                // for pfnName. The click event fires only when the service accepts the report.
                bool accepted = await Service.AdvertService.installStatusAdvert(this.advertplace.AdvertPlaceKey, this.advert.AdvertKey, this.advert.AdvertResourceId, AdvertManager.DetectInstall(advert.pfnName));


                if (accepted)
                {
                    String advertPara = "{\"advertplaceKey\":\"" + this.advertplace.AdvertPlaceKey + "\",\"AdvertKey\":\"" + this.advert.AdvertKey + "\",\"AdvertResourceId\":\"" + this.advert.AdvertResourceId + "\"}";
                    Action action = () =>
                    {
                        AdvertManager.FireClickAdvertEvents(advertPara);
                    };
                    // This runs on a pool thread, so the event is posted to the UI thread with
                    // BeginInvoke. It is called directly only when already on that thread.
                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(action);
                    }
                    else
                    {
                        action();
                    }
                }
            }
            catch (Exception exp)
            {
                // Runs unawaited on a pool thread, so a failure is logged, not thrown.
                ErrorLog.ErrorInfo(exp, "ClickAdvertEx");
            }
        }

        private void lblSkipEng_Click(object sender, EventArgs e)
        {
            // Same close sequence as picClose_Click. The label only becomes visible once the skip
            // countdown ends.
            closeAdvert();
            this.Visible = false;

            if (this.Parent != null && this.Parent.Controls != null)
            {
                if (this.Parent.Controls.Contains(this))
                {
                    this.Parent.Controls.Remove(this);
                }

            }
            Dispose(true);
        }

        private void lblSkipChina_Click(object sender, EventArgs e)
        {
            // Same close sequence as picClose_Click.
            closeAdvert();
            this.Visible = false;

            if (this.Parent != null && this.Parent.Controls != null)
            {
                if (this.Parent.Controls.Contains(this))
                {
                    this.Parent.Controls.Remove(this);
                }

            }
            Dispose(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && control != null)
            {
                // Unsubscribing stops the host from keeping a reference to this control and
                // calling SetLocation on it after disposal.
                control.Resize -= Control_Resize;
            }
            // Called last, so the child controls, including the WebView2, are disposed after the
            // handler is removed.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The close image and skip panel are anchored top-right and added before
        /// the WebView2, which puts them above it in z-order. Load replaces the 858x495 size.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCWebView2Url));
            this.picClose = new System.Windows.Forms.PictureBox();
            this.panel = new System.Windows.Forms.Panel();
            this.lblSkipEng = new System.Windows.Forms.Label();
            this.lblCountDown = new System.Windows.Forms.Label();
            this.webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).BeginInit();
            this.SuspendLayout();
            // 
            // picClose
            // 
            this.picClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
            this.picClose.Location = new System.Drawing.Point(838, 0);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(20, 20);
            this.picClose.TabIndex = 26;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.panel.Controls.Add(this.lblSkipEng);
            this.panel.Controls.Add(this.lblCountDown);
            this.panel.ForeColor = System.Drawing.Color.White;
            this.panel.Location = new System.Drawing.Point(700, 8);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(150, 50);
            this.panel.TabIndex = 27;
            // 
            // lblSkipEng
            // 
            this.lblSkipEng.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblSkipEng.AutoSize = true;
            this.lblSkipEng.BackColor = System.Drawing.Color.Transparent;
            this.lblSkipEng.Font = new System.Drawing.Font("Segoe UI", 14.25F);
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
            // webView21
            // 
            this.webView21.AllowExternalDrop = true;
            this.webView21.CreationProperties = null;
            this.webView21.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webView21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView21.Location = new System.Drawing.Point(0, 0);
            this.webView21.Name = "webView21";
            this.webView21.Size = new System.Drawing.Size(858, 495);
            this.webView21.TabIndex = 28;
            this.webView21.ZoomFactor = 1D;
            this.webView21.NavigationCompleted += new System.EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs>(this.webView21_NavigationCompleted);
            // 
            // UCWebView2Url
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.picClose);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.webView21);
            this.Name = "UCWebView2Url";
            this.Size = new System.Drawing.Size(858, 495);
            this.Load += new System.EventHandler(this.UCWebView2Url_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
