using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The MDI host of the SDK's own windows (login, store, community), kept apart from the ad
    /// windows that AdFormShow hosts.
    /// </summary>
    public static class FormShow
    {
        public static FrmMDI frmMdi;

        public static AdFormShow Instance
        {
            get { return AdFormShow.Instance; }
        }

        public static void NewMdi()
        {
            if (frmMdi == null || frmMdi.IsDisposed)
            {
                frmMdi = new FrmMDI();
            }
        }

        public static void CloseMdi()
        {
            if (frmMdi != null)
            {
                FrmMDI frm = frmMdi;
                frmMdi = null;
                if (frm.InvokeRequired)
                {
                    frm.BeginInvoke(new Action(frm.Close));
                }
                else
                {
                    frm.Close();
                }
            }
        }

        public static void SizeMdi(Size size)
        {
            if (frmMdi != null)
            {
                frmMdi.Size = size;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// The screen rectangle of a window of this process; another handle leaves it empty.
        /// </summary>
        public static bool GetWindowRect(IntPtr hWnd, ref RECT lpRect)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            Rectangle r = control is Form ? control.Bounds : control.RectangleToScreen(control.ClientRectangle);
            lpRect = new RECT { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom };
            return true;
        }
    }
}
