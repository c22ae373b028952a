/*
 * Keeps the Play view in step with the active client. It follows the active client, culture
 * changes, the client's configuration and the configurations' loading state. Each of these events
 * except an active-client switch rebuilds the view's view model and copies its status into the
 * shared states service. Dispose must be called to drop the static and shared subscriptions made
 * in the constructor.
 */
using System;
using System.Globalization;
using Brivavel.Most.Common.Enums.States;
using Brivavel.Most.Common.Services.StatesService;
using BaseClients = Brivavel.Model.Raw.Clients;
using Talritra.Application;

namespace Brivavel.Most.DarkFlat.Client.Play.Handler
{
	public class ClientChanged : IDisposable
	{
		/// <summary>
		/// Resolved from the service locator on every access, not cached.
		/// </summary>
		private IStatesService _statesService
		{
			get => Talritra.ServiceLocator.GetService<IStatesService>();
		}

		public ClientChanged(View view)
		{
			View = view;

			Language.CultureChanged += OnCultureChanged;

			Context.View.Clients.ActiveChanged += OnClientChanged;
			Context.View.Configurations.StateChanged += OnConfigurationsStateChanged;

			// Goes through the Client setter, so the initial client's ConfigurationChanged is
			// subscribed too.
			Client = Context.View.Clients.Active;
		}
		
		/// <summary>
		/// Removes the subscriptions made in the constructor and the current client's.
		/// </summary>
		public void Dispose()
		{
			Language.CultureChanged -= OnCultureChanged;
			Context.View.Clients.ActiveChanged -= OnClientChanged;
			Context.View.Configurations.StateChanged -= OnConfigurationsStateChanged;
			Unsubscribe(View.Model);
		}

		public View View { get; set; }

		private Engine.Model.Client Client
		{
			get => View.Model;
			set
			{
				// The same client is ignored, which avoids a double subscription.
				if (ReferenceEquals(View.Model, value))
					return;

				// The old client is unsubscribed before replacement so it no longer triggers
				// Update.
				Unsubscribe(View.Model);
				View.Model = value;
				Subscribe(View.Model);
			}
		}

		private void Subscribe(Engine.Model.Client client)
		{
			if (client != null)
				client.ConfigurationChanged += OnConfigurationChanged;
		}

		private void Unsubscribe(Engine.Model.Client client)
		{
			if (client != null)
				client.ConfigurationChanged -= OnConfigurationChanged;
		}

		private void OnClientChanged(object sender, Engine.Model.Client e)
		{
			// View.Model's setter rebuilds the view model here, but the states service is not
			// updated.
			Client = e;
		}

		private void OnCultureChanged(object sender, CultureInfo e)
		{
			Update();
		}

		private void OnConfigurationChanged(object sender, Brivavel.Most.Configuration.Model.Configuration e)
		{
			Update();
		}

		private void OnConfigurationsStateChanged(object sender, Brivavel.Most.Background.Configurations.Model.States e)
		{
			Update();
		}

		private void Update()
		{
			// A new view model replaces any status toggled by the switch button.
			View.ViewModel = Factory.ViewModel(View.Model);
			_statesService.PlayStatus = View.ViewModel.Status;
		}
	}
}
