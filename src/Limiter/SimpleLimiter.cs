using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvoZa.Mind.Limiter
{
	/// <summary>
	/// Outcome of one limiter call: the state reached and the access id to keep.
	/// </summary>
	public class AccessResult
	{
		public AccessState CurrentState { get; private set; }
		public long ID { get; private set; }

		public AccessResult(AccessState state, long id)
		{
			this.CurrentState = state;
			this.ID = id;
		}
	}

	/// <summary>
	/// Hands out at most Count concurrent accesses. An access that is not renewed within the
	/// timeout frees its slot.
	/// </summary>
	public class SimpleLimiter
	{
		private readonly TimeSpan timeout;
		private readonly int count;
		private readonly Func<long> nextId;
		private readonly Dictionary<long, DateTime> lastAccess = new Dictionary<long, DateTime>();

		public SimpleLimiter(int timeoutSeconds, int count, Func<long> nextId)
		{
			this.timeout = TimeSpan.FromSeconds(timeoutSeconds);
			this.count = count;
			this.nextId = nextId;
		}

		/// <summary>
		/// Null asks for a new access; the id of a live access renews it. An unknown or timed-out
		/// id counts as a new access.
		/// </summary>
		public AccessResult AccessResource(long? id)
		{
			lock (this.lastAccess)
			{
				this.RemoveTimedOut();
				if (id.HasValue && this.lastAccess.ContainsKey(id.Value))
				{
					this.lastAccess[id.Value] = DateTime.Now;
					return new AccessResult(AccessState.Success, id.Value);
				}
				if (this.lastAccess.Count >= this.count)
					return new AccessResult(AccessState.Wait, 0);

				long newId = this.nextId();
				this.lastAccess[newId] = DateTime.Now;
				return new AccessResult(AccessState.Success, newId);
			}
		}

		/// <summary>
		/// Finish for a live access; Start, with nothing released, for an unknown id.
		/// </summary>
		public AccessResult FinishAccessResource(long id)
		{
			lock (this.lastAccess)
			{
				this.RemoveTimedOut();
				return new AccessResult(this.lastAccess.Remove(id) ? AccessState.Finish : AccessState.Start, id);
			}
		}

		public int GetAvailableAccessCount()
		{
			lock (this.lastAccess)
			{
				this.RemoveTimedOut();
				return Math.Max(0, this.count - this.lastAccess.Count);
			}
		}

		private void RemoveTimedOut()
		{
			var limit = DateTime.Now - this.timeout;
			foreach (var id in this.lastAccess.Where(a => a.Value < limit).Select(a => a.Key).ToList())
				this.lastAccess.Remove(id);
		}
	}
}
