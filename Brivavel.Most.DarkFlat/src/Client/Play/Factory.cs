/*
 * Builds the Play panel's view model and its handler set, and works out the play status shown to
 * the user. The status depends on shared state read through Context.View.Configurations and on the
 * client's own version and configuration.
 */
using System;
using Brivavel.Most.Common.Enums.States;
using Brivavel.Most.DarkFlat.Client.Play.Handler;
using Brivavel.Most.Engine.Model;
using static Brivavel.Most.Background.Configurations.Model;
using BaseClients = Brivavel.Model.Raw.Clients;
using BaseStates = Brivavel.Most.Background.Configurations.Model.States;

namespace Brivavel.Most.DarkFlat.Client.Play
{
	public static class Factory
	{
		public static ViewModel ViewModel(Engine.Model.Client model)
		{
			return new ViewModel
			{
				Model = model,
				Status = Status(model),
			};
		}

		/// <summary>
		/// Only ClientChanged is filled in, so StatusMaker stays null.
		/// </summary>
		public static Handlers Handler(View view)
		{
			return new Handlers
			{
				ClientChanged = new ClientChanged(view),
			};
		}

		/// <summary>
		/// The status stays at its default unless the configurations are done loading and both
		/// version strings are non-empty. An empty client always gives InstallClient.
		/// </summary>
		private static Common.Enums.States.ClientPlayStatus Status(Engine.Model.Client model)
		{
			// Stays at the enum default unless a later branch assigns it.
			ClientPlayStatus result = default;

			if (model != null)
			{
				// A missing Configurations object counts as the default state, so no status is
				// computed.
				States state = Context.View.Configurations?.State ?? default;

				if (model != null && state is States.Done)
				{
					if (model.IsEmpty)
						return ClientPlayStatus.InstallClient;

					if (model.Version is string clientVersion && !string.IsNullOrEmpty(clientVersion)
						&& model.Configuration?.Version is string configurationVersion && !string.IsNullOrEmpty(configurationVersion))
					{
						// A positive result gives NoSuitable, a negative one Obsolete and zero
						// Play, e.g. equal strings give Play.
						int comparison = Talritra.Version.Compare(clientVersion, configurationVersion);

						if (comparison > 0)
							result = ClientPlayStatus.NoSuitable;
						else if (comparison < 0)
							result = ClientPlayStatus.Obsolete;
						else
							result = ClientPlayStatus.Play;
					}
				}
			}
			return result;
		}
	}
}
