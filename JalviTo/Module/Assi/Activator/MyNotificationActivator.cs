/*
 * Handles a toast notification click by reading a launch string that starts with a marker, opening
 * the URL it carries with the system launcher, and then ending the process. OnActivated passes the
 * raw arguments to ToastAd, and ToastAd shows any exception in a message box.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Windows.System;
using System.Windows.Forms;

namespace JalviTo.Module.Assi.Activator
{
    // The GUID CLSID must be unique to your app. Create a new GUID if copying this code.
    [Guid("fd51400e-19f8-47dd-bebc-8c43a4506525"), ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(NotificationActivator.INotificationActivationCallback))]
    public class MyNotificationActivator : NotificationActivator
    {
        /// <summary>
        /// 激活函数
        /// </summary>
        /// <param name="invokedArgs">激活的具体参数</param>
        /// <param name="userInput">用户选择数据</param>
        /// <param name="appUserModelId">用户注册的AppId</param>
        public override void OnActivated(string invokedArgs, NotificationUserInput userInput, string appUserModelId)
        {
            
            ToastAd(invokedArgs);
        }

        public static void ToastAd(string args)
        {
            try
            {
                
                string[] parts = args.Split(new char[] { '|' });
                string mgadurl = "mgadurl";
                // Arguments without the marker, or with exactly one '|' separator, are ignored and
                // the process keeps running.
                if (!args.Contains(mgadurl) || (parts.Length == 2))
                    return;
                // Assumes the string starts with the marker plus one separator character, so
                // "mgadurl=abc" yields "abc".
                string launchUrl = args.Substring(mgadurl.Length + 1, args.Length - mgadurl.Length - 1);
                string mgadID = string.Empty;
                string mgadName = string.Empty;

                // With three or more '|' fields, the URL comes from the first field only.
                if (parts.Length > 2)
                {
                    launchUrl = parts[0].Substring(mgadurl.Length + 1, parts[0].Length - mgadurl.Length - 1);
                    mgadID = parts[1];
                    mgadName = parts[2];
                }
                // Blocks until the launcher answers, so the process does not exit before the URL
                // is handed off; an invalid URL throws into the catch below.
                bool isLaunched = Launcher.LaunchUriAsync(new Uri(launchUrl)).AsTask().GetAwaiter().GetResult();
                
                // Reached only when launching did not throw; the process ends with exit code 0.
                System.Environment.Exit(0);

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + "," + ex.StackTrace);
            }
        }
    }
}
