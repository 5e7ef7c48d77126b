namespace Notifiers.Models
{
	/// <summary>
	/// UserName is lowercased in Send and used as the SignalR group name.
	/// </summary>
	public sealed class NotificationGroup
	{
		/// <summary>
		/// идентификатор-ключ группы рассылки
		/// </summary>
		public string UserName { get; set; }
		/// <summary>
		/// объект с данными для отправки клиенту
		/// </summary>
		public object Notifications { get; set; }
	}
}
