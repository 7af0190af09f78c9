/*
 * Tests for the limiter. SimpleLimiter hands out a fixed number of renewable slots, takes their
 * ids from a supplied generator and frees a slot that is not renewed in time. MutexLock lets one
 * holder of a named lock in at a time.
 */
using System.Threading;
using ValvoZa.Mind.Limiter;
using Xunit;

namespace ValvoZa.Mind.Tests
{
	public class LimiterTests
	{
		[Fact]
		public void SimpleLimiterHandsOutCountSlots()
		{
			// The generator starts at 100, so the first slot gets id 101; with a count of 2, the
			// third request must wait.
			long next = 100;
			var limiter = new SimpleLimiter(60, 2, () => ++next);

			var first = limiter.AccessResource(null);
			Assert.Equal(AccessState.Success, first.CurrentState);
			Assert.Equal(101, first.ID);
			Assert.Equal(AccessState.Success, limiter.AccessResource(null).CurrentState);
			Assert.Equal(0, limiter.GetAvailableAccessCount());
			Assert.Equal(AccessState.Wait, limiter.AccessResource(null).CurrentState);

			// Renewing a held id succeeds and keeps the id; an unknown id gets no slot while both
			// are taken.
			var renewed = limiter.AccessResource(first.ID);
			Assert.Equal(AccessState.Success, renewed.CurrentState);
			Assert.Equal(first.ID, renewed.ID);
			Assert.Equal(AccessState.Wait, limiter.AccessResource(999).CurrentState);

			// Finishing frees the slot once; a second finish for the same id is not reported as
			// Finish.
			Assert.Equal(AccessState.Finish, limiter.FinishAccessResource(first.ID).CurrentState);
			Assert.NotEqual(AccessState.Finish, limiter.FinishAccessResource(first.ID).CurrentState);
			Assert.Equal(1, limiter.GetAvailableAccessCount());
		}

		[Fact]
		public void SimpleLimiterFreesASlotThatIsNotRenewed()
		{
			long next = 0;
			// One slot with a first argument of 1; after the 1.2 s sleep the unrenewed slot is
			// free, and the old id gets a slot with a fresh id.
			var limiter = new SimpleLimiter(1, 1, () => ++next);
			var first = limiter.AccessResource(null);
			Assert.Equal(AccessState.Wait, limiter.AccessResource(null).CurrentState);

			Thread.Sleep(1200);
			Assert.Equal(1, limiter.GetAvailableAccessCount());
			var again = limiter.AccessResource(first.ID);
			Assert.Equal(AccessState.Success, again.CurrentState);
			Assert.NotEqual(first.ID, again.ID);
		}

		[Fact]
		public void MutexLockIsHeldByOneHolderAtATime()
		{
			// Two instances with one name in the same process: the holder can lock again, the
			// other instance cannot.
			using (var one = new MutexLock("Global\\MuML test"))
			using (var two = new MutexLock("Global\\MuML test"))
			{
				Assert.True(one.Lock());
				Assert.True(one.Lock());
				Assert.False(two.Lock());
				Assert.False(two.IsAcquired);

				// Released from another thread than the one that locked it.
				var release = new Thread(one.UnLock);
				release.Start();
				release.Join();
				Assert.False(one.IsAcquired);
				Assert.True(two.Lock());
				// After the release, 'one' cannot take the lock back while 'two' holds it.
				Assert.False(one.Lock());
			}
		}
	}
}
