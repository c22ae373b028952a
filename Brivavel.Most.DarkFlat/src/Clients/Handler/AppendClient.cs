/*
 * Handles the add-client command by asking the user for a folder, registering it through
 * Client.Add, and reporting an error when Add returns null.
 */
using System.Windows;
using System.Windows.Input;

using Talritra;
using Ookii.Dialogs.Wpf;
using Brivavel.Most.Engine.Factory.Model;

using Resource = Talritra.Resources;

namespace Brivavel.Most.DarkFlat.Clients.Handler
{

	/// <summary>
	/// Обработчик события добавление клиента
	/// </summary>
	public class AppendClient : Brivavel.Most.Engine.Handler.Model.AppendClient
	{
		/// <summary>
		/// Событие нажатие кнопки добавление клиента
		/// </summary>
		protected override void OnAppendClient(object sender, ExecutedRoutedEventArgs e)
		{
			VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog();
			dialog.ShowNewFolderButton = false;
			dialog.UseDescriptionForTitle = true;
			dialog.Description = Resource.Message("Most.Client.Append.Title.Message");
			// Reopens the dialog at the last folder it reported.
			dialog.SelectedPath = PreviousPath;
			
			if (dialog.ShowDialog() == true &&
				Engine.Factory.Model.Client.Add(this.Model, dialog.SelectedPath) == null)
			{
				// Shown only when the user confirmed a folder and Add rejected it.
				System.Windows.MessageBox.Show(Resource.Format("Most.Client.Error.NoClient.Format", dialog.SelectedPath), Resource.Message("Most.Client.Append.Title.Message"));
			}

			// Stored whatever the dialog result, including a cancelled dialog.
			PreviousPath = dialog.SelectedPath;
		}
	}
}
