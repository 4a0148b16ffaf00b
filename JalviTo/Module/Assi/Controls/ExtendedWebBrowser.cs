namespace JalviTo.Module.Assi.Controls
{
    using Microsoft.Win32;
    using JalviTo.Module.Assi.ControlsEvents;
    using JalviTo.Module.Assi.Events;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Security.AccessControl;
    using System.Windows.Forms;

    /// <summary>
    /// 类ExtendedWebBrowser.
    /// </summary>
    /// <seealso cref="System.Windows.Forms.WebBrowser" />
    public class ExtendedWebBrowser : WebBrowser
    {
        /// <summary>
        /// The cookie
        /// </summary>
        AxHost.ConnectionPointCookie cookie;
        /// <summary>
        /// The events
        /// </summary>
        WebBrowserExtendedEvents events;
        /// <summary>
        /// The auto scale mode
        /// </summary>
        private AutoScaleMode AutoScaleMode;
        /// <summary>
        /// The components
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Initializes static members of the <see cref="ExtendedWebBrowser"/> class.
        /// </summary>
        static ExtendedWebBrowser()
        {
            // Runs once, before the first instance creates the browser control. The feature
            // settings must already be in the registry when the control loads in this process.
            SetBrowserFeatureControl();
        }
        /// <summary>
        /// Called before a navigation starts.
        /// </summary>
        /// <param name="URL">The URL.</param>
        /// <param name="targetFrameName">Name of the target frame.</param>
        /// <param name="cancel">if set to <c>true</c> [cancel].</param>
        internal void OnBeforeNavigate(string URL, string targetFrameName, out bool cancel)
        {
            // Navigations are never cancelled.
            cancel = false;
        }
        /// <summary>
        /// Called before a new window opens.
        /// </summary>
        /// <param name="URL">The URL.</param>
        /// <param name="cancel">if set to <c>true</c> [cancel].</param>
        internal void OnBeforeNewWindow(string URL, out bool cancel)
        {
            // New windows are never cancelled.
            cancel = false;
        }
        /// <summary>
        /// Creates the events sink and connects it to the underlying ActiveX control.
        /// </summary>
        protected override void CreateSink()
        {
            // MUST call the base class for ActiveX Control Hosting support 
            base.CreateSink();
            // Create an instance of our extended events sink class. 
            this.events = new WebBrowserExtendedEvents(this);
            // Using the base class AxHost ConnectionPointCookie class
            // Create a conection point cookie, connecting the events sink to the 
            // underlying ActiveX control.
            // NOTE: Do NOT attempt to connect to HtmlDocument events, it will throw an exception
            // Just connect to the WebBrowser control, the HtmlDocument events 
            // will be hooked automatically.
            this.cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance,
              this.events, typeof(DWebBrowserEvents2));
        }
        /// <summary>
        /// Detach the sink.
        /// </summary>
        protected override void DetachSink()
        {
            // Remember to clean up the connection point
            if (null != cookie)
            {
                // Disconnecting stops the control from calling the events sink. It runs before the
                // base detach, and nulling the cookie keeps a second detach from disconnecting
                // twice.
                cookie.Disconnect();
                cookie = null;
            }
            base.DetachSink();
        }
        /// <summary>
        /// Occurs when [before navigate].
        /// </summary>
        public event EventHandler BeforeNavigate;
        /// <summary>
        /// Occurs when [before new window].
        /// </summary>
        public event EventHandler BeforeNewWindow;
        /// <summary>
        /// Sets the browser feature control.
        /// </summary>
        private static void SetBrowserFeatureControl()
        {
            // http://msdn.microsoft.com/en-us/library/ee330720(VS.85).aspx

            // FeatureControl settings are per-process
            var fileName = System.IO.Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);

            // make the control is not running inside Visual Studio Designer
            if (String.Compare(fileName, "devenv.exe", true) == 0 || String.Compare(fileName, "XDesProc.exe", true) == 0)
                return;

            // BROWSER_EMULATION takes a document-mode number. For the other features, 1 turns the
            // feature on and 0 turns it off for this executable name.
            SetBrowserFeatureControlKey("FEATURE_BROWSER_EMULATION", fileName, GetBrowserEmulationMode());
            SetBrowserFeatureControlKey("FEATURE_AJAX_CONNECTIONEVENTS", fileName,1);
            SetBrowserFeatureControlKey("FEATURE_ENABLE_CLIPCHILDREN_OPTIMIZATION", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_MANAGE_SCRIPT_CIRCULAR_REFS", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_DOMSTORAGE", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_GPU_RENDERING", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_IVIEWOBJECTDRAW_DMLT9_WITH_GDI", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_DISABLE_LEGACY_COMPRESSION", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_LOCALMACHINE_LOCKDOWN", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_BLOCK_LMZ_OBJECT", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_BLOCK_LMZ_SCRIPT", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_DISABLE_NAVIGATION_SOUNDS", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_SCRIPTURL_MITIGATION", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_SPELLCHECKING", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_STATUS_BAR_THROTTLING", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_TABBED_BROWSING", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_VALIDATE_NAVIGATE_URL", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_WEBOC_DOCUMENT_ZOOM", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_WEBOC_POPUPMANAGEMENT", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_WEBOC_MOVESIZECHILD", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_ADDON_MANAGEMENT", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_WEBSOCKET", fileName, 1);
            SetBrowserFeatureControlKey("FEATURE_WINDOW_RESTRICTIONS", fileName, 0);
            SetBrowserFeatureControlKey("FEATURE_XMLHTTP", fileName, 1); 
        }
        /// <summary>
        /// Sets the browser feature control key.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <param name="appName">Name of the application.</param>
        /// <param name="value">The value.</param>
        private static void SetBrowserFeatureControlKey(string feature, string appName, uint value)
        {
            // Under HKEY_CURRENT_USER, so writing needs no administrator rights. CreateSubKey
            // opens the key or creates it when missing.
            var featureControlRegKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\";

            using (var key = Registry.CurrentUser.CreateSubKey(
                featureControlRegKey + feature,
                RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                var currentValue = key.GetValue(appName);
                // Writes only when the value is missing or differs, so repeated starts leave the
                // registry untouched.
                if (currentValue == null || uint.Parse(currentValue.ToString()) != value)
                    key.SetValue(appName, value, RegistryValueKind.DWord);
            }
        }
        /// <summary>
        /// Gets the browser emulation mode.
        /// </summary>
        /// <returns>uint.</returns>
        /// <exception cref="System.ApplicationException">Microsoft Internet Explorer is required!</exception>
        // http://msdn.microsoft.com/en-us/library/ee330730.aspx#browser_emulation
        private static uint GetBrowserEmulationMode()
        {
            int browserVersion = 7;
            using (var ieKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer",
                RegistryKeyPermissionCheck.ReadSubTree,
                System.Security.AccessControl.RegistryRights.QueryValues))
            {
                // On newer installs svcVersion holds the real version; Version is read only when
                // svcVersion is absent. Neither present means no browser, so this throws.
                var version = ieKey.GetValue("svcVersion");
                if (null == version)
                {
                    version = ieKey.GetValue("Version");
                    if (null == version)
                        throw new ApplicationException("Microsoft Internet Explorer is required!");
                }
                // Only the major number counts: "11.0.19041.1" gives 11. If parsing fails,
                // TryParse leaves 0, not the initial 7.
                int.TryParse(version.ToString().Split('.')[0], out browserVersion);
            }

            // Any major version not listed below, including 11, 0 and higher numbers, maps to
            // 11000.
            uint mode = 11000; // Internet Explorer 11. Webpages containing standards-based !DOCTYPE directives are displayed in IE11 Standards mode. Default value for Internet Explorer 11.
            switch (browserVersion)
            {
                case 7:
                    mode = 7000; // Webpages containing standards-based !DOCTYPE directives are displayed in IE7 Standards mode. Default value for applications hosting the WebBrowser Control.
                    break;
                case 8:
                    mode = 8000; // Webpages containing standards-based !DOCTYPE directives are displayed in IE8 mode. Default value for Internet Explorer 8
                    break;
                case 9:
                    mode = 9000; // Internet Explorer 9. Webpages containing standards-based !DOCTYPE directives are displayed in IE9 mode. Default value for Internet Explorer 9.
                    break;
                case 10:
                    mode = 10000; // Internet Explorer 10. Webpages containing standards-based !DOCTYPE directives are displayed in IE10 mode. Default value for Internet Explorer 10.
                    break;

            } // switch
            return mode;
        }
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
} 
