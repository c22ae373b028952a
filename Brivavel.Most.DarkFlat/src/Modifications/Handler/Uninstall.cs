/*
 * Shows a yes/no question dialog and returns the user's answer as a task. The message is a title
 * formatted with the client's Title, then a blank line, then the question text.
 */
using System.Threading.Tasks;
using System.Windows;

using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.DarkFlat.Modifications.Handler
{
    using Client = Brivavel.Most.Engine.Model.Client;

    public class Uninstall : Talritra.Application.Handler.MessageBoxHandler
    {
        public Task<MessageBoxResult> ShowAsync(Client client)
        {
            // A null client throws here, before any dialog is shown.
            var title = Talritra.Resources.Format("Most.Modifications.Uninstall.Title.Format", client.Title);
            var supplement = Talritra.Resources.Message("Most.Modifications.Uninstall.Question");
            var message = title + "\n\n" + supplement;

            var caption = Talritra.Resources.Message("Talritra.Error.ErrorWhileUpdateModifications.Title");
            return this.ShowDialogAsync(message, caption, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
        }
    }
}
