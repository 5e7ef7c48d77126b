/*
 * Runs a console demo of the notification manager: outgoing hub calls are printed instead of sent,
 * each command-line argument is connected as a user, and after a second the first user is logged
 * out so the printed user lists change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using NLog;
using Notifiers.Core;
using Notifiers.Models;
using Notifiers.Providers;

namespace Notifiers.Example
{
	public class ExampleHub : Hub
	{
	}

	public class OnlineUsersProvider : INotificationDataProvider
	{
		public IEnumerable<NotificationGroup> GetData(IEnumerable<string> userNames)
		{
			var names = userNames.ToList();
			// The names are listed once so the same list feeds every group; for alice and bob,
			// each of them gets "online: alice, bob".
			return names.Select(x => new NotificationGroup { UserName = x, Notifications = "online: " + string.Join(", ", names) }).ToList();
		}
	}

	/// <summary>
	/// stands in for the connected browsers, since no OWIN server runs here: prints each outgoing call
	/// </summary>
	public class ConsoleClients : HubPipelineModule
	{
		protected override bool OnBeforeOutgoing(IHubOutgoingInvokerContext context)
		{
			Console.WriteLine("{0} {1}({2})", context.Signal, context.Invocation.Method, string.Join(", ", context.Invocation.Args));
			// Returning true lets the call go on after it has been printed.
			return true;
		}
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().WriteToConsole());
			var connections = new ConnectionManager();
			GlobalHost.DependencyResolver.Register(typeof(IConnectionManager), () => connections);
			GlobalHost.HubPipeline.AddModule(new ConsoleClients());

			var provider = new OnlineUsersProvider();
			var manager = new TaskNotificationManager<ExampleHub>(new INotification[]
			{
				new NotificationBuilder(300, "showOnline", provider),
				new NotificationBuilder(500, "refreshOnline", provider)
			});
			for (var i = 0; i < args.Length; i++)
				manager.ConnectionManager.Update(args[i], "connection-" + i);

			Thread.Sleep(1000);
			if (args.Length > 0)
			{
				// connection-0 matches the id the loop above gave args[0], so that user's only
				// connection is dropped.
				manager.ConnectionManager.Logout(args[0], "connection-0");
				Console.WriteLine(args[0] + " logged out");
			}
			Thread.Sleep(1000);
		}
	}
}
