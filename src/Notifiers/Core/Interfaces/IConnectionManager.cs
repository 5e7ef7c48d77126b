using System.Collections.Generic;
using Microsoft.AspNet.SignalR;
using Notifiers.Models;

namespace Notifiers.Core
{
	/// <summary>
	/// Tracks open connections per user name and sends notifications to a group named after each
	/// user.
	/// </summary>
	public interface IConnectionManager
	{
		/// <summary>
		/// Отправождет уведомления по группам из <see cref="NotificationGroup"/> и методу <paramref name="methodName"/>
		/// </summary>
		/// <param name="hubContext">hubCotext</param>
		/// <param name="methodName">имя метода на стороне клиента</param>
		/// <param name="notifications">список уведомлений и идентификаторов-ключей группы рассылки</param>
		void Send(IHubContext hubContext, string methodName, IEnumerable<NotificationGroup> notifications);

		/// <summary>
		/// добавить подключение
		/// </summary>
		void Update(string userName, string connectionId);

		/// <summary>
		/// удалить подключение из коллекции
		/// </summary>
		/// <param name="userName">имя пользователя</param>
		/// <param name="connectionId">id подключения</param>
		void Logout(string userName, string connectionId);

		/// <summary>
		/// имена пользователей
		/// </summary>
		IEnumerable<string> UserNames { get; }
	}
}
