/*
 * Runs a WaitForm modally on a BackgroundWorker thread, so the calling thread can keep working
 * while it updates the form through this wrapper. The form and two flags are static, so every
 * instance shares one window. Start must come first, because every other member dereferences the
 * static form. It launches the worker, waits until the form has appeared, then clears its
 * texts. Each setter, and IsCanceled, switches to the form's thread through Invoke when needed.
 * When the dialog closes, the worker finishes and the SpaceClaim main window is activated again.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Reflection;

namespace SpaceClaimAddIn.UI
{

public class WaitFormHelper
{
    #region viewModel

    public WaitFormHelper()
    {
        sIsStopped = true;
        sIsAlreadyShown = false;
    }

    public void Start()
    {
        BackgroundWorker worker = new BackgroundWorker();
        worker.WorkerSupportsCancellation = true;
        worker.DoWork += new DoWorkEventHandler(worker_DoWork);
        worker.RunWorkerAsync();

        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(activateSpaceClaimWindow);
        // Waits until WaitForm's Shown handler sets the flag: before that the form may not exist
        // yet, or may have no handle to invoke on.
        while (!sIsAlreadyShown)
        {
            Thread.Sleep(100);
        }

        sIsStopped = false;
        CurrentFileName = string.Empty;
        Caption = string.Empty;
        Text = string.Empty;
    }

    public void Stop()
    {
        // Stop does nothing when the form is already stopped, so repeated calls are harmless.
        if(sIsStopped) {
            return;
        }
        // The form runs on the worker thread, so closing it from another thread goes through
        // Invoke.
        if (sWaitForm.InvokeRequired)
        {
            sWaitForm.Invoke(new MethodInvoker(
                delegate()
                {
                    if(sIsAlreadyShown)
                    {
                        sWaitForm.Close();
                    }       
                }));
        }
        else
        {
            if(sIsAlreadyShown)
            {
                sWaitForm.Close();
            }
        }

        // Resetting both flags lets the next Start begin from a clean state.
        sIsStopped = true;
        sIsAlreadyShown = false;
    }

    /// <summary>
    /// Reading this closes the form when cancel was pressed. Because FormClosed sets the form's
    /// flag, this returns true after any close.
    /// </summary>
    public bool IsCanceled
    {
        get
        {
            bool cancelled = false;
            if (sWaitForm.InvokeRequired)
            {
                sWaitForm.Invoke( new System.Windows.Forms.MethodInvoker(
                    delegate()
                    {
                        if (sWaitForm.IsCanceled)
                        {
                            sWaitForm.Close();
                        }

                        cancelled = sWaitForm.IsCanceled;
                    } ));
            }
            else
            {
                if (sWaitForm.IsCanceled)
                {
                    sWaitForm.Close();
                }

                cancelled = sWaitForm.IsCanceled;
            }

            return cancelled;
        }
    }

    public string CurrentFileName
    {
        set
        {
            if (sWaitForm.InvokeRequired)
            {
                sWaitForm.Invoke(new System.Windows.Forms.MethodInvoker(
                    delegate()
                    {
                        sWaitForm.CurrentFileName = value;
                    }));
            }
            else
            {
                 sWaitForm.CurrentFileName = value;
            }
        }
    }

    public string Caption
    {        
        set
        {
            if (sWaitForm.InvokeRequired)
            {
                sWaitForm.Invoke(new System.Windows.Forms.MethodInvoker(
                    delegate()
                    {
                        sWaitForm.Caption = value;
                    }));
            }
            else
            {
                sWaitForm.Caption = value;
            }
        }
    }

    public string Text
    {
        set
        {
            if (sWaitForm.InvokeRequired)
            {
                sWaitForm.Invoke(new System.Windows.Forms.MethodInvoker(
                    delegate()
                    {
                        sWaitForm.MainText = value;
                    }));
            }
            else
            {
                sWaitForm.MainText = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Creating the form on the worker thread gives it that thread's message loop. ShowDialog
    /// blocks the worker until the form closes.
    /// </summary>
    private static void worker_DoWork(Object sender, DoWorkEventArgs e)
    {
        sWaitForm = new WaitForm();
        sWaitForm.IsCanceled = false;
        sWaitForm.ShowDialog();
    }

    /// <summary>
    /// The main window is activated only if its handle maps to a WinForms Form that does not
    /// already hold focus.
    /// </summary>
    private static void activateSpaceClaimWindow(Object sender, RunWorkerCompletedEventArgs e)
    {
        // activate window with SpaceClaim
        Form activeWindow = Control.FromHandle(
            SpaceClaim.Api.V9.Application.MainWindow.Handle) as Form;

        if(activeWindow != null && !activeWindow.ContainsFocus) 
        {
            activeWindow.Activate();
        }
    }

    private static WaitForm sWaitForm;
    private static bool sIsStopped;
    /// <summary>
    /// This is public so WaitForm's Shown handler can set it.
    /// </summary>
    public static bool sIsAlreadyShown;
}

}
