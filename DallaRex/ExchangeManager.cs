/*
 * Exposed to COM, it handles requests passed in as strings: a JSON store request, a login request,
 * a community window size and a debug-flag query. OpenMgStore parses the request and, using the
 * player level held in ApplicationManager, chooses between direct payment through PaymentManager
 * and a pay form in the shared MDI host. OpenMgLogin waits for ApplicationManager.Token, then
 * opens registration or second login depending on the saved credentials. OpenMgScd calls
 * OpenMgLogin to obtain a logged-in user before it opens the community window.
 */
using DallaRex.Interface;
using DallaRex.UI;
using DallaRex.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DallaRex.Service;
using Windows.ApplicationModel;
using System.Diagnostics.CodeAnalysis;

namespace DallaRex
{
    [ComVisible(true)]
    public class ExchangeManager
    {
        public object Newtonsoft { get; private set; }

        public void OpenMgStore(string message)
        {
            // Invalid JSON throws here; each missing key leaves its variable at null or 0.
            JObject ob = JObject.Parse(message);
            string comment = null;
            string goodsKey = null;
            string callback = null;
            string isOnlyMsPay = null;
            int playerLevel = 0;
            try
            {
                if (ob.SelectToken("comment") != null)
                {
                    // JValue.ToString returns a string value without quotes; an object or array
                    // value comes through as JSON text.
                    comment = ob.SelectToken("comment").ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            try
            {
                if (ob.SelectToken("goodsKey") != null)
                {
                    goodsKey = ob.SelectToken("goodsKey").ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            try
            {
                if (ob.SelectToken("callback") != null)
                {
                    callback = ob.SelectToken("callback").ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            try
            {
                if (ob.SelectToken("isOnlyMsPay") != null)
                {
                    isOnlyMsPay = ob.SelectToken("isOnlyMsPay").ToString();
                }

            }
            catch (Exception)
            {
                throw;
            }

            try
            {
                if (ob.SelectToken("playerLevel") != null)
                {
                    // The cast throws if the value cannot convert to int, such as a non-numeric
                    // string.
                    playerLevel = (int)ob.SelectToken("playerLevel");
                }
            }
            catch (Exception)
            {
                throw;
            }
            // An absent or empty flag means "0".
            if (isOnlyMsPay == null  || isOnlyMsPay == "")
            {
                isOnlyMsPay = "0";
            }
            //1.180529修改逻辑改为0是完全匹配，1是只显示小于玩家本身的档位
            if (isOnlyMsPay == "0" && ApplicationManager.PlayerLevel != 0 && playerLevel !=0 && playerLevel < ApplicationManager.PlayerLevel)
            {
                isOnlyMsPay = "1";
            }
            // Any value other than "1", such as "0" or "2", reaches FrmPay and is passed to it
            // unchanged.
            if (isOnlyMsPay == "1")
            {
                PaymentManager payMs = new PaymentManager(goodsKey,callback,comment);
                payMs.OpenMsPay();
            }
            else
            {
                Form frm = new FrmPay(goodsKey, comment, callback,isOnlyMsPay);
                // The previous host is closed before a new one is created, which
                // ApplicationManager.OpenMgStore does not do.
                FormShow.CloseMdi();
                FormShow.NewMdi();
                FormShow.frmMdi.IsMdiContainer = true;
                frm.MdiParent = FormShow.frmMdi;
                FormShow.frmMdi.WindowState = FormWindowState.Normal;
                frm.Show();
                FormShow.Instance.ShowEx(FormShow.frmMdi, true, 1);
            }
        }

        public async void OpenMgLogin()
        {
            bool isInitOk = false;
            int count = 0;
            // Polls up to 30 times at one-second intervals with Thread.Sleep; with no await, this
            // blocks the calling thread, for about 30 seconds if Token never arrives.
            while (count < 30)
            {
                count++;
                if (ApplicationManager.Token != null && ApplicationManager.Token != "")
                {
                    isInitOk = true;
                    break;
                }
                Thread.Sleep(1000);
            }
            if (!isInitOk)
            {
                MessageBox.Show("init error");
                return;
            }
            UserInfo.Instance.ReadXml();
            // A missing account or password opens registration; when both are present, the
            // second-login form opens.
            if (string.IsNullOrEmpty(UserInfo.Instance.Account) || string.IsNullOrEmpty(UserInfo.Instance.Password))
            {
                Form frm = new FrmRegistry();
                FormShow.NewMdi();
                frm.MdiParent = FormShow.frmMdi;
                frm.Show();
            }
            else
            {
                Form frm = new FrmSecondLogin();
                FormShow.NewMdi();
                frm.MdiParent = FormShow.frmMdi;
                frm.Show();
            }

            FormShow.Instance.ShowEx(FormShow.frmMdi, true, 1);
        }

        public async void OpenMgScd(string size)
        {
            // The second check shows the window only if UserId is set by the time OpenMgLogin
            // returns.
            if (!ApplicationManager.isLogin())
            {
                OpenMgLogin();
            }
            if (ApplicationManager.isLogin())
            {
                FrmUI frmUI = new FrmUI();
                frmUI.FormBorderStyle = FormBorderStyle.None;
                frmUI.FormType = "SCD";
                // Size is "WIDTHxHEIGHT" with x in either case, so "800x600" gives 800 by 600;
                // without an X, sizes[1] is out of range, and non-numeric parts throw
                // FormatException.
                String[] sizes = size.ToUpper().Split('X');
                frmUI.Width = Convert.ToInt32(sizes[0].ToString());
                frmUI.Height = Convert.ToInt32(sizes[1].ToString());

                frmUI.WebUrl = UrlInvariant.ScdUrl.Replace("{TOKEN}", ApplicationManager.Token);
                // Shown modally, so the method returns when the window closes.
                frmUI.ShowDialog();
            }
        }
        /// <summary>
        /// 是否显示社区按钮
        /// </summary>
        /// <returns></returns>
        public string isOpenCsd()
        {
            // Returns "1" only when Debug contains the pipe-delimited "|OpenCsd|" marker; a null
            // Debug gives "0".
            if (ApplicationManager.Debug != null && ApplicationManager.Debug.IndexOf("|OpenCsd|") != -1)
            {
                return "1";
            }
            return "0";
        }
        public void MgExchange(string command)
        {
        }
    }
}
