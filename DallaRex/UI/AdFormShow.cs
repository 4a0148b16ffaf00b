/*
 * Keeps one shared instance, created on first use under a lock, that holds the process-wide shade
 * form and two lazily created borderless MDI containers, and shows other forms relative to them.
 * ShowEx shows a form modally or not, with the owner picked by its third argument: 1 takes the
 * process main window, 2 takes frmShade when it is set and otherwise falls back to no owner, and
 * any other value shows the form with no owner. NewMdi and CloseMdi create and dispose the
 * container chosen by frmId (1, or any other value for the second), and SizeMdi resizes only the
 * first.
 */
using DallaRex.Utils;
using JalviTo.Module.Assi.Other;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DallaRex.UI
{
    public class AdFormShow
    {
        //为了满足能复用
        private AdFormShow()
        {

        }

        private static readonly object _lock = new object();

        private static AdFormShow _instance;

        public static AdFormShow Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // The second null check inside the lock stops two threads that both saw
                        // null from each creating an instance.
                        if (_instance == null)
                        {
                            _instance = new AdFormShow();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Kept between calls: in mode 0 it is neither set nor used, so it still holds whatever
        /// owner an earlier call stored.
        /// </summary>
        private IWin32Window nativeWindow;//原始桌面窗体

        public void ShowEx(Form frm, bool isDialog = false, int iSetNativeWindowAsOwnerOnShow = 0)
        {
            try
            {
                if (iSetNativeWindowAsOwnerOnShow == 1)
                {
                    nativeWindow = new MyWin32Window(Process.GetCurrentProcess().MainWindowHandle);
                }
                else if (iSetNativeWindowAsOwnerOnShow == 2)
                {
                    if (frmShade != null)
                    {
                        nativeWindow = frmShade;
                    }
                    else
                    {
                        // With no shade form there is no owner, so the rest of the method treats
                        // the call as mode 0.
                        iSetNativeWindowAsOwnerOnShow = 0;
                    }
                }

                if (isDialog)
                {
                    if (iSetNativeWindowAsOwnerOnShow == 1 || iSetNativeWindowAsOwnerOnShow == 2)
                    {
                        // ShowDialog throws for a form that is already visible, so the form is
                        // hidden before being reopened with its owner.
                        if (frm.Visible)
                            frm.Visible = false;
                        frm.ShowDialog(nativeWindow);
                    }
                    else
                    {
                        frm.ShowDialog();
                    }
                }
                else
                {
                    if (iSetNativeWindowAsOwnerOnShow == 1 || iSetNativeWindowAsOwnerOnShow == 2)
                    {
                        if (frm.Visible)
                            frm.Visible = false;

                        frm.StartPosition = FormStartPosition.CenterScreen;
                        frm.Show(nativeWindow);
                    }
                    else
                    {
                        frm.Show();
                    }
                }
            }
            catch(Exception)
            { }
        }

        public Form frmShade;

        public FrmMDI frmMdi;//游戏大厅

        public FrmMDI frmMdi2;//游戏界面

        public void NewMdi(int frmId = 1)
        {
            if(frmId==1)
            {
                if (frmMdi == null)
                {
                    frmMdi = new FrmMDI();
                    frmMdi.IsMdiContainer = true;
                    frmMdi.FormBorderStyle = FormBorderStyle.None;
                }
            }
            else
            {
                if (frmMdi2 == null)
                {
                    frmMdi2 = new FrmMDI();
                    frmMdi2.IsMdiContainer = true;
                    frmMdi2.FormBorderStyle = FormBorderStyle.None;
                }
            }
        }


        public void CloseMdi(int frmId = 1)
        {
            if (frmId == 1)
            {
                if (frmMdi != null)
                {
                    frmMdi.Close();
                    frmMdi = null;
                }
            }
            else
            {
                if (frmMdi2 != null)
                {
                    frmMdi2.Close();
                    frmMdi2 = null;
                }
            }

        }

        public void SizeMdi(Size size)
        {
            if (frmMdi != null)
            {
                frmMdi.Size = size;
            }
        }
    }
}
