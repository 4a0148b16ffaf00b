/*
 * Wraps a raw window handle as an IWin32Window so it can serve as the owner for Show or
 * ShowDialog.
 */
using System;
using System.Windows.Forms;

namespace JalviTo.Module.Assi.Other
{
    internal class MyWin32Window : IWin32Window
    {
        private readonly IntPtr m_hwnd;

        public MyWin32Window(IntPtr hwnd)
        {
            m_hwnd = hwnd;
        }

        public IntPtr Handle
        {
            get
            {
                return m_hwnd;
            }
        }
    }
}
