namespace Notifiers.Core
{
	/// <summary>
	/// Exposes the connection manager whose user names feed each notification run.
	/// </summary>
	public interface INotificationManager
	{
		/// <summary>
		/// менеджер подключений
		/// </summary>
		IConnectionManager ConnectionManager { get; }
	}
}
