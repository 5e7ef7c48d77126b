/*
 * Runs periodic notifications. One timer ticks at the GCD of all notification intervals. On each
 * tick the handler picks every notification whose interval divides the timer's current time, asks
 * it for data for the connected user names, and pushes the resulting groups through the connection
 * manager. A failure in one notification is logged and does not stop the others.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using NLog;
using ServicesExt;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Notifiers.Models;

namespace Notifiers.Core
{
	public sealed class TaskNotificationManager<THub> : INotificationManager
		where THub : IHub
	{
		private static Logger _logger;
		/// <summary>
		/// Fills the static field on first use, and that field is then shared by every instance
		/// with the same THub.
		/// </summary>
		private Logger logger => _logger ?? (_logger = LogManager.GetLogger(GetType().Name));

		private readonly TaskNotificationTimer _timer;
		private readonly IEnumerable<INotification> _notifications;
		private readonly IConnectionManager _connectionManager;

		public TaskNotificationManager(IEnumerable<INotification> notifications)
		{
			logger.Info("Init TaskNotificationManager");
			_notifications = notifications;
			// The notification sequence must not be empty, or TaskNotificationTimer throws
			// ArgumentException while computing the GCD.
			_timer = Timer();
			_timer.Elapsed += _timer_Elapsed;
            _connectionManager = InjectionHelper.Resolve<IConnectionManager>();

			// Started last, so the handler never runs before _connectionManager is resolved.
			_timer.Start();
		}

		private TaskNotificationTimer Timer()
		{
			return new TaskNotificationTimer(_notifications.Select(x => x.Interval).ToArray());
		}

		public IConnectionManager ConnectionManager => _connectionManager;

		private void _timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			var hubContext = GlobalHost.ConnectionManager.GetHubContext<THub>();

			foreach (var notify in _notifications)
			{
				// Example: intervals 2000 and 5000 give a 1000 ms tick. At 4000 only the first
				// fires. At 10000 the timer's own handler, subscribed earlier, resets the time to
				// 0, which matches both.
				if (_timer.CurentTime % notify.Interval == 0)
				{
					try
					{
						var notificationGroups = notify.GetData(ConnectionManager.UserNames);
						ConnectionManager.Send(hubContext, notify.MethodName, notificationGroups);
					}
					catch (System.Exception ex)
					{
						// Logged per notification, so the remaining notifications in this tick
						// still run.
						logger.Error("При вызове метода {0} клиента произошла ошибка: {1}", notify.MethodName, ex);
					}
				}
			}
		}
	}
}
