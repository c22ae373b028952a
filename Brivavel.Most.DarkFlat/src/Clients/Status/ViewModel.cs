using System.ComponentModel;

using Talritra.Control.ViewModel;

namespace Brivavel.Most.DarkFlat.Clients.Status
{
	/// <summary>
	/// Представление модели <see cref="View"/>
	/// </summary>
	public class ViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Turns the model's plain events into PropertyChanged for the read-only properties below.
		/// </summary>
		private Model model;

		/// <summary>
		/// Событие о том, что свойство было изменено
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Модель состояния существования клиентов модификаций
		/// </summary>
		public Model Model
		{
			get => this.model;
			set
			{
				// Handlers move from the old model to the new one, so only the current model
				// drives notifications.
				if (this.model != value)
				{
					this.Unsubscribe(this.model);
					this.model = value;
					this.Subscribe(this.model);
				}
			}
		}

		/// <summary>
		/// Подписаться на события модели
		/// </summary>
		protected void Subscribe(Model model)
		{
			if (model != null)
			{
				model.IsFirstStartChanged += this.OnIsFirstStartChanged;
				model.HasClientsChanged += this.OnHasClientsChanged;
			}
		}

		/// <summary>
		/// Отписаться от событий модели
		/// </summary>
		protected void Unsubscribe(Model model)
		{
			if (model != null)
			{
				model.IsFirstStartChanged -= this.OnIsFirstStartChanged;
				model.HasClientsChanged -= this.OnHasClientsChanged;
			}
		}

		/// <summary>
		/// Первый запуск
		/// </summary>
		public bool IsFirstStart
		{
			// Without a model both properties read false.
			get => this.model?.IsFirstStart ?? false;
		}

		/// <summary>
		/// Есть клиенты
		/// </summary>
		public bool HasClients
		{
			get => this.model?.HasClients ?? false;
		}

		private void OnIsFirstStartChanged(object sender, bool e)
		{
			// Only the property name is raised; bindings read the value back through the model.
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.IsFirstStart)));
		}

		private void OnHasClientsChanged(object sender, bool e)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.HasClients)));
		}
	}
}
