using DallaRex.Controls;
using DallaRex.Service;
using DallaRex.UI;
using DallaRex.Utils;
using DallaRex.Xml;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DallaRex
{
    /// <summary>
    /// 广告接口类
    /// </summary>
    public static class AdvertManager
    {
        /// <summary>
        /// Opens the ad place of info.advertplaceKey over the game's control, or, with no control,
        /// in the ad host form shown modally over the game window. A stopped place (StopFlag 1,
        /// also an unknown key) shows nothing. A couplet (type 3) puts its two sides on.
        /// </summary>
        public static async Task ShowAdvert(Control control, AdvertClientInfo info)
        {
            Advertplace advertplace = await AdvertService.loadAdvert(info.advertplaceKey, info.isOnlyPic);
            ErrorLog.ErrorInfo("ShowAdvert=" + info.advertplaceKey + ",StopFlag=" + advertplace.StopFlag);
            if (advertplace.StopFlag == 1)
            {
                return;
            }

            List<UCAdView> views = new List<UCAdView>();
            if (advertplace.Type == 3)
            {
                views.Add(new UCAdView(control, advertplace, advertplace.Advert1, 1, info));
                views.Add(new UCAdView(control, advertplace, advertplace.Advert2, 2, info));
            }
            else
            {
                views.Add(new UCAdView(control, advertplace, advertplace.Advert1, 0, info));
            }

            if (control != null)
            {
                foreach (UCAdView view in views)
                {
                    control.Controls.Add(view);
                    view.BringToFront();
                }
                return;
            }

            // The ad host form: the views side by side, in MDI window 1, which the view's close closes.
            Form adForm = new Form();
            adForm.Name = "FormAd_ZALRANEX";
            adForm.FormBorderStyle = FormBorderStyle.None;
            adForm.StartPosition = FormStartPosition.Manual;
            int width = 0;
            int height = 0;
            foreach (UCAdView view in views)
            {
                view.Left = width;
                width += view.Width;
                height = Math.Max(height, view.Height);
                adForm.Controls.Add(view);
            }
            adForm.ClientSize = new Size(width, height);

            AdFormShow.Instance.CloseMdi(1);
            AdFormShow.Instance.NewMdi(1);
            AdFormShow.Instance.SizeMdi(adForm.Size);
            adForm.MdiParent = AdFormShow.Instance.frmMdi;
            adForm.Show();
            AdFormShow.Instance.ShowEx(AdFormShow.Instance.frmMdi, true, 1);
        }

        /// <summary>
        /// The exit ad's URL of the place ("" when it has none), reported to the server.
        /// </summary>
        public static async Task<string> GetExitAdvertUrl(string advertplaceKey)
        {
            Advertplace advertplace = await AdvertService.loadAdvert(advertplaceKey, false);
            string exitUrl = advertplace.GetExitUrl();
            advertplace.ReportExitAd(exitUrl);
            return exitUrl;
        }

        /// <summary>
        /// Whether the app's package folder exists under LocalApplicationData\Packages, as
        /// XmlParse.ParseAdvertTask checks it.
        /// </summary>
        internal static bool DetectInstall(string pfnName)
        {
            string localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Directory.Exists(string.Format("{0}\\Packages\\{1}", localAppDataPath, pfnName));
        }

        /// <summary>
        /// 广告关闭事件; the text is JSON with advertplaceKey, AdvertKey and AdvertResourceId.
        /// </summary>
        internal static void FireCloseAdvertEvents(string args)
        {
            if (CloseAdvertEvents != null)
            {
                CloseAdvertEvents(null, args);
            }
        }

        /// <summary>
        /// 广告点击事件, raised once the server accepted the click.
        /// </summary>
        internal static void FireClickAdvertEvents(string args)
        {
            if (ClickAdvertEvents != null)
            {
                ClickAdvertEvents(null, args);
            }
        }

        public static event EventHandler<string> CloseAdvertEvents;
        public static event EventHandler<string> ClickAdvertEvents;
    }
}
