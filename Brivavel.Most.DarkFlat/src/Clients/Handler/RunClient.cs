 using System.Diagnostics;
using System.Windows;

using Brivavel.Most.Engine.Model;

using Resource = Talritra.Resources;

namespace Brivavel.Most.DarkFlat.Clients.Handler
{

	/// <summary>
	/// Обработчик запуска клиента
	/// </summary>
	public class RunClient : Brivavel.Most.Engine.Handler.Model.RunClient
	{
		/// <summary>
		/// Процесс запущенный до обновления
		/// </summary>
		private Process Process;

		/// <summary>
		/// Описатель класса клиента
		/// </summary>
		private Engine.Model.Client Client;

		/// <summary>
		/// Аргументы запуска клиента
		/// </summary>
		private string Arguments;

		/// <summary>
		/// Перезапуск клиента
		/// </summary>
		/// <param name="process">Процесс запущенный до обновления</param>
		/// <param name="client">Описатель класса клиента</param>
		/// <param name="arguments">Аргументы запуска клиента</param>
		protected override void RestartClient(Process process, Engine.Model.Client client, string arguments)
		{
			// The arguments are kept in fields before the question is asked, so the restart below
			// uses what was passed in.
			this.Process = process;
			this.Client = client;
			this.Arguments = arguments;

			string message =
				Resource.Format("Most.Client.Play.WithoutModifications.Title.Format", client.Title) + "\n" +
				Resource.Message("Most.Client.Play.WithoutModifications.Message") + "\n" +
				Resource.Message("Most.Client.Play.WithoutModifications.Question");

			string title = Resource.Message("Talritra.Error.ErrorWhileUpdateModifications.Title");

			// Any answer other than Yes leaves the running client untouched.
			if (this.ShowDialog(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
			{
				return;
			}

			// The flag is set before the running process is killed and the client is started
			// again.
			this.IsClientAlreadyRunning = true;

			Talritra.Process.Kill(this.Process);

			this.StartClient(this.Client, this.Arguments, true);
		}
	}
}
