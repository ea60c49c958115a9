/*
 * The user32 calls the library and the add-in make: the foreground window, bringing a window to
 * the front, and sending a window message.
 */
using System;
using System.Runtime.InteropServices;

namespace Utils
{
    public static class WinAPI
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
