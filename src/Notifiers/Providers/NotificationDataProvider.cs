using System.Collections.Generic;
using Notifiers.Models;

namespace Notifiers.Providers
{
	/// <summary>
	/// Gets a snapshot of connected user names and returns groups that are sent one per user.
	/// </summary>
	public interface INotificationDataProvider
	{
		/// <summary>
		/// возвращает уведомления для пользователей
		/// </summary>
		IEnumerable<NotificationGroup> GetData(IEnumerable<string> userNames);
    }
}
