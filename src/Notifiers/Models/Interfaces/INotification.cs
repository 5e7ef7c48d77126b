using System.Collections.Generic;

namespace Notifiers.Models
{
	/// <summary>
	/// One scheduled notification: its period, the client method to call and the per-user data to
	/// send.
	/// </summary>
	public interface INotification
	{ 
		/// <summary>
		/// интервал в мс, с которым срабатывает уведомление
		/// </summary>
		long Interval { get; }

		/// <summary>
		/// имя метода на стороне клиента, вызываемого при срабатывании рассылки
		/// </summary>
		string MethodName { get; }

		/// <summary>
		/// метод получения данных
		/// </summary>
		/// <param name="userNames">имена пользователя</param>
		/// <returns>Последовательность уведомлений</returns>
		 IEnumerable<NotificationGroup> GetData(IEnumerable<string> userNames);
	}
}
