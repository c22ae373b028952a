/*
 * Exposes the configurations status to a view. It keeps a StateChanged subscription on the current
 * status Model and raises PropertyChanged for State whenever that state changes.
 */
namespace Brivavel.Most.Background.Configurations
{
    public class ViewModel : Background.ViewModel
    {
        protected Model status;

        public ViewModel(Model status, Background.Model downloadProgress) : base()
        {
            Model = downloadProgress;
            Status = status;
        }

        protected Model Status
        {
            get => status;
            set
            {
                // Swapping handlers only on a real change keeps one subscription per model and
                // releases the old one.
                if (status != value)
                {
                    Unsubscribe(status);
                    status = value;
                    Subscribe(status);
                }
            }
        }

        protected virtual void Subscribe(Model status)
        {
            if (status != null)
                status.StateChanged += OnStateChanged;
        }
        protected virtual void Unsubscribe(Model status)
        {
            if (status != null)
                status.StateChanged -= OnStateChanged;
        }

        /// <summary>
        /// Falls back to Unknown while no status is assigned.
        /// </summary>
        public Model.States State => status?.State ?? Background.Configurations.Model.States.Unknown;
        private void OnStateChanged(object sender, Model.States e)
        {
            OnPropertyChanged(nameof(State));
        }      
    }
}
