/*
 * Stops a control from repainting for as long as the blocker is alive. The constructor sends
 * WM_SETREDRAW with 0 and Dispose sends it with 1 and repaints the control, so a using block
 * brackets the changes.
 */
using System;
using System.Windows.Forms;

namespace SpaceClaimAddIn.UI
{
class WinFormsRedrawBlocker : IDisposable
{
    #region private methods

    private const int WM_SETREDRAW = 11;
    private Control Control;
    public WinFormsRedrawBlocker(Control control)
    {
        Control = control;
        SuspendDrawing();
    }

    private void SuspendDrawing()
    {
        IntPtr handle = new IntPtr();
        // The handle is read on the control's own thread through Invoke, and the message is then
        // sent from the caller's thread.
        Control.Invoke(new Action(() => { handle = Control.Handle; }));
        Utils.WinAPI.SendMessage(handle, WM_SETREDRAW, 0, 0);
    }

    private void ResumeDrawing()
    {
        IntPtr handle = new IntPtr();
        Control.Invoke(new Action(() => { handle = Control.Handle; }));
        Utils.WinAPI.SendMessage(handle, WM_SETREDRAW, 1, 0);
        Control.Invoke(new Action(() => Control.Invalidate(true)));
    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        ResumeDrawing();
    }

    #endregion
}

}
