using System.Linq;
using Notifiers.Core;
using Xunit;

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

			manager.Logout("ALICE", "c1");
			manager.Logout("alice", "unknown");
			manager.Logout("carol", "c1");
			Assert.Equal(new[] { "alice" }, manager.UserNames);

			manager.Logout("Alice", "c2");
			Assert.Empty(manager.UserNames);
		}
	}
}
