using System;
using System.Threading;

namespace ValvoZa.Mind.Limiter
{
	/// <summary>
	/// A named system mutex, held by one holder on the machine at a time. A Mutex belongs to the
	/// thread that took it, so each lock is taken and released on a thread of its own, and Lock and
	/// UnLock may be called from any thread.
	/// </summary>
	public class MutexLock : IDisposable
	{
		private readonly Mutex mutex;
		private readonly object oLock = new object();
		private ManualResetEvent release;
		private Thread holder;

		public MutexLock(string name)
		{
			this.mutex = new Mutex(false, name);
		}

		/// <summary>
		/// True while a holder thread of this lock has the mutex.
		/// </summary>
		public bool IsAcquired
		{
			get { lock (this.oLock) return this.holder != null; }
		}

		/// <summary>
		/// Takes the mutex without waiting. True while this lock holds it, false when another
		/// holder has it.
		/// </summary>
		public bool Lock()
		{
			lock (this.oLock)
			{
				if (this.IsAcquired)
					return true;

				var taken = new ManualResetEvent(false);
				var release = new ManualResetEvent(false);
				bool acquired = false;
				var thread = new Thread(() => {
					try {
						acquired = this.mutex.WaitOne(0);
					}
					catch (AbandonedMutexException) {
						acquired = true;
					}
					taken.Set();
					if (acquired) {
						release.WaitOne();
						this.mutex.ReleaseMutex();
					}
				});
				thread.IsBackground = true;
				thread.Start();
				taken.WaitOne();
				taken.Close();

				if (acquired) {
					this.holder = thread;
					this.release = release;
				}
				else release.Close();
				return acquired;
			}
		}

		public void UnLock()
		{
			lock (this.oLock)
			{
				if (!this.IsAcquired)
					return;
				this.release.Set();
				this.holder.Join();
				this.release.Close();
				this.holder = null;
			}
		}

		public void Dispose()
		{
			this.UnLock();
			this.mutex.Close();
		}
	}
}
