using System;
using System.Windows.Forms;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// The user32 calls WinApi makes, answered through WinForms, which has them on every platform
    /// (Mono on Linux has no user32): the primary screen's size and a window's position.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>SM_CXSCREEN (0) gives the primary screen's width, SM_CYSCREEN (1) its height.</summary>
        internal static int GetSystemMetrics(int index)
        {
            return index == 0 ? Screen.PrimaryScreen.Bounds.Width : Screen.PrimaryScreen.Bounds.Height;
        }

        /// <summary>Places the window at the bounds given and shows it on top (HWND_TOP, SWP_SHOWWINDOW).</summary>
        internal static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags)
        {
            Control window = Control.FromHandle(hWnd);
            if (window == null)
                return false;
            window.SetBounds(x, y, cx, cy);
            window.Show();
            window.BringToFront();
            return true;
        }
    }
}
