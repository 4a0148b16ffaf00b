/*
 * Holds process-wide session state in static properties and connects the host to the SDK. Public
 * methods open the login, store, community and rating windows. Internal Fire methods raise static
 * events back to the host with a null sender. Login state (UserId) and Token gate most features:
 * the store, community and rating paths all build on Token. Windows are shown inside the shared
 * FormShow.frmMdi container, and login completion may first pass an age check chosen by
 * AntiAddition.
 */
using DallaRex.Interface;
using DallaRex.Result;
using DallaRex.Service;
using DallaRex.UI;
using DallaRex.Utils;
using DallaRex.Xml;
using JalviTo.Module.Assi.Other;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Xml;

namespace DallaRex
{
    /// <summary>
    /// 数据中心接口类
    /// </summary>
    public static class ApplicationManager
    {
        /// <summary>
        /// Hidden from the debugger's variable windows; only SetupAsync assigns it, before the
        /// background setup starts.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static string AppKey { get; private set; }

        public static string Token { get; set; }

        public static string UserId { get; set; }
        public static string Debug { get; set; }
        public static string Flag { get; set; }

        public static string StoreUri { get; set; }

        public static string Language { get; set; }
        public static string Region { get; set; }

        public static string MsAppId { get; set; }

        public static string PushUri { get; set; }

        public static double midTime { get; set; }

        public static string Version { get; set; }
        /// <summary>
        /// 活动Url xml
        /// </summary>
        public static XmlNodeList xmlThird { get; set; }

        /// <summary>
        /// Compared with the playerLevel sent in a store request; a value of 0 on either side
        /// disables the tier override in ExchangeManager.OpenMgStore.
        /// </summary>
        public static int PlayerLevel { get; set; }

        /// <summary>
        /// Only the value 1 enables the community bubble, and only for a logged-in user.
        /// </summary>
        public static int Bubble { get; set; }

        /// <summary>
        /// Selects the login-completion path: 0 raises the event directly, 1 runs the age check
        /// first, and any other value raises nothing.
        /// </summary>
        public static int AntiAddition { get; set; }

        public static Form mainForm { get; set; }

        public static bool IsEdge { get; set; }

        public static int ThirdCount { get; set; }
        public static string CID { get; set; }

        public static bool OpenMgStoreInCpp { get; set; }

