/*
 * Checks the user list of ConnectionManager: names match case-insensitively and are kept
 * lower-cased, a user stays until their last connection logs out, and the list can be read while
 * another thread changes it.
 */
using System.Linq;
using System.Threading.Tasks;
using Notifiers.Core;
using Xunit;

// the timer tests count ticks, so no test loads the machine beside them
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Notifiers.Tests
{
	public class ConnectionManagerTests
	{
		[Fact]
		public void Update_KeepsEachUserOnceUnderLowerCasedName()
		{
			var manager = new ConnectionManager();
			manager.Update("Alice", "c1");
			manager.Update("ALICE", "c2");
			manager.Update("bob", "c3");

			Assert.Equal(new[] { "alice", "bob" }, manager.UserNames.OrderBy(x => x));
		}

		[Fact]
		public void Logout_RemovesUserOnlyWithLastConnection()
		{
			var manager = new ConnectionManager();
			manager.Update("Alice", "c1");
			manager.Update("Alice", "c2");

			// Logouts with an unknown connection or an unknown user must change nothing.
			manager.Logout("ALICE", "c1");
			manager.Logout("alice", "unknown");
			manager.Logout("carol", "c1");
			Assert.Equal(new[] { "alice" }, manager.UserNames);

			manager.Logout("Alice", "c2");
			Assert.Empty(manager.UserNames);
		}

		[Fact]
		public void UserNames_CanBeReadWhileUsersConnectAndDisconnect()
		{
			var manager = new ConnectionManager();
			var hub = Task.Run(() =>
			{
				for (var i = 0; i < 100000; i++)
				{
					manager.Update("user" + i % 50, "c" + i);
					// Drops the connection added 25 iterations earlier, since i+25 and i-25 match
					// modulo 50; for i below 25 the id was never added.
					manager.Logout("user" + (i + 25) % 50, "c" + (i - 25));
				}
			});

			while (!hub.IsCompleted)
				manager.UserNames.ToList();
			hub.Wait();
		}
	}
}
