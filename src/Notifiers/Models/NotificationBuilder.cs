using System.Collections.Generic;
using Notifiers.Providers;

namespace Notifiers.Models
{
	/// <summary>
	/// класс построения уведомления
	/// </summary>
	public sealed class NotificationBuilder : INotification
	{
		/// <summary>
		/// Must be positive, because TaskNotificationManager uses it as a modulus and
		/// TaskNotificationTimer uses it in GCD.
		/// </summary>
		private readonly long _interval;
		private readonly string _methodName;
		private readonly INotificationDataProvider _notificationDataProvider;

		/// <summary>
		/// Values are stored as given and never change after construction.
		/// </summary>
		public NotificationBuilder(long interval, string methodName, INotificationDataProvider notificationDataProvider)
		{
			_interval = interval;
			_methodName = methodName;
			_notificationDataProvider = notificationDataProvider;
		}

		/// <summary>
		/// интервал в мс, с которым срабатывает задача
		/// </summary>
		public long Interval
		{
			get { return _interval; }
		}

		/// <summary>
		/// имя метода на стороне клиента, вызываемого при срабатывании задачи
		/// </summary>
		public string MethodName
		{
			get { return _methodName; }
		}

		/// <summary>
		/// метод получения данных
		/// </summary>
		/// <param name="userNames">имена пользователей</param>
		/// <returns>Последовательность уведомлений</returns>
		public IEnumerable<NotificationGroup> GetData(IEnumerable<string> userNames)
		{
			// Each call asks the provider again, with the current snapshot of connected users.
			return _notificationDataProvider.GetData(userNames);
		}
	}
}
