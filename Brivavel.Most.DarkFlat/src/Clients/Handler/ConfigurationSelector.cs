/*
 * Keeps each client's Configuration in step with the configurations view. Replacing the clients
 * view or the configurations view, adding a client, or changing the configurations model all call
 * Update, which assigns Factory.Select(client) to the clients in the clients model. Nothing is
 * assigned while either view is null.
 */
using System;

using Brivavel.Most.DarkFlat.Configurations;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Configuration.Model;

namespace Brivavel.Most.DarkFlat.Clients.Handler
{

	/// <summary>
	/// Обработчик, связывающий клиент и конфигурацию
	/// </summary>
	public class ConfigurationSelector : IDisposable
	{
		public void Dispose()
		{
			// Assigning null through the setters unsubscribes both views; the Update calls they
			// trigger do nothing because Clients is already null.
			this.Clients = null;
			this.Configurations = null;
		}

		private View clients;

		/// <summary>
		/// Клиенты
		/// </summary>
		public View Clients
		{
			get => this.clients;
			set
			{
				// Assigning the same instance is a no-op; otherwise the old view is unhooked
				// before the new one is hooked, and then every client is refreshed.
				if (this.clients != value)
				{
					this.Unsubscribe(this.clients);
					this.clients = value;
					this.Subscribe(this.clients);
					this.Update();
				}
			}
		}

		private void Subscribe(View context)
		{
			if (context != null)
			{
				context.Added += this.OnClientAdded;
			}
		}

		private void Unsubscribe(View context)
		{
			if (context != null)
			{
				context.Added -= this.OnClientAdded;
			}
		}

		private Configurations.View configurations;

		/// <summary>
		/// Конфигурации
		/// </summary>
		public Configurations.View Configurations
		{
			get => this.configurations;
			set
			{
				if (this.configurations != value)
				{
					this.Unsubscribe(this.configurations);
					this.configurations = value;
					this.Subscribe(this.configurations);
					this.Update();
				}
			}
		}

		private void Subscribe(Configurations.View configurations)
		{
			if (configurations != null)
			{
				configurations.ModelChanged += this.OnConfigurationsChanged;
			}
		}

		private void Unsubscribe(Configurations.View configurations)
		{
			if (configurations != null)
			{
				configurations.ModelChanged -= this.OnConfigurationsChanged;
			}
		}

		private void OnConfigurationsChanged(object sender, Brivavel.Most.Configuration.Model.Configurations e)
		{
			this.Update();
		}

		private void OnClientAdded(object sender, Engine.Model.Client e)
		{
			this.Update(e);
		}

		private void Update()
		{
			if (this.Clients!= null && this.Clients.Model != null)
			{
				foreach (var client in this.Clients.Model)
				{
					this.Update(client);
				}
			}
		}

		private void Update(Engine.Model.Client client)
		{
			// Configurations only gates the call; Select receives just the client.
			if (client != null && this.Configurations != null)
			{
				client.Configuration = Brivavel.Most.DarkFlat.Configurations.Factory.Select(client);
			}
		}
	}
}
