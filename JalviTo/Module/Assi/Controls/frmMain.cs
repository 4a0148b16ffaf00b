/*
 * Hosts an ExtendedWebBrowser in a fixed-size form and gives the page's script a
 * ThirdLoginExchangeManager to call through the browser's scripting object. Callers size and
 * center the form with SetSizeAndCenterScreen, show it with ShowEx, navigate with LoadUrl and call
 * page functions with Nofify. A user's close only hides the form. A hot-key message minimizes it,
 * and a double-click on the tray icon restores it from the minimized state. HttpGet is a blocking
 * GET helper.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Net;

using Windows.Foundation;
using Windows.System;
using Windows.ApplicationModel.Store;
using JalviTo.Module.Assi.Other;

namespace JalviTo.Module.Assi.Controls
{
    [ComVisible(true)]
    public partial class frmMain : Form
    {
        public const string FrmMainName = "Webbrowser Main Form";
        
        /// <summary>
        /// Set only by ShowEx when an owner is requested, and then reused by the ShowDialog or Show
        /// call in the same method.
        /// </summary>
        IWin32Window nativeWindow;
        Process unityProcess;

        public frmMain()
        {
            StartPosition = FormStartPosition.CenterScreen;
            // Must run before the lines below, because it creates btnTest and webBrowser1. The
            // border and maximize settings that follow override the designer's values.
            InitializeComponent();

            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;

            btnTest.Visible = false;
            webBrowser1.ScriptErrorsSuppressed = true;
            // Page script reaches this object's public methods through window.external. It is
            // built without a sign-in form, so its loginForm is null and the result and close
            // calls it guards with ?. are skipped.
            webBrowser1.ObjectForScripting = new ThirdLoginExchangeManager();

            this.Name = FrmMainName;
        }

        /// <summary>
        /// Centers a w by h rectangle on the primary screen. For example, with w=800 and h=600 on a
        /// 1920x1080 screen, the spare space is 1120 by 480, so the origin is (560, 240). A size
        /// larger than the screen gives a negative origin. MaximizedBounds gets the same rectangle,
        /// so maximizing keeps this size and place.
        /// </summary>
        public void SetSizeAndCenterScreen(int w ,int h)
        {
            int spareWidth = Screen.PrimaryScreen.Bounds.Width - w;
            int spareHeight = Screen.PrimaryScreen.Bounds.Height - h;
            Rectangle rect = new Rectangle(
            (int)(spareWidth * 0.5),
            (int)(spareHeight * 0.5),
            w,
            h);
            this.Bounds = rect;
            this.MaximizedBounds = rect;
        }
        /// <summary>
        /// With the owner flag set, the owner is the current process's main window handle. A dialog
        /// call blocks until the form closes, while Show returns at once.
        /// </summary>
        public void ShowEx(bool isDialog = false, bool isSetNativeWindowAsOwnerOnShow = false)
        {
            if (isSetNativeWindowAsOwnerOnShow)
            {
                nativeWindow = new MyWin32Window(Process.GetCurrentProcess().MainWindowHandle);
            }

            
                if (isDialog)
                {
                    if (isSetNativeWindowAsOwnerOnShow)
                    {
                        ShowDialog(nativeWindow);
                    }
                    else
                    {
                        ShowDialog();
                    }
                }
                else
                {
                    if (isSetNativeWindowAsOwnerOnShow)
                    {
                        Show(nativeWindow);
                    }
                    else
                    {
                        Show();
                    }
                }
            
        }
        

        public ExtendedWebBrowser getWebview()
        {
            return webBrowser1;
        }
        public void LoadUrl(String url)
        {
            webBrowser1.Navigate(url);
        }

        private void RatingButton_Click(object sender, EventArgs e)
        {
        }
         

        private async void Form1_Load(object sender, EventArgs e)
        {
            String pagePath = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Resources\\MGH5SDK调用示例.html");
            String url = "file:///" + pagePath;
            
        }
        
        private void Form1_SizeChanged(object sender, System.EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                notifyIcon1.Visible = true;
            }
        }

        /// <summary>
        /// Blocks on the asynchronous response with Wait, so a failed request surfaces as an
        /// AggregateException. The body is always decoded as UTF-8, whatever charset the server
        /// declares.
        /// </summary>
        private static String HttpGet(String url)
        {
            WebRequest webRequest = WebRequest.Create(url);
            // 发送请求
            webRequest.Method = "GET";
            Task<WebResponse> responseTask = webRequest.GetResponseAsync();
            responseTask.Wait();
            WebResponse response = responseTask.Result;

            StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            var content = streamReader.ReadToEnd();
            streamReader.Dispose();
            response.Dispose();
            return content;
        }


        /// <summary>
        /// Acts only when the form is minimized. It hides the tray icon again, reversing what
        /// Form1_SizeChanged did on minimize.
        /// </summary>
        void notifyIcon1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                Show();
                this.WindowState = FormWindowState.Normal;
                Activate();
                notifyIcon1.Visible = false;
            }
        }

        private void Form1_Activated(object sender, System.EventArgs e)
        {
        }

        private void Form1_Leave(object sender, System.EventArgs e)
        {
        }
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // 0x0312 is the Win32 WM_HOTKEY message. Only the hot key with id 100 minimizes the
            // form. base.WndProc still runs for every message, so normal handling goes on.
            if (m.Msg == 0x0312)
            {
                if (m.WParam.ToInt32() == 100)
                {
                    this.WindowState = FormWindowState.Minimized;
                }
            }
            base.WndProc(ref m);
        }
        public void Nofify()
        {
            this.webBrowser1.Document.InvokeScript("alert", new string[] { "C#访问JavaScript脚本" });
        }
        /// <summary>
        /// Calls the page's global script function by name with string arguments. The document must
        /// already be loaded, or Document is null.
        /// </summary>
        public void Nofify(string method, params string[] para)
        {
            this.webBrowser1.Document.InvokeScript(method, para);
        }

        private void webBrowser1_BeforeNewWindow(object sender, EventArgs e)
        {

        }

        private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {

        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            
        }
        
        private void btnTest_Click(object sender, EventArgs e)
        {

        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user's close only hides the form, so it and the page in its browser survive and
            // can be shown again; a shutdown or an application exit closes it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// btnTest is hidden in the constructor, so this handler runs only if something shows the
        /// button again.
        /// </summary>
        private async void btnTest_Click_1(object sender, EventArgs e)
        {

            DallaRex.ApplicationManager.ShowRatingReview();


        }

        private void Statue_Of_Liberty_Click(object sender, EventArgs e)
        {
            ShowMap(40.689247, -74.044502);
        }

        private async void ShowMap(double lat, double lon)
        {
        }
    }
}
