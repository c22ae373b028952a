/*
 * Builds the engine model of the client list from raw clients, and builds the list's view, view
 * model and handler set. Handler reads Context.View.Clients when called, so that view must exist
 * beforehand.
 */
using System.Collections.Generic;
using BaseClients = Brivavel.Model.Raw.Clients;
using BaseClient = Brivavel.Model.Raw.Client;
using Brivavel;
using Brivavel.Most.Engine.Factory.Model;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.DarkFlat.Clients.Handler;
using Brivavel.Most.Engine.Handler.Model;

namespace Brivavel.Most.DarkFlat.Clients
{
	public static class Factory
	{
		public static Engine.Model.Clients Model(List<BaseClient> rawModel)
		{
			return Engine.Factory.Model.Clients.Generate(rawModel);
		}

		public static ViewModel ViewModel(Engine.Model.Clients model)
		{
			return new ViewModel
			{
				Model = model,
			};
		}

		/// <summary>
		/// Each model-bound handler receives the Model reference current at this call.
		/// </summary>
		public static Handlers Handler()
		{
			return new Handlers
			{
				ActivateClient = new ActivateClient(),

				AppendClient = new Clients.Handler.AppendClient
				{
					Model = Context.View.Clients.Model
				},

				ExcludeClient = new Clients.Handler.ExcludeClient
				{
					Model = Context.View.Clients.Model
				},

				RunClient = new Clients.Handler.RunClient
				{
					Model = Context.View.Clients.Model
				},

				ConfigurationSelector = new ConfigurationSelector
				{
					Clients = Context.View.Clients,
					Configurations = Context.View.Configurations,
				},

				FirstStart = new FirstStart()
				{
					View = Context.View.Clients,
					IsFirstStart = IsFirstStart,
					HasClients = HasClients
				},
			};
		}

		public static View View(List<BaseClient> rawModel)
		{
			View view = new View
			{
				Model = Model(rawModel),
			};

			// Runs after Model is assigned, so the status is built for a view that already holds
			// its clients.
			Clients.Status.Factory.Build(view.Status);

			return view;
		}

		public static bool IsFirstStart
		{
			// Also true when the view or its model is null.
			get => !HasClients;
		}

		public static bool HasClients
		{
			// A null view or model makes the lifted comparison false, e.g. zero or no clients
			// gives false.
			get => Context.View.Clients?.Model?.Count > 0;
		}
	}
}
