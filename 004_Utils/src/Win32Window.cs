/*
 * Wraps a native window handle so it can own a Windows Forms dialog.
 */
using System;
using System.Windows.Forms;

namespace Utils
{
    public class Win32Window : IWin32Window
    {
        private readonly IntPtr mHandle;

        public Win32Window(IntPtr handle)
        {
            mHandle = handle;
        }

        public IntPtr Handle
        {
            get { return mHandle; }
        }
    }
}
