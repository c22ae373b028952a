/*
 * Builds a client view model by handing it the given engine client.
 */
using BaseClients = Brivavel.Model.Raw.Clients;

namespace Brivavel.Most.DarkFlat.Client
{
	public static class Factory
	{
		public static ViewModel ViewModel(Engine.Model.Client model)
		{
			return new ViewModel
			{
				Model = model,
			};
		}
	}
}
