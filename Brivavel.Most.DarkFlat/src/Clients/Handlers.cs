/*
 * Holds the clients list handlers as public fields; Factory.Handler fills in each one.
 */
using Brivavel.Most.Engine.Handler.Model;
using Brivavel.Most.DarkFlat.Clients.Handler;

namespace Brivavel.Most.DarkFlat.Clients
{
	public class Handlers
	{
		public ActivateClient ActivateClient;

		public Handler.AppendClient AppendClient;
		
		public Handler.ExcludeClient ExcludeClient;

		public Handler.RunClient RunClient;

		public ConfigurationSelector ConfigurationSelector;

		public FirstStart FirstStart;
	}
}
