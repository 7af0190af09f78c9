/*
 * Counts nested stretches of code that change state themselves, so event handlers can tell them
 * from user actions: IsUserChange is true only while the count is zero or below. NonUserChange
 * returns a handle that raises the count when created and lowers it once, on its first Dispose.
 */
using System;
using System.Threading;

namespace ValvoZa.Mind {
    public class NonUserChangeBlocker {
		private int iNumberOfNonUserChanges = 0;

		public bool IsUserChange {
			get { return this.iNumberOfNonUserChanges <= 0; }
		}

		public void BeginNonUserChange() {
			Interlocked.Increment(ref this.iNumberOfNonUserChanges);
		}

		public void EndNonUserChange() {
			Interlocked.Decrement(ref this.iNumberOfNonUserChanges);
		}

		public void Reset() {
			Interlocked.Exchange(ref this.iNumberOfNonUserChanges, 0);
		}

		public IDisposable NonUserChange() {
			return new NonUserChangeHandler(this);
		}

		private class NonUserChangeHandler : IDisposable {
			private readonly NonUserChangeBlocker parent;
			private bool disposed;

			public NonUserChangeHandler(NonUserChangeBlocker parent) {
				this.parent = parent;
				parent.BeginNonUserChange();
			}

			public void Dispose() {
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			private void Dispose(bool disposing) {
				if (!this.disposed) {
					if (disposing)
						this.parent.EndNonUserChange();

					this.disposed = true;
				}
			}
		}
	}
}
