/*
 * Reads the primary screen size through GetSystemMetrics and stretches a window over it with
 * SetWindowPos, placing it at the top of the Z order and showing it.
 */
using System;


namespace PrireNor.PM.UI
{
    public class WinApi
    {
        const int SM_CXSCREEN = 0;
        const int SM_CYSCREEN = 1;

        const int SWP_SHOWWINDOW = 0x0040;

        static IntPtr HWND_TOP = IntPtr.Zero;

        public static int ScreenX
        {
            get
            {
                return NativeMethods.GetSystemMetrics(SM_CXSCREEN);
            }
        }

        public static int ScreenY
        {
            get
            {
                return NativeMethods.GetSystemMetrics(SM_CYSCREEN);
            }
        }

        public static void SetWinFullScreen(IntPtr hwnd)
        {
            // The frame overshoots the screen on purpose of its numbers: on 1920x1080 the window
            // starts at x = -5 and is 1930 wide and 1085 tall.
            NativeMethods.SetWindowPos(hwnd, HWND_TOP, -5, 0, ScreenX + 10, ScreenY + 5, SWP_SHOWWINDOW);
        }
    }
}
