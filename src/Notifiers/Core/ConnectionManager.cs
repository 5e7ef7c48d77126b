/*
 * Tracks which connection ids belong to each user, keyed by lower-cased user name, and sends
 * notification payloads to SignalR groups named by that same lower-cased name. Update and Logout
 * change the map under a lock on the dictionary, and UserNames reads it under the same lock. Send
 * does not touch the map.
 */
using System.Collections.Generic;
using Microsoft.AspNet.SignalR;
using Castle.Core.Internal;
using NLog;
using Notifiers.Models;

namespace Notifiers.Core
{
	public class ConnectionManager : IConnectionManager
	{
		/// <summary>
		/// Maps a lower-cased user name to its connection ids. It is also the lock object for every
		/// access, and a name stays a key only while its set is non-empty.
		/// </summary>
		private readonly Dictionary<string, HashSet<string>> _connectionIds = new Dictionary<string, HashSet<string>>();

		private Logger logger = LogManager.GetLogger(typeof(ConnectionManager).FullName);

		public void Send(IHubContext hubContext, string methodName, IEnumerable<NotificationGroup> notifications)
		{
			foreach (var notification in notifications)
			{
				// Lower-casing matches the keys built by Update and Logout, so "Bob" and "bob"
				// reach the same group.
				var id = notification.UserName.ToLower();
				hubContext.Clients.Group(id).Invoke(methodName, notification.Notifications);
			}
		}

		public void Update(string userName, string connectionId)
		{
			userName = userName.ToLower();

			lock (_connectionIds)
			{
				if (!_connectionIds.TryGetValue(userName, out var connectionHashSet)) 
				{
					// add
					connectionHashSet = new HashSet<string>();

					_connectionIds[userName] = connectionHashSet;
				}

				// Adding an id the set already holds does nothing, so repeated updates are
				// harmless.
				connectionHashSet.Add(connectionId);
			}
		}

		public void Logout(string userName, string connectionId)
		{
			userName = userName.ToLower();

			lock (_connectionIds)
			{
				if (_connectionIds.ContainsKey(userName)) 
				{
					var connectionHashSet = _connectionIds[userName];
					connectionHashSet.Remove(connectionId);

					// Removing the emptied entry keeps UserNames limited to users with at least
					// one open connection.
					if (connectionHashSet.IsNullOrEmpty())
						_connectionIds.Remove(userName);
				}
			}
		}

		/// <summary>
		/// имена пользователей
		/// </summary>
		public IEnumerable<string> UserNames
		{
			// The key copy is made under the lock, so callers can enumerate it while other threads
			// add or remove connections.
			get { lock (_connectionIds) return new List<string>(_connectionIds.Keys); }
		}
	}
}