        public static int AntiAdditionCloseGame { get; set; }
        #region 方法
        /// <summary>
        /// Stores the key before the background setup runs so other members can read it while setup
        /// is still in progress. The method completes once setup has, and a failure of setup
        /// reaches the caller.
        /// </summary>
        public static async Task SetupAsync(string appKey)
        {
            AppKey = appKey;
            await Task.Run(async () =>
            {
                // Task.Run unwraps the inner task, so the outer await waits for IInit.SetupAsync
                // to finish rather than just to start.
                await IInit.SetupAsync(appKey);
            });
        }
        public static async Task InitPush()
        {
            IInit.InitPushUri();
        }
        /// <summary>
        /// 是否已经登录
        /// </summary>
        /// <returns></returns>
        public static bool isLogin()
        {
            // Any non-empty UserId counts as logged in; null and "" both mean logged out.
            if (UserId != null && UserId != "")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 是否为试玩
        /// </summary>
        /// <returns></returns>
        public static bool isTrial()
        {
            // Looks for the pipe-delimited marker, so "|VIP|Trial|" matches while a bare "Trial"
            // does not.
            if (Flag != null && Flag.IndexOf("|Trial|") != -1)
            {
                return true;
            }
            return false;
        }
        internal static void FireInitCompleteEvents(InitResult args)
        {
            if (InitCompleteEvents != null)
            {
                // Static events have no instance to act as sender, so null is passed, as in the
                // other Fire methods here.
                InitCompleteEvents(null, args);
            }
        }

        internal static void FireSecondInitCompleteEvents(string args)
        {
            if (SecondInitCompleteEvents != null)
            {
                SecondInitCompleteEvents(null, args);
            }
        }
        /// <summary>
        /// 支付成功完成事件
        /// </summary>
        internal static void FirePayCompleteEvents(PayResult args)
        {
            if (PaymentCompleteEvents != null)
            {
                PaymentCompleteEvents(null, args);
            }
        }
        /// <summary>
        /// 登录成功完成事件
        /// </summary>
        internal static async void FireLoginCompleteEvents(LoginResult args)
        {
            if (AntiAddition == 0)
            {
                // Closes the shared MDI host before notifying, so the login windows are gone when
                // subscribers run.
                DallaRex.UI.FormShow.CloseMdi();
                if (LoginCompleteEvents != null)
                {
                    LoginCompleteEvents(null, args);
                }
            }
            else if (AntiAddition == 1)
            {
                // The event is raised only for a confirmed adult (result 1); otherwise only the
                // anti-addiction form opened by the check is left showing.
                int ageCheckResult = await CheckAntiAddictionAsync(args);
                if (ageCheckResult == 1)
                {
                    if (LoginCompleteEvents != null)
                    {
                        LoginCompleteEvents(null, args);
                    }
                }
            }
        }

        private static async Task<int> CheckAntiAddictionAsync(LoginResult args)
        {
            int ageCheckResult = 0;
            // Task.Run unwraps the Task<AntiAddition> from IfAntiAsync, so result holds the
            // finished service answer.
            DallaRex.Xml.AntiAddition result = await Task.Run(() =>
            {
                return AntiAdditionService.IfAntiAsync();
            });
            // Exact, case-sensitive comparison: only "False" takes this branch, which opens the
            // form with false and returns 0.
            if (result.Result == "False")
            {
                Form frm = new FrmAntiAddiction(args, false);
                frm.MdiParent = FormShow.frmMdi;
                frm.Show();
            }
            else
            {
                // Example: AntiAge 17 shows the form with true and returns 0; AntiAge 18 returns 1
                // and closes the MDI host.
                if (result.AntiAge < 18)
                {
                    Form frm = new FrmAntiAddiction(args, true);
                    frm.MdiParent = FormShow.frmMdi;
                    frm.Show();
                }
                else
                {
                    ageCheckResult = 1;
                    FormShow.CloseMdi();
                }
            }
            return ageCheckResult;
        }
        /// <summary>
        /// 登录成功事件
        /// </summary>
        internal static void OnLoginComplete(LoginResult args)
        {
            // Raises the event without the AntiAddition check and without closing the MDI host
            // that FireLoginCompleteEvents applies.
            if (LoginCompleteEvents != null)
            {
                LoginCompleteEvents(null, args);
            }
        }
        /// <summary>
        /// 防沉迷关闭游戏结果
        /// </summary>
        internal static void OnAntiAddictionCloseGame(string result)
        {
            if (AntiAddictionCloseGameEvent != null)
            {
                AntiAddictionCloseGameEvent(null, result);
            }
        }

        /// <summary>
        /// 修改密码/找回密码事件
        /// </summary>
        internal static void FirePwChangeEvents(PwResult args)
        {
            if (PwChangeEvents != null)
            {
                PwChangeEvents(null, args);
            }
        }
        /// <summary>
        /// 获取cid
        /// </summary>
        /// <returns></returns>
        public static string GetCid()
        {
            DeviceInfo d = new DeviceInfo();
            // Blocks the calling thread until the device query finishes; GetAwaiter().GetResult()
            // rethrows the original exception rather than an AggregateException.
            return d.GetCid().GetAwaiter().GetResult();
        }
        /// <summary>
        /// 获取广告Id
        /// </summary>
        /// <returns></returns>
        public static string GetAdvertisingId()
        {
            DeviceInfo d = new DeviceInfo();
            // A new DeviceInfo is created on each call, so nothing is cached here.
            return d.AdvertisingId;
        }
        /// <summary>
        /// 打开登录界面
        /// </summary>
        public static void OpenMgLogin()
        {
            ErrorLog.ErrorInfo("OpenMgLogin-Start" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            ExchangeManager exchange = new ExchangeManager();
            // ExchangeManager.OpenMgLogin contains no await, so it runs synchronously and this
            // call can block for up to about 30 seconds while it waits for Token.
            exchange.OpenMgLogin();
        }
        /// <summary>
        /// 打开Mg支付中心
        /// </summary>
        public static void OpenMgStore()
        {
            string storeBaseUrl = "https://api.store-service.example/store/";
            // Token is appended as the final path segment; a null Token yields the bare base URL.
            string paymentUrl = storeBaseUrl + Token;
            // Only the base is logged, not the URL that carries the token.
            ErrorLog.ErrorInfo(string.Format("PaymentUrl=" + storeBaseUrl));

            Form frm = new FrmWeb(paymentUrl);
            FormShow.NewMdi();
            // IsMdiContainer must be true before a child's MdiParent is set, otherwise WinForms
            // throws ArgumentException.
            FormShow.frmMdi.IsMdiContainer = true;
            frm.MdiParent = FormShow.frmMdi;
            FormShow.frmMdi.WindowState = FormWindowState.Normal;
            frm.Show();
            FormShow.Instance.ShowEx(FormShow.frmMdi, true, 1);
        }
        /// <summary>
        /// 获取推送秘钥
        /// </summary>
        /// <returns></returns>
        public static string GetPushUri()
        {
            // Subscribers and the caller receive the same stored value, which may be null if no
            // push URI has been set.
            FirePushUriEvents(new PushUriResult
            {
                UriResult = PushUri
            });
            return PushUri;
        }
        /// <summary>
        /// 是否打开社区气泡
        /// </summary>
        /// <returns></returns>
        public static bool IsOpenBubble()
        {
            bool isOpen = false;
            // Same condition the bubble-showing methods use; the result is logged on every call.
            if (isLogin() && Bubble == 1)
            {
                isOpen = true;
            }
            ErrorLog.ErrorInfo(string.Format("IsOpenBubble=" + isOpen.ToString()));
            return isOpen;
        }
        /// <summary>
        /// 打开社区
        /// </summary>
        public static void OpenMgBubble()
        {
            // The {TOKEN} placeholder in the template is replaced by the current token, and a null
            // Token removes it; the log line records the template, not the substituted URL.
            string communityUrl = UrlInvariant.ScdUrl.Replace("{TOKEN}", Token);
            Form frm = new FrmCommunity(communityUrl);
            ErrorLog.ErrorInfo("社区url=" + UrlInvariant.ScdUrl);
            FormShow.NewMdi();
            frm.MdiParent = FormShow.frmMdi;
            frm.Show();
            FormShow.Instance.ShowEx(FormShow.frmMdi, true, 1);

        }
        /// <summary>
        /// 以主窗口为所有者模态显示窗体
        /// </summary>
        private static void ShowEx(Form form)
        {
            // The owner is the process main window handle, so the dialog stays modal over it and
            // the call blocks until the dialog closes.
            IWin32Window winHndl = new MyWin32Window(Process.GetCurrentProcess().MainWindowHandle);
            form.ShowDialog(winHndl);
        }
        /// <summary>
        /// 显示社区气泡
        /// </summary>
        public static void ShowBubble(Form form, int left = 0, int top = 0)
        {
            // The control is constructed even when the condition below fails; in that case it is
            // simply never added.
            ucBubble1 bubble = new ucBubble1();
            if (isLogin() && Bubble == 1)
            {
                // Both zero selects the default placement, so (0, 0) itself cannot be requested;
                // form height 600 and bubble height 100 give (0, 250), while a single zero such as
                // (0, 50) is used as given.
                if (left == 0 && top == 0)
                {
                    bubble.Location = new Point(0, (form.Height - bubble.Height) / 2);
                }
                else
                {
                    bubble.Location = new Point(left, top);
                }
                // Adding it to Controls parents it to the form, and BringToFront keeps it above
                // the form's existing controls.
                form.Controls.Add(bubble);
                bubble.BringToFront();
                bubble.Parent = form;
            }
        }
        /// <summary>
        ///显示社区气泡
        /// </summary>
        /// <param name="ptr"></param>
        public static void ShowBubble3(IntPtr ptr, int left = 0, int top = 0)
        {
            // Control.FromHandle returns null for a handle that is not a WinForms control in this
            // process; that null fails at formMain.Height when the bubble is due to show, and a
            // control that is not a Form fails the cast at once.
            Form formMain = (Form)System.Windows.Forms.Control.FromHandle(ptr);
            ucBubble bubble = new ucBubble();
            if (isLogin() && Bubble == 1)
            {
                if (left == 0 && top == 0)
                {
                    bubble.Location = new Point(0, (formMain.Height - bubble.Height) / 2);
                }
                else
                {
                    bubble.Location = new Point(left, top);
                }
                formMain.Controls.Add(bubble);
                bubble.BringToFront();
                bubble.Parent = formMain;
            }
        }
        /// <summary>
        ///显示气泡
        /// </summary>
        public static void ShowBubble1(int left = 0, int top = 0)
        {
            FrmBubble bubble = new FrmBubble();
            // GetWindowRect fills rectP with the main window's rectangle in screen coordinates.
            FormShow.RECT rectP = default(FormShow.RECT);
            FormShow.GetWindowRect(Process.GetCurrentProcess().MainWindowHandle, ref rectP);
            // This value is the main window's height (Bottom minus Top). It is
            // used to centre the bubble vertically.
            int windowHeight = rectP.Bottom - rectP.Top;
            int windowLeft = rectP.Left;
            int windowTop = rectP.Top;
            if (isLogin() && Bubble == 1)
            {
                // Shown first with mainForm as owner and positioned afterwards; as a top-level
                // form, its Top and Left are screen coordinates matching rectP.
                bubble.Show(mainForm);
                if (left == 0 && top == 0)
                {
                    // Example: rect Top 100 and Bottom 700 with bubble height 200 give Top = 100 +
                    // (600 - 200) / 2 = 300, aligned with the window's left edge.
                    bubble.Top = windowTop + (windowHeight - bubble.Height) / 2;
                    bubble.Left = windowLeft;
                }
                else
                {
                    // Custom placement is in screen coordinates, not relative to the main window.
                    bubble.Location = new Point(left, top);
                }
                bubble.Show();
            }
        }
        /// <summary>
        /// 支付窗口关闭事件
        /// </summary>
        internal static void FirePayWindowCloseEvents()
        {
            if (PayWindowCloseEvents != null)
            {
                // Plain EventHandler with no payload type, so both sender and args are null.
                PayWindowCloseEvents(null, null);
            }
        }
        /// <summary>
        /// 打开pay
        /// </summary>
        /// <param name="message"></param>
        public static void OpenMgStore(string message)
        {
            ExchangeManager exchange = new ExchangeManager();
            // ExchangeManager.OpenMgStore parses the JSON and chooses between direct payment and
            // the pay form.
            exchange.OpenMgStore(message);
        }
        /// <summary>
        /// 打开支付日志
        /// </summary>
        /// <param name="isError"></param>
        public static void OpenMgLog(bool isError)
        {
            // Only sets the ErrorLog.IsError flag; no window is opened.
            ErrorLog.IsError = isError;
        }
        /// <summary>
        /// 推送Uri
        /// </summary>
        /// <param name="args"></param>
        internal static void FirePushUriEvents(PushUriResult args)
        {
            if (PushUriEvents != null)
            {
                PushUriEvents(null, args);
            }
        }
        /// <summary>
        /// 评价返回api地址
        /// </summary>
        internal static void FireRatingEvents(string args)
        {
            if (RatingEvents != null)
            {
                RatingEvents(null, args);
            }
        }

        /// <summary>
        /// 评价返回是否评价地址
        /// </summary>
        internal static void FireIsRatingEvents(string args)
        {
            if (IsRatingEvents != null)
            {
                IsRatingEvents(null, args);
            }
        }
        /// <summary>
        /// 显示评论窗口
        /// </summary>
        public static async Task ShowRatingReview()
        {
            try
            {
                // Without a token no request is made, and the method falls through to raise "0".
                if (Token != null && Token != "")
                {
                    var ctx = Windows.Services.Store.StoreContext.GetDefault();
                    // A desktop process has no CoreWindow, so StoreContext must be given the owner
                    // window through IInitializeWithWindow before any UI request.
                    IInitializeWithWindow initWindow = (IInitializeWithWindow)(object)ctx;
                    IntPtr mw = Process.GetCurrentProcess().MainWindowHandle;
                    initWindow.Initialize(mw);
                    Windows.Services.Store.StoreSendRequestResult result = await Windows.Services.Store.StoreRequestHelper.SendRequestAsync(ctx, 16u, string.Empty);
                    if (result.ExtendedError == null && result.Response != null)
                    {
                        // Substring test on the raw response text, and both words must appear;
                        // then "1" is raised, the rating is reported, and the early return skips
                        // the "0" event.
                        if (result.Response.Contains("success") && result.Response.Contains("status"))
                        {
                            FireRatingEvents("1");
                            await RatingService.RatingAsync();
                            return;
                        }
                    }
                    else
                    {
                        // Errors are shown in a message box, and the method then raises "0" below.
                        if (result.ExtendedError != null)
                        {
                            System.Windows.Forms.MessageBox.Show("ShowRatingReview error:" + result.ExtendedError.Message);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("ShowRatingReview error:unkown");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and rethrown, so "0" is not raised on failure, including a
                // failure in RatingService.RatingAsync after "1" was already raised.
                ErrorLog.ErrorInfo(ex, "ShowRatingReviewEx");
                throw;
            }
            // Reached when there is no token, when an error was reported, or when the response
            // lacks the expected words.
            FireRatingEvents("0");
        }
        /// <summary>
        /// 是否显示了评论窗口
        /// </summary>
        public static async Task<bool> IsRatingReview()
        {
            try
            {
                bool hasRated = false;
                if (Token != null && Token != "")
                {
                    hasRated = await RatingService.IsRatingAsync();
                    string payload = string.Empty;
                    // The payload is a comma-separated flag and message, and its flag matches the
                    // returned value.
                    if (hasRated)
                    {
                        payload = "1,User has commented";
                    }
                    else
                    {
                        payload = "0,The user hasn't commented yet";
                    }
                    FireIsRatingEvents(payload);
                }
                // With no token, returns false without raising IsRatingEvents.
                return hasRated;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region 属性事件
        /// <summary>
        /// Static events hold their subscribers until they are removed, and the raising code in
        /// this class always passes a null sender.
        /// </summary>
        public static event EventHandler<InitResult> InitCompleteEvents;
        public static event EventHandler<string> SecondInitCompleteEvents;
        public static event EventHandler<PayResult> PaymentCompleteEvents;
        public static event EventHandler<LoginResult> LoginCompleteEvents;
        public static event EventHandler<PwResult> PwChangeEvents;
        public static event EventHandler<PayResult> PayResultChangeEvents;
        public static event EventHandler<PushUriResult> PushUriEvents;
        public static event EventHandler PayWindowCloseEvents;
        public static event EventHandler<string> RatingEvents;
        public static event EventHandler<string> IsRatingEvents;
        public static event EventHandler<string> AntiAddictionCloseGameEvent;
        #endregion
    }
}
