/*
 * Shows an OK information dialog when the LogWasSent command executes, picking success or failure
 * text from the boolean it passes. Subscription happens once, in the constructor.
 */
using Talritra;
using Talritra.Application.Handler;
using Talritra.CAT;
using System.Windows;

namespace Brivavel.Most.CAT.Log.Handler
{
    public class LogWasSent : MessageBoxHandler
    {
        public LogWasSent()
        {
            // Only a RelayCommand exposes Executed, so any other command type leaves this handler
            // unsubscribed and it never shows a dialog.
            if (Talritra.CAT.Commands.LogWasSent is RelayCommand command)
            {
                command.Executed += OnLogWasSent;
            }
        }

        private void OnLogWasSent(object sender, object e)
        {
            // A null or non-boolean payload is ignored, so no dialog appears.
            if (e is bool b)
            {
                // Each message is a title line and a comment line joined by a newline; true uses
                // the two Success texts and false the two Failed texts.
                var message = b ? $"{Talritra.Resources.Message("Most.CAT.Sent.Success.Title.Message")}\n{Talritra.Resources.Message("Most.CAT.Sent.Success.Comment.Message")}" : $"{Talritra.Resources.Message("Most.CAT.Sent.Failed.Title.Message")}\n{Talritra.Resources.Message("Most.CAT.Sent.Failed.Comment.Message")}";
                var title = Talritra.Resources.Message("Talritra.Error.ErrorWhileUpdateModifications.Title");
                ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
    }
}
