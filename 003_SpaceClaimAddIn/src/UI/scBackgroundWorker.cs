/*
 * Runs DoWork on a background thread of its own. Cancel asks the work to stop (it polls Canceled);
 * Abort ends the thread at once.
 */
using System.ComponentModel;
using System.Threading;

namespace SpaceClaimAddIn.UI
{
    internal class scBackgroundWorker
    {
        private Thread mThread;

        public event DoWorkEventHandler DoWork;

        public bool Canceled { get; private set; }

        public bool IsBusy
        {
            get { return mThread != null && mThread.IsAlive; }
        }

        public void RunWorkerAsync()
        {
            // Cleared on each run, so a Cancel from an earlier run does not stop the new work at
            // once.
            Canceled = false;
            mThread = new Thread(() =>
            {
                try
                {
                    if (DoWork != null)
                        DoWork(this, new DoWorkEventArgs(null));
                }
                catch (ThreadAbortException)
                {
                    // Cancels the abort raised by Abort, so the thread ends quietly instead of
                    // rethrowing the exception at the end of this catch.
                    Thread.ResetAbort();
                }
                catch (System.Exception e)
                {
                    // Any other failure is only logged; the caller of RunWorkerAsync is never
                    // told.
                    Utils.Log.Trace(e);
                }
            }) { IsBackground = true };
            mThread.SetApartmentState(ApartmentState.STA);
            mThread.Start();
        }

        public void Cancel()
        {
            Canceled = true;
        }

        public void Abort()
        {
            Canceled = true;
            // From inside DoWork only the flag is set, and the handler must then return by itself.
            if (IsBusy && mThread != Thread.CurrentThread)
                mThread.Abort();
        }
    }
}
