using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;

using Brivavel.Most.Engine.Model;

using Resource = Talritra.Resources;

namespace Brivavel.Most.DarkFlat.Clients.Handler
{

	/// <summary>
	/// Обработчик проверки запущенного клиента
	/// </summary>
	public class KillClient : Talritra.Application.Handler.MessageBoxHandler
	{
		/// <summary>
		/// Проверить запущен ли клиент. Если запущен, то предложить пользователю закрыть клиент.
		/// </summary>
		/// <param name="client">Описатель класса клиента</param>
		/// <returns>Сообщение для понимания о закрытии клиента</returns>
		public async Task<MessageBoxResult> CheckClientAndShowDialogIfNeededAsync(Engine.Model.Client client, MessageBoxButton button = MessageBoxButton.YesNo, System.Action<Process> action = null)
		{
			// Returns Yes without a dialog when the client is null or not running. Otherwise it
			// returns the user's answer.
			MessageBoxResult result = MessageBoxResult.No;

			if (client != null && Talritra.Process.IsRunning(client.Executables, out Process process))
			{
				string message =
					Resource.Format("Most.Modifications.Install.ClientIsRunning.Title.Format", client.Title) + "\n" +
					Resource.Message("Most.Modifications.Install.ClientIsRunning.Message") + "\n" +
					Resource.Message("Most.Modifications.Install.ClientIsRunning.Question");

				string title = Resource.Message("Talritra.Error.ErrorWhileUpdateModifications.Title");

				// The dialog's buttons come from the caller.
				result = await base.ShowDialogAsync(message, title, button, MessageBoxImage.Question);
				// The action receives the running process only when the answer is Yes; any other
				// answer leaves the process alone.
				if (result == MessageBoxResult.Yes)
				{
					action?.Invoke(process);
				}
			}
			else
			{
				return MessageBoxResult.Yes;
			}

			return result;
		}
	}
}
