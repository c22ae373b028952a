using System;
using System.Windows.Controls;

using Brivavel.Most.DarkFlat.Client;
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.DarkFlat.Clients
{

	/// <summary>
	/// Логика взаимодействия для View.xaml
	/// </summary>
	public partial class View : UserControl
	{
		/// <summary>
		/// Holds the collection whose events are forwarded; swapping it goes through the Model
		/// setter so that subscriptions stay balanced.
		/// </summary>
		private Engine.Model.Clients model;
		private ViewModel viewModel = null;

		/// <summary>
		/// Обработчики View
		/// </summary>
		public Handlers Handler;

		public View()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Модель клиентов
		/// </summary>
		public Engine.Model.Clients Model
		{
			get => this.model;
			set
			{
				// Assigning the same collection again does nothing, so no Removed and Added replay
				// takes place.
				if (this.model != value)
				{
					// Unsubscribing raises Removed for every old client and subscribing raises
					// Added for every new one, so listeners see the change as client-level events,
					// with this view as the sender.
					this.Unsubscribe(this.model);
					this.model = value;
					this.Subscribe(this.model);
					// Active is taken from the new collection and is null when the collection is
					// null.
					this.Active = this.model?.Active;

					this.ViewModel = Factory.ViewModel(this.Model);
					
					// Raised last, after the Added replay and the new ViewModel, so handlers see
					// the finished state.
					this.ModelChanged?.Invoke(this, this.model);
				}
			}
		}

		private void Subscribe(Engine.Model.Clients model)
		{
			if (model != null)
			{
				model.Added += this.OnAdded;
				model.Removed += this.OnRemoved;
				model.ActiveChanged += this.OnActiveChanged;

				foreach (Engine.Model.Client client in model)
				{
					this.OnAdded(this, client);
				}
			}
		}

		private void Unsubscribe(Engine.Model.Clients model)
		{
			if (model != null)
			{
				model.Added -= this.OnAdded;
				model.Removed -= this.OnRemoved;
				model.ActiveChanged -= this.OnActiveChanged;

				foreach (Engine.Model.Client client in model)
				{
					this.OnRemoved(this, client);
				}
			}
		}

		/// <summary>
		/// Событие о том, что модель изменилась
		/// </summary>
		public event EventHandler<Engine.Model.Clients> ModelChanged;

		/// <summary>
		/// Событие о том, что клиентов добавился
		/// </summary>
		public event EventHandler<Engine.Model.Client> Added;

		/// <summary>
		/// Событие о том, что клиентов удалился
		/// </summary>
		public event EventHandler<Engine.Model.Client> Removed;

		/// <summary>
		/// ViewModel клиентов
		/// </summary>
		public ViewModel ViewModel
		{
			get => this.viewModel;
			protected set => this.DataContext = this.viewModel = value;
		}

		private Engine.Model.Client active = null;

		/// <summary>
		/// Активный клиент
		/// </summary>
		public Engine.Model.Client Active
		{
			get => this.active;
			set
			{
				// ActiveChanged is raised on every assignment, even when the value is unchanged.
				this.active = value;
				this.ActiveChanged?.Invoke(this, value);
			}
		}

		/// <summary>
		/// Событие о том, что клиент стал активным
		/// </summary>
		public event EventHandler<Engine.Model.Client> ActiveChanged;

		private void OnActiveChanged(object sender, Engine.Model.Client e)
		{
			this.Active = e;
		}

		private void OnAdded(object sender, Engine.Model.Client e)
		{
			this.Added?.Invoke(sender, e);
		}

		private void OnRemoved(object sender, Engine.Model.Client e)
		{
			this.Removed?.Invoke(sender, e);
		}
	}
}
