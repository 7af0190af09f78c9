/*
 * Turns off the Windows Forms check for cross-thread control access while an instance is alive,
 * and Dispose restores the earlier setting, so it is meant for a using block. The setting is
 * process-wide, so it affects every thread in the meantime.
 */
using System;
using System.Windows.Forms;

namespace ValvoZa.Mind
{
    public class CrossThreadCallEnabler : IDisposable
    {
        private bool disposed;
        private readonly bool bCrossThreadCallsWereEnabled;
        public CrossThreadCallEnabler()
        {
            bCrossThreadCallsWereEnabled = Control.CheckForIllegalCrossThreadCalls;
            Control.CheckForIllegalCrossThreadCalls = false;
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
                    Control.CheckForIllegalCrossThreadCalls = bCrossThreadCallsWereEnabled;
                }
                disposed = true;
            }
        }
    }
}
