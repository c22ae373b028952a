using System;
namespace Brivavel.Most.DarkFlat.Clients.Status
{

	/// <summary>
	/// Модель для состояния существования у клиентов модификаций
	/// </summary>
	public class Model
	{
		/// <summary>
		/// Both flags start false, and each event is raised only when its value actually changes.
		/// </summary>
		private bool isFirstStart = false;
		private bool hasClients = false;

		/// <summary>
		/// Первый ли запуск?
		/// </summary>
		public bool IsFirstStart
		{
			get => this.isFirstStart;
			set
			{
				if (this.isFirstStart != value)
				{
					this.isFirstStart = value;
					this.IsFirstStartChanged?.Invoke(this, value);
				}
			}
		}

		/// <summary>
		/// Событие о том, что признак первого запуска изменился
		/// </summary>
		public event EventHandler<bool> IsFirstStartChanged;

		/// <summary>
		/// Есть ли клиенты?
		/// </summary>
		public bool HasClients
		{
			get => this.hasClients;
			set
			{
				if (this.hasClients != value)
				{
					this.hasClients = value;
					this.HasClientsChanged?.Invoke(this, value);
				}
			}
		}

		/// <summary>
		/// Событие о том, что наличие клиентов изменилось
		/// </summary>
		public event EventHandler<bool> HasClientsChanged;
	}
}
