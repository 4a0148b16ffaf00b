/*
 * Shows one advert inside a WinForms user control, using a picture box, a WebView2 page or a
 * Windows Media Player control according to the advert's ResourceType, and sizes and places itself
 * in a parent by the place's Type. The constructor copies sizes and offsets, then calls
 * UCAdViewLoad for layout and the skip countdown, then ShowAd to start loading. A successful image
 * load or page navigation reports a view and, when the place has a RefreshTime, starts a
 * background countdown that reloads the place and shows its new advert, which restarts the cycle.
 * Clicks report through IsClickAdvert and open the advert URL; closing or skipping removes and
 * disposes the view and fires a close event.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using DallaRex.Service;
using DallaRex.UI;
using DallaRex.Utils;
using DallaRex.Xml;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Runtime;
using System.Threading.Tasks;

namespace DallaRex.Controls
{
    public class UCAdView :System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Used by CountdownFunction to re-run itself on the UI thread.
        /// </summary>
        delegate void Countdown();

        /// <summary>
        /// Parent whose client area sizes and places the view; null when sizes come from
        /// AdvertClientInfo instead. When set, its Resize event is hooked in UCAdViewLoad and
        /// unhooked in Dispose.
        /// </summary>
        private System.Windows.Forms.Control control;
        /// <summary>
        /// Parent size taken once at construction; SetLocation reads the live size of control
        /// instead whenever control is set.
        /// </summary>
        private int ClientParentWidth;
        private int ClientParentHeight;
        /// <summary>
        /// Read from the place: 1 to 3 are placed by SetLocation, 4 and 5 cover the whole parent
        /// and show the skip countdown.
        /// </summary>
        private int AdType;
        private int AdWidth;
        private int AdHeight;
        /// <summary>
        /// Multiplies the 10-pixel edge margins in SetLocation, so at a scaling of 1.5 the margin
        /// is 15 pixels.
        /// </summary>
        private float WinScaling;
        /// <summary>
        /// 1 uses the first offsets and a left margin; 2 uses the second offsets, a right margin
        /// and Advert2 on refresh.
        /// </summary>
        private int CoupletType;
        private Advertplace advertplace;
        private Advert advert;

        /// <summary>
        /// An offset of zero means the default position (centred or at a margin) is computed, so an
        /// explicit position of 0 cannot be requested.
        /// </summary>
        private int pictureTop1 = 0;
        private int pictureLeft1 = 0;
        private int pictureTop2 = 0;
        private int pictureLeft2 = 0;
        /// <summary>
        /// Passed back to AdvertService.loadAdvert on every refresh.
        /// </summary>
        private bool isOnlyPic = false;
        /// <summary>
        /// Starting value of the skip countdown; the countdown thread decrements it in place.
        /// </summary>
        private int secondsToSkip = 10;
        /// <summary>
        /// Seconds left until the next refresh; zero or less means no refresh countdown is running,
        /// which webView21_NavigationCompleted checks before starting one.
        /// </summary>
        private int rotationTime = 0;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox picClose;
        private System.Windows.Forms.Panel panelSkip;
        private System.Windows.Forms.Label lblSkipEng;
        private System.Windows.Forms.Label lblCountDown;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;

        public UCAdView(System.Windows.Forms.Control _control, Advertplace _advertplace, Advert _advert, int _couplet, AdvertClientInfo _adClientInfo)
        {
            // Must run first, since every following line uses the child controls it creates.
            InitializeComponent();
            pictureBox1.Dock = DockStyle.Fill;
            webView21.Dock = DockStyle.Fill;
            axWindowsMediaPlayer1.Visible = false;

            // Without a parent control, the parent size comes from the client info; that info is
            // still read below for the offsets in both cases.
            if (_control != null)
            {
                control = _control;
                this.ClientParentWidth = _control.ClientRectangle.Width;
                this.ClientParentHeight = _control.ClientRectangle.Height;
            }
            else
            {
                this.ClientParentWidth = _adClientInfo.parentWidth;
                this.ClientParentHeight = _adClientInfo.parentHeight;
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
            this.isOnlyPic = _adClientInfo.isOnlyPic;
            // Read before UCAdViewLoad because SetLocation uses it for the margins.
            this.WinScaling = SetWindow.GetWinScaling(this);

            // Hooked before ShowAd so the first asynchronous image load is reported.
            this.pictureBox1.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(pictureBox_LoadCompleted);

            // With WaitOnLoad false, LoadAsync returns at once and LoadCompleted fires when the
            // image arrives.
            this.pictureBox1.WaitOnLoad = false;

            // The player is docked and set up only when the registry check passes; otherwise it
            // stays hidden.
            if (CheckMediaPlayerIsInstalled())
            {
                axWindowsMediaPlayer1.Visible = true;
                axWindowsMediaPlayer1.Dock = DockStyle.Fill;
                axWindowsMediaPlayer1.EndInit();
                axWindowsMediaPlayer1.uiMode = "none";
            }
            
            UCAdViewLoad();
            ShowAd(_advert);
        }

        /// <summary>
        /// Gives the view the place's size, places it when a parent control is known, sets up the
        /// close button and skip panel by AdType, and subscribes to parent resizes.
        /// </summary>
        private void UCAdViewLoad()
        {
            this.Width = this.AdWidth;
            this.Height = this.AdHeight;

            if (control != null)
            {
                SetLocation(false);
            }

            // The close button shows only when IsCloseBtn is 1; types 4 and 5 hide it again below.
            picClose.Visible = (this.advertplace.IsCloseBtn == 1);

            // Type 4 covers the whole parent on black and keeps the content at the advert size,
            // centred: a 1920x1080 parent with a 768x432 advert puts the content at (576, 324).
            if (this.AdType == 4)
            {
                this.BackColor = Color.Black;
                this.Size = new Size(this.ClientParentWidth, this.ClientParentHeight);
                // Docking is removed so the fixed, centred size is not overridden by fill.
                pictureBox1.Dock = webView21.Dock = axWindowsMediaPlayer1.Dock = DockStyle.None;
                pictureBox1.Size = webView21.Size = axWindowsMediaPlayer1.Size = new Size(this.AdWidth, this.AdHeight);
                pictureBox1.Location = webView21.Location = axWindowsMediaPlayer1.Location = new Point((this.Width - this.AdWidth) / 2, (this.Height - this.AdHeight) / 2);
                panelSkip.Visible = true;
                picClose.Visible = false;
                lblSkipEng.Visible = false;
                lblCountDown.Text = this.secondsToSkip + "s";
                // A background thread runs the countdown so it does not keep the process alive; it
                // updates the labels through Invoke.
                Thread countdownThread = new Thread(new ThreadStart(CountdownToSkip));
                countdownThread.IsBackground = true;
                countdownThread.Start();
            }
            else if (this.AdType == 5)
            {
                // Type 5 also fills the parent, but its content stays docked to fill and so
                // stretches to the full size.
                this.Size = new Size(this.ClientParentWidth, this.ClientParentHeight);
                panelSkip.Visible = true;
                picClose.Visible = false;
                lblSkipEng.Visible = false;
                lblCountDown.Text = this.secondsToSkip + "s";
                Thread countdownThread = new Thread(new ThreadStart(CountdownToSkip));
                countdownThread.IsBackground = true;
                countdownThread.Start();
                // Docking keeps type 5 matching its parent on resize, since SetLocation handles
                // resizing only for type 4.
                this.Dock = DockStyle.Fill;
            }
            else
            {
                // Other types get no skip panel; they can be closed only through the close button,
                // when enabled.
                panelSkip.Visible = false;
            }

            if (control != null)
            {
                control.Resize += Control_Resize;
            }
        }

        /// <summary>
        /// Hides all three content controls, then shows the one for ResourceType: 1 is an image, 2
        /// a web page, and any other value a video.
        /// </summary>
        private void ShowAd(Xml.Advert currentAdvert)
        {
            pictureBox1.Visible = false;
            webView21.Visible = false;
            axWindowsMediaPlayer1.Visible = false;

            if (currentAdvert.ResourceType == 1)
            {
                // Returns at once; pictureBox_LoadCompleted later reports the view and starts the
                // refresh.
                pictureBox1.LoadAsync(currentAdvert.Source);
                pictureBox1.Visible = true;
            }
            else if (currentAdvert.ResourceType == 2)
            {
                // Clears a picture left from an earlier advert.
                pictureBox1.Image = null;
                // Not awaited, so the web view is shown before navigation ends; errors are logged
                // inside InitializeAsync.
                InitializeAsync(currentAdvert.Source);
                webView21.Visible = true;
            }
            else
            {
                // Plays the advert field, which both callers of ShowAd pass in; nothing here
                // reports a view or starts a refresh for video.
                if (axWindowsMediaPlayer1.IsHandleCreated)
                {
                    axWindowsMediaPlayer1.URL = advert.Source;
                    axWindowsMediaPlayer1.Ctlcontrols.play();
                    axWindowsMediaPlayer1.Visible = true;
                }
            }
        }

        /// <summary>
        /// Places the view in its parent by AdType. isResize is true when the parent has resized.
        /// </summary>
        private void SetLocation(bool isResize)
        {
            // Uses the live parent size when a parent control is known, otherwise the size taken
            // at construction.
            int parentWidth = this.ClientParentWidth;
            int parentHeight = this.ClientParentHeight;
            if (control != null)
            {
                parentWidth = control.ClientRectangle.Width;
                parentHeight = control.ClientRectangle.Height;
            }

            int left;
            int top;
            // Each axis is centred unless its offset is non-zero; a 1000-wide parent and a
            // 300-wide advert give left = 350.
            if (this.AdType == 1)//弹窗
            {
                if (this.pictureLeft1 == 0)
                {
                    left = (parentWidth - this.AdWidth) / 2;
                }
                else
                {
                    left = this.pictureLeft1;
                }
                if (this.pictureTop1 == 0)
                {
                    top = (parentHeight - this.AdHeight) / 2;
                }
                else
                {
                    top = this.pictureTop1;
                }

                this.Location = new Point(left, top);
            }
            else if (this.AdType == 2)//底部栏
            {
                if (this.pictureLeft1 == 0)
                {
                    left = (parentWidth - this.AdWidth) / 2;
                }
                else
                {
                    left = this.pictureLeft1;
                }
                if (this.pictureTop1 == 0)
                {
                    // Sits just above the parent's bottom edge: height 800, advert 90 and scaling
                    // 1.25 give 800 - 90 - 12 = 698.
                    top = parentHeight - this.AdHeight - (int)(10 * WinScaling);
                }
                else
                {
                    top = this.pictureTop1;
                }

                this.Location = new Point(left, top);
            }
            else if (this.AdType == 3)//对联广告
            {
                // Couplet 1 sits at the left margin, vertically centred unless offsets are given.
                if (this.CoupletType == 1)
                {
                    if (this.pictureLeft1 == 0)
                    {
                        left = (int)(10 * WinScaling);
                    }
                    else
                    {
                        left = this.pictureLeft1;
                    }
                    if (this.pictureTop1 == 0)
                    {
                        top = (parentHeight - this.AdHeight) / 2;
                    }
                    else
                    {
                        top = this.pictureTop1;
                    }

                    this.Location = new Point(left, top);
                }
                else if (this.CoupletType == 2)
                {
                    int topRight;
                    int leftRight;
                    if (this.pictureLeft2 == 0)
                    {
                        // Couplet 2 sits at the right margin: parent width 1000, advert 120 and
                        // scaling 1 give 870.
                        leftRight = parentWidth - this.AdWidth - (int)(10 * WinScaling);
                    }
                    else
                    {
                        leftRight = this.pictureLeft2;
                    }
                    if (this.pictureTop2 == 0)
                    {
                        topRight = (parentHeight - this.AdHeight) / 2;
                    }
                    else
                    {
                        topRight = this.pictureTop2;
                    }

                    this.Location = new Point(leftRight, topRight);
                }
            }
            else if (this.AdType == 4)//开屏广告
            {
                // Type 4 is sized in UCAdViewLoad; here it only follows parent resizes, keeping
                // the content centred.
                if (isResize)
                {
                    this.Size = new Size(parentWidth, parentHeight);
                    pictureBox1.Location = webView21.Location = axWindowsMediaPlayer1.Location = new Point((this.Size.Width - this.AdWidth) / 2, (this.Size.Height - this.AdHeight) / 2);
                }
            }
        }

        /// <summary>
        /// Looks up two Active Setup keys under HKLM and returns true when either has an
        /// IsInstalled value whose text is "1"; the first match returns at once.
        /// </summary>
        private bool CheckMediaPlayerIsInstalled()
        {
            bool result = false;
            using (RegistryKey reg64 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Active Setup\Installed Components\" + "{6BF52A52-394A-11d3-B153-00C04F79FAA6}"))
            if (reg64 != null)
            {
                object regValue = reg64.GetValue("IsInstalled");
                if (regValue != null && regValue.ToString() == "1")
                {
                    return true;
                }
            }

            using (RegistryKey reg32 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Active Setup\Installed Components\" + "{22d6f312-b0f6-11d0-94ab-0080c74c7e95}"))
            if (reg32 != null)
            {
                object regValue = reg32.GetValue("IsInstalled");
                if (regValue != null && regValue.ToString() == "1")
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// One step per second. Starting from 10, the label reads 9s after one second, and the skip
        /// label appears after ten seconds. The labels are changed on the UI thread; a view closed
        /// meanwhile ends the countdown.
        /// </summary>
        private void CountdownToSkip()
        {
            // The field is decremented on this thread and read inside the Invoke delegate; Invoke
            // waits for the UI thread, so each label update shows that pass's value before the
            // next sleep.
            while (this.secondsToSkip > 0) 
            {
                secondsToSkip--;
                Thread.Sleep(1000);
                try
                {
                    this.Invoke(new Action(() =>
                    {
                        lblCountDown.Text = this.secondsToSkip + "s";
                        if (this.secondsToSkip == 0)
                        {
                            // For a language containing "zh", the label text, font and position
                            // are replaced to fit the panel.
                            if (ApplicationManager.Language.Contains("zh"))
                            {
                                lblSkipEng.Text = "跳过广告    ";
                                lblSkipEng.Font = new Font("Segoe UI", 12F);
                                lblSkipEng.Location = new Point(30, 14);
                            }
                            // Swaps the countdown for the clickable skip label, whose handler
                            // closes the view.
                            lblCountDown.Visible = false;
                            lblSkipEng.Visible = true;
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
        /// Off the UI thread it re-invokes itself there, where InvokeRequired is false and it
        /// returns, so its only effect is to wait for the UI thread.
        /// </summary>
        private void CountdownFunction()
        {
            if (pictureBox1.InvokeRequired)
            {
                Countdown d = new Countdown(CountdownFunction);
                this.Invoke(d);
            }
        }
        /// <summary>
        /// Runs only once per load: it ends after the reload, or once the view is closed. A new
        /// rotation starts only from the image or web load handlers, so video adverts are never
        /// refreshed.
        /// </summary>
        private async void CountdownToRotation()
        {
            // Each pass takes one second; the loop also stops once the view is disposed.
            while (this.rotationTime > 0 && !this.IsDisposed)
            {
                rotationTime--;
                Thread.Sleep(1000);

                if (this.rotationTime == 0)
                {
                    // A hidden view postpones the reload by 20 seconds at a time until it is
                    // visible again.
                    if (!this.Visible)
                    {
                        rotationTime = 20;
                        continue;
                    }

                    CountdownFunction();
                    try
                    {
                        // Replacing the place means the next RefreshTime and later click and close
                        // reports use the new data.
                        var updatedAdvertplace = await AdvertService.loadAdvert(advertplace.AdvertPlaceKey, isOnlyPic);
                        advertplace = updatedAdvertplace;

                        // Couplet 2 takes the second advert; every other couplet value takes the
                        // first.
                        if (this.CoupletType == 2)
                        {
                            advert = updatedAdvertplace.Advert2;
                        }
                        else
                        {
                            advert = updatedAdvertplace.Advert1;
                        }

                        // If the view became hidden during the load, the new advert is stored but
                        // not shown, and with rotationTime at zero the loop ends.
                        if (this.Visible)
                        { 
                            // ShowAd touches controls, so it runs on the UI thread.
                            this.Invoke(new Action(() =>
                            {
                                ShowAd(advert);
                            }));
                            // The load handlers start the next rotation.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // No reply, or the view closed meanwhile: the refresh ends.
                        ErrorLog.ErrorInfo(ex, "RotationEx");
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Each completed load starts a new countdown on its own background thread.
        /// </summary>
        private void Rotation()
        {
            Thread rotationThread = new Thread(new ThreadStart(CountdownToRotation));
            rotationThread.IsBackground = true;
            rotationThread.Start();
        }

        /// <summary>
        /// Re-places the view; only type 4 also resizes itself here.
        /// </summary>
        private void Control_Resize(object sender, EventArgs e)
        {
            SetLocation(true);
        }

        /// <summary>
        /// Hides the view, then closes the host form and MDI 1 when the parent is named
        /// FormAd_ZALRANEX, or otherwise removes the view from its parent; closeAdvert runs after
        /// Dispose and reads only the advertplace and advert fields.
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            if (this.Parent != null)
            {
                if (this.Parent.Name == "FormAd_ZALRANEX")
                {
                    (this.Parent as Form).Close();
                    AdFormShow.Instance.CloseMdi(1);
                }
                else if (this.Parent.Controls != null && this.Parent.Controls.Contains(this))
                {
                    this.Parent.Controls.Remove(this);
                }
            }
            Dispose(true);
            closeAdvert();
        }

        private void closeAdvert()
        {
            // A JSON text carrying the place key, advert key, resource id and AdvertStatus 1,
            // handed to FireCloseAdvertEvents.
            string parm = "{\"advertplaceKey\":\"" + this.advertplace.AdvertPlaceKey + "\",\"AdvertKey\":\"" + this.advert.AdvertKey + "\",\"AdvertResourceId\":\"" + this.advert.AdvertResourceId + "\",\"AdvertStatus\":1}";
            AdvertManager.FireCloseAdvertEvents(parm);
        }

        /// <summary>
        /// Same steps as the close button; reachable only once the skip countdown has revealed the
        /// label.
        /// </summary>
        private void lblSkipEng_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            if (this.Parent != null)
            {
                if (this.Parent.Name == "FormAd_ZALRANEX")
                {
                    (this.Parent as Form).Close();
                    AdFormShow.Instance.CloseMdi(1);
                }
                else if (this.Parent.Controls != null && this.Parent.Controls.Contains(this))
                {
                    this.Parent.Controls.Remove(this);
                }
            }
            Dispose(true);
            closeAdvert();
        }

        /// <summary>
        /// The view is counted before the refresh timer starts. An image that failed to load
        /// neither counts a view nor starts a refresh.
        /// </summary>
        private void pictureBox_LoadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled)
            {
                return;
            }
            AdvertService.showAdvert(advertplace.AdvertPlaceKey, advert.AdvertKey, advert.AdvertResourceId);
            this.rotationTime = this.advertplace.RefreshTime;
            // A RefreshTime of zero or less starts no refresh.
            if (this.rotationTime > 0)
            {
                Rotation();
            }
        }

        /// <summary>
        /// IsClickAdvert is not awaited, so the URL opens without waiting for the report.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            IsClickAdvert();
            OpenAdvertUrl(advert.getUrl(advertplace.AdvertPlaceKey));
        }

        /// <summary>
        /// Opens only absolute URIs that are neither file nor UNC paths; a relative text or a file
        /// URI is ignored.
        /// </summary>
        private static void OpenAdvertUrl(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile && !uri.IsUnc)
            {
                Process.Start(url);
            }
        }

        /// <summary>
        /// Creates CoreWebView2 only on the first call, turns off its menus, dev tools, zoom,
        /// status bar and accelerator keys, and hooks NewWindowRequested; later calls, such as
        /// refreshes, only navigate. Errors are logged, not thrown.
        /// </summary>
        private async Task InitializeAsync(string advertSource)
        {
            try
            {
                if (this.webView21.CoreWebView2 == null)
                {
                    await this.webView21.EnsureCoreWebView2Async(null);
                    this.webView21.CoreWebView2.Settings.IsWebMessageEnabled = false;
                    this.webView21.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    this.webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                    this.webView21.CoreWebView2.Settings.IsZoomControlEnabled = false;
                    this.webView21.CoreWebView2.Settings.IsStatusBarEnabled = false;
                    // Inside the null check, so the handler is added once however many adverts are
                    // shown.
                    this.webView21.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
                    this.webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                    
                }
                this.webView21.CoreWebView2.Navigate(advertSource);
            }
            catch (Exception ex)
            {
                ErrorLog.ErrorInfo(ex, "WebView2InitializeAsyncEx");
            }
        }

        private void webView21_NavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            // A failed navigation neither counts a view nor starts a refresh, nor does the page's
            // own navigation while a refresh is counting.
            if (e.IsSuccess && this.rotationTime <= 0)
            {
                AdvertService.showAdvert(advertplace.AdvertPlaceKey, advert.AdvertKey, advert.AdvertResourceId);
                this.rotationTime = this.advertplace.RefreshTime;
                if (this.rotationTime > 0)
                {
                    Rotation();
                }
            }
        }

        /// <summary>
        /// Marks the request handled so WebView2 opens no window of its own, logs the URL, reports
        /// a click and shows the URL in a FormBaduAd on a new thread.
        /// </summary>
        private async void CoreWebView2_NewWindowRequested(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NewWindowRequestedEventArgs e)
        {
            e.Handled = true;
            ErrorLog.ErrorInfo("bdAdUrl=" + e.Uri);
            IsClickAdvert();

            string url = e.Uri;

            // With a parent form named FrmWebView2, its size is used and grown by its position
            // when larger than the primary working area: width 2000, working area 1920 and Left 10
            // give 2000 + 10 + 10 = 2020; otherwise the first open form without a parent supplies
            // its client size.
            int width = this.ClientParentWidth;
            int height = this.ClientParentHeight;
            if (control != null)
            {
                if (this.Parent is Form && this.Parent.Name == "FrmWebView2")
                {
                    width = this.Parent.Width;
                    height = this.Parent.Height;
                    if (width > Screen.PrimaryScreen.WorkingArea.Width)
                    {
                        width = width + this.Parent.Bounds.Left + this.Parent.Bounds.X;
                    }
                    if (height > Screen.PrimaryScreen.WorkingArea.Height)
                    {
                        height = height + this.Parent.Bounds.Top + this.Parent.Bounds.Y;
                    }
                }
                else
                {
                    Form _form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(x => x.Parent == null);

                    width = _form.ClientRectangle.Width;
                    height = _form.ClientRectangle.Height;
                }
            }

            // Closes and recreates MDI 2, sizes it and the new form to the computed size, shows
            // the form inside it, then shows MDI 2.
            Thread hthread = new Thread(new ParameterizedThreadStart((obj) =>
            {
                FormBaduAd form = new FormBaduAd(url);

                AdFormShow.Instance.CloseMdi(2);
                AdFormShow.Instance.NewMdi(2);

                form.Height = height;
                form.Width = width;
                AdFormShow.Instance.frmMdi2.Size = new Size(width, height);
                form.MdiParent = AdFormShow.Instance.frmMdi2;
                form.Show();
                AdFormShow.Instance.ShowEx(AdFormShow.Instance.frmMdi2, true, 1);
            }));
            // The apartment must be set before Start; WinForms forms need an STA thread.
            hthread.SetApartmentState(System.Threading.ApartmentState.STA);
            hthread.Start();
        }

        /// <summary>
        /// On stop, seeks to just before the end, plays and pauses, leaving the player paused at
        /// the media's end rather than stopped.
        /// </summary>
        private void axWindowsMediaPlayer1_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            switch (e.newState)
            {
                case (int)WMPLib.WMPPlayState.wmppsStopped:
                    axWindowsMediaPlayer1.Ctlcontrols.currentPosition = axWindowsMediaPlayer1.currentMedia.duration - 0.001;
                    axWindowsMediaPlayer1.Ctlcontrols.play();
                    axWindowsMediaPlayer1.Ctlcontrols.pause();
                    break;
            }
        }

        /// <summary>
        /// Opens the URL first, then reports the click without waiting.
        /// </summary>
        private void axWindowsMediaPlayer1_ClickEvent(object sender, AxWMPLib._WMPOCXEvents_ClickEvent e)
        {
            OpenAdvertUrl(advert.getUrl(advertplace.AdvertPlaceKey));
            IsClickAdvert();
        }

        /// <summary>
        /// Detects whether the app named by pfnName is installed, sends that with the advert keys,
        /// and fires the click event only when the service returns true; errors are logged, never
        /// thrown, since callers do not await it.
        /// </summary>
        private async Task IsClickAdvert()
        {
            try
            {
                string pfnName = advert.pfnName;
                bool isInstallStatus = AdvertManager.DetectInstall(pfnName);
                bool status = await AdvertService.installStatusAdvert(advertplace.AdvertPlaceKey, advert.AdvertKey, advert.AdvertResourceId, isInstallStatus);
                if (status)
                {
                    string parm = "{\"advertplaceKey\":\"" + this.advertplace.AdvertPlaceKey + "\",\"AdvertKey\":\"" + this.advert.AdvertKey + "\",\"AdvertResourceId\":\"" + this.advert.AdvertResourceId + "\"}";
                    AdvertManager.FireClickAdvertEvents(parm);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.ErrorInfo(ex, "ClickAdvertEx");
            }
        }

        /// <summary>
        /// Unhooking Resize stops the parent from calling SetLocation on a disposed view.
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
        /// Creates the child controls and wires their handlers; the positions and sizes set here
        /// for the picture box, web view and player are replaced by docking or centring in the
        /// constructor and UCAdViewLoad.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCAdView));
            this.picClose = new System.Windows.Forms.PictureBox();
            this.panelSkip = new System.Windows.Forms.Panel();
            this.lblSkipEng = new System.Windows.Forms.Label();
            this.lblCountDown = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.panelSkip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
            this.SuspendLayout();
            // 
            // picClose
            // 
            this.picClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
            this.picClose.Location = new System.Drawing.Point(748, 0);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(20, 20);
            this.picClose.TabIndex = 27;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // panelSkip
            // 
            this.panelSkip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSkip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.panelSkip.Controls.Add(this.lblSkipEng);
            this.panelSkip.Controls.Add(this.lblCountDown);
            this.panelSkip.ForeColor = System.Drawing.Color.White;
            this.panelSkip.Location = new System.Drawing.Point(598, 30);
            this.panelSkip.Name = "panelSkip";
            this.panelSkip.Size = new System.Drawing.Size(150, 50);
            this.panelSkip.TabIndex = 28;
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
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(36, 21);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(177, 120);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 29;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // webView21
            // 
            this.webView21.AllowExternalDrop = true;
            this.webView21.CreationProperties = null;
            this.webView21.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webView21.Location = new System.Drawing.Point(230, 21);
            this.webView21.Name = "webView21";
            this.webView21.Size = new System.Drawing.Size(187, 120);
            this.webView21.TabIndex = 30;
            this.webView21.Visible = false;
            this.webView21.ZoomFactor = 1D;
            this.webView21.NavigationCompleted += new System.EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs>(this.webView21_NavigationCompleted);
            // 
            // axWindowsMediaPlayer1
            // 
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(230, 185);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
            this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(187, 173);
            this.axWindowsMediaPlayer1.TabIndex = 31;
            this.axWindowsMediaPlayer1.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(this.axWindowsMediaPlayer1_PlayStateChange);
            this.axWindowsMediaPlayer1.ClickEvent += new AxWMPLib._WMPOCXEvents_ClickEventHandler(this.axWindowsMediaPlayer1_ClickEvent);
            // 
            // UCAdView
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.picClose);
            this.Controls.Add(this.panelSkip);
            this.Controls.Add(this.webView21);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.axWindowsMediaPlayer1);
            this.Name = "UCAdView";
            this.Size = new System.Drawing.Size(768, 432);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            this.panelSkip.ResumeLayout(false);
            this.panelSkip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
