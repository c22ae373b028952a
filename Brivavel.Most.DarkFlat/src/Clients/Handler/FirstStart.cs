/*
 * Watches a clients view and keeps the HasClients flag on its Status in step. Replacing the view,
 * adding or removing a client, or swapping the clients model all call Update, which copies
 * Factory.HasClients into View.Status. IsFirstStart and HasClients read and write View.Status
 * directly, so View must be set.
 */
using Brivavel.Most.DarkFlat.Clients.Status;
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.DarkFlat.Clients.Handler
{

	/// <summary>
	/// Обработчик первого запуска
	/// </summary>
	public class FirstStart
	{
		private View view;

		/// <summary>
		/// View первого запуска
		/// </summary>
		public View View 
		{ 
			get => this.view;
			set
			{
				// Reassigning the same view does nothing; a new view is subscribed only after the
				// old one is released, so no handler runs twice.
				if (this.view != value)
				{
					this.Unsubscribe(this.view);
					this.view = value;
					this.Subscribe(this.view);
					this.Update();
				}
			}
		}

		private void Subscribe(View view)
		{
			if (view != null)
			{
				view.ModelChanged += this.OnModelChanged;
				view.Added += this.OnAdded;
				view.Removed += this.OnRemoved;
			}
		}

		private void Unsubscribe(View view)
		{
			if (view != null)
			{
				view.ModelChanged -= this.OnModelChanged;
				view.Added -= this.OnAdded;
				view.Removed -= this.OnRemoved;
			}
		}

		/// <summary>
		/// Первый ли запуск?
		/// </summary>
		public bool IsFirstStart 
		{
			get => this.View.Status.IsFirstStart;
			set => this.View.Status.IsFirstStart = value;
		}

		/// <summary>
		/// Есть ли клиенты?
		/// </summary>
		public bool HasClients
		{
			get => this.View.Status.HasClients;
			set => this.View.Status.HasClients = value;
		}

		private void OnRemoved(object sender, Engine.Model.Client e)
		{
			this.Update();
		}

		private void OnAdded(object sender, Engine.Model.Client e)
		{
			this.Update();
		}

		private void OnModelChanged(object sender, Engine.Model.Clients e)
		{
			this.Update();
		}

		private void Update()
		{
			this.HasClients = Factory.HasClients;
		}
	}
}
