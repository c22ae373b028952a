/*
 * Asks the user to confirm removing a client, naming it by its Title, and removes it through
 * base.Remove only when the answer is Yes.
 */
using Talritra;
using Brivavel.Most.Engine.Model;

using Resource = Talritra.Resources;

namespace Brivavel.Most.DarkFlat.Clients.Handler
{

	/// <summary>
	/// Обработчик события удаление клиента
	/// </summary>
	public class ExcludeClient : Brivavel.Most.Engine.Handler.Model.ExcludeClient
	{
		/// <summary>
		/// Исключить клиента
		/// </summary>
		/// <param name="client">Описатель класса клиента</param>
		protected override void Exclude(Engine.Model.Client client)
		{
			// The question line with the client's title, then a blank line, then the explanatory
			// message.
			string message =
				Resource.Format("Most.Client.Remove.Question", client.Title) + "\n\n" +
				Resource.Message("Most.Client.Remove.Message");

			string title = Resource.Message("Talritra.Error.ErrorWhileUpdateModifications.Title");

			// Any answer other than Yes leaves the client in place.
			if (this.ShowDialog(message, title, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) ==
				System.Windows.MessageBoxResult.Yes)
			{
				base.Remove(client);
			}
		}
	}
}
