/*
 * Tests TaskNotificationManager end to end through SignalR's GlobalHost: a pipeline module records
 * each outgoing call as "signal method args", and each test registers its own ConnectionManager,
 * builds a manager with test providers and polls the record. The recorder and log target are
 * static, so the record is shared by all tests and checks look for entries rather than exact
 * lists.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using NLog;
using NLog.Targets;
using Notifiers.Core;
using Notifiers.Models;
using Notifiers.Providers;
using Xunit;

namespace Notifiers.Tests
{
	public class TestHub : Hub
	{
	}

	// One class, so that the tests sharing GlobalHost never run in parallel.
	public class TaskNotificationManagerTests
	{
		private static readonly ConcurrentQueue<string> Calls = new ConcurrentQueue<string>();
		private static readonly MemoryTarget Log = new MemoryTarget();

		/// <summary>
		/// Static, so the recorder and the log configuration are added once however many tests run.
		/// </summary>
		static TaskNotificationManagerTests()
		{
			GlobalHost.HubPipeline.AddModule(new Recorder());
			LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().WriteTo(Log));
		}

		[Fact]
		public void Manager_SendsEachNotificationToEachConnectedUsersGroup()
		{
			// Alice joins through the registered instance before the manager exists and Bob joins
			// through the manager, and both are expected to be sent to under lower-cased names.
			Register().Update("Alice", "a1");
			var manager = new TaskNotificationManager<TestHub>(new INotification[]
			{
				new NotificationBuilder(50, "pushFast", new Provider(names => Groups(names, "fast:"))),
				new NotificationBuilder(100, "pushSlow", new Provider(names => Groups(names, "slow:")))
			});
			manager.ConnectionManager.Update("BOB", "b1");
			WaitFor(() => new[] { "alice pushFast fast:alice", "bob pushFast fast:bob", "alice pushSlow slow:alice", "bob pushSlow slow:bob" }
				.All(x => Calls.Contains("hg-TestHub." + x)));

			manager.ConnectionManager.Logout("Bob", "b1");
			// Lets ticks already under way finish, so only the calls recorded after sent must
			// leave Bob out.
			Thread.Sleep(300);
			var sent = Calls.Count;
			WaitFor(() => Calls.Skip(sent).Contains("hg-TestHub.alice pushSlow slow:alice"));
			Assert.DoesNotContain(Calls.Skip(sent), x => x.StartsWith("hg-TestHub.bob"));
			// pushFast, built with 50, must have been sent more than one time more than pushSlow,
			// built with 100.
			Assert.True(Calls.Count(x => x.Contains("pushFast fast:alice")) > Calls.Count(x => x.Contains("pushSlow slow:alice")) + 1);
		}

		[Fact]
		public void Manager_LogsFailingProviderAndStillSendsTheOthers()
		{
			Register().Update("Carol", "c1");
			new TaskNotificationManager<TestHub>(new INotification[]
			{
				new NotificationBuilder(50, "failing", new Provider(names => throw new InvalidOperationException("no data"))),
				new NotificationBuilder(50, "working", new Provider(names => Groups(names, "ok:")))
			});
			// The failing provider's exception must be logged with its notification name while the
			// other notification still reaches Carol.
			WaitFor(() => Calls.Contains("hg-TestHub.carol working ok:carol")
				&& Log.Logs.ToArray().Any(x => x.Contains("failing") && x.Contains("no data")));
		}

		[Fact]
		public void Manager_RejectsEmptyNotificationList()
		{
			Assert.Throws<ArgumentException>(() => new TaskNotificationManager<TestHub>(new INotification[0]));
		}

		private static ConnectionManager Register()
		{
			var connections = new ConnectionManager();
			GlobalHost.DependencyResolver.Register(typeof(IConnectionManager), () => connections);
			return connections;
		}

		private static IEnumerable<NotificationGroup> Groups(IEnumerable<string> names, string prefix)
		{
			return names.Select(x => new NotificationGroup { UserName = x, Notifications = prefix + x }).ToList();
		}

		private static void WaitFor(Func<bool> condition)
		{
			// Polls up to 400 times at 50 ms, about 20 seconds, then asserts once more so that a
			// timeout fails the test.
			for (var i = 0; i < 400 && !condition(); i++)
				Thread.Sleep(50);
			Assert.True(condition());
		}

		private class Provider : INotificationDataProvider
		{
			private readonly Func<IEnumerable<string>, IEnumerable<NotificationGroup>> _getData;

			public Provider(Func<IEnumerable<string>, IEnumerable<NotificationGroup>> getData)
			{
				_getData = getData;
			}

			public IEnumerable<NotificationGroup> GetData(IEnumerable<string> userNames)
			{
				return _getData(userNames);
			}
		}

		private class Recorder : HubPipelineModule
		{
			protected override bool OnBeforeOutgoing(IHubOutgoingInvokerContext context)
			{
				Calls.Enqueue(context.Signal + " " + context.Invocation.Method + " " + string.Join(",", context.Invocation.Args));
				return true;
			}
		}
	}
}
