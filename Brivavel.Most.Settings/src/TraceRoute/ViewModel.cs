using System.Windows.Input;
using States = Brivavel.Most.Background.TraceRoute.Model.States;

namespace Brivavel.Most.Settings.TraceRoute
{
    public class ViewModel
    {
        private ICommand traceCommand;

        public Background.TraceRoute.Model Model { get; set; }

        /// <summary>
        /// Asks for a new trace; not available while one is asked for or running.
        /// </summary>
        public ICommand TraceCommand => traceCommand ?? (traceCommand = new Talritra.Application.Command.RelayCommand(
            _ => Model.State = States.Trace,
            _ => Model.State != States.Trace && Model.State != States.Tracing));
    }
}
