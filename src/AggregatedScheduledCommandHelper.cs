/*
 * Runs a command once after a delay and merges bursts of requests into that single run. Each
 * ScheduleDelayed call stops any pending countdown and starts a new one, so only the delay of the
 * last call counts. With a caller-supplied Windows Forms timer, the command runs from its Tick on
 * that timer's message-loop thread. Otherwise a one-shot System.Timers.Timer is created on first
 * use, and the command runs on a thread-pool thread. RunAction clears the pending flag before it
 * invokes the command, so the command can schedule itself again.
 */
using System;

namespace ValvoZa.Mind
{
    public class AggregatedScheduledCommandHelper : IDisposable
    {
        private readonly Action cmd;
        private bool disposed;
        private System.Windows.Forms.Timer uiTimer;
        private bool bAlreadyScheduled;
        private System.Timers.Timer timer;

        public AggregatedScheduledCommandHelper(Action cmd)
        {
            this.cmd = cmd;
        }

        public AggregatedScheduledCommandHelper(System.Windows.Forms.Timer uiTimer, Action cmd)
            : this(cmd)
        {
            this.uiTimer = uiTimer;

            // The timer is kept off until the first ScheduleDelayed, so it cannot fire the command
            // just because the caller left it running.
            this.uiTimer.Enabled = false;
            this.uiTimer.Tick += UiTimer_Tick;
        }

        private void UiTimer_Tick(object sender, EventArgs e)
        {
            RunAction();
        }

        /// <summary>
        /// Example: ScheduleDelayed(500) at 0 ms and again at 300 ms stops the first countdown and
        /// restarts it, so the command runs once, at about 800 ms.
        /// </summary>
        public void ScheduleDelayed(int delayMillis)
        {
            if (bAlreadyScheduled)
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                if (uiTimer != null)
                {
                    uiTimer.Stop();
                }
            }
            bAlreadyScheduled = true;

            if (uiTimer != null)
            {
                uiTimer.Interval = delayMillis;
                uiTimer.Start();
            }
            else
            {
                if (timer == null)
                {
                    timer = new System.Timers.Timer();
                    timer.AutoReset = false;
                    timer.Elapsed +=
                        (sender, e) => { RunAction(); };
                }
                timer.Interval = delayMillis;
                timer.Start();
            }
        }

        private void RunAction()
        {
            if (uiTimer != null)
            {
                // A Forms timer repeats, so it is stopped here to make each schedule run the
                // command only once.
                uiTimer.Stop();
            }
            bAlreadyScheduled = false;
            cmd();
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (timer != null)
                    {
                        timer.Dispose();
                        timer = null;
                    }
                    if (uiTimer != null)
                    {
                        // The Forms timer came from the caller, so it is only stopped and unhooked
                        // here, not disposed.
                        uiTimer.Stop();
                        uiTimer.Tick -= UiTimer_Tick;
                        uiTimer = null;
                    }
                }
                disposed = true;
            }
        }
    }
}
