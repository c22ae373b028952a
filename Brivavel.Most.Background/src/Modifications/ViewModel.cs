/*
 * Exposes a Modifications.Model's state and corrupted modification to bindings, next to the
 * download progress from the base ViewModel. The constructor hands the progress model to the base
 * and then attaches the status model. The status model's events become PropertyChanged
 * notifications.
 */
namespace Brivavel.Most.Background.Modifications
{
    public class ViewModel : Background.ViewModel
    {
        private Model status;

        public ViewModel( Model status, Background.Model downloadProgress )
        {
            Model = downloadProgress;
            Status = status;
        }

        protected Model Status
        {
            get
            {
                return status;
            }
            set
            {
                if ( status != value )
                {
                    // Handlers move from the old model to the new one. State is announced right
                    // away so bindings pick up the new value.
                    Unsubscribe( status );

                    status = value;

                    Subscribe( status );

                    OnStateChanged( this, value?.State ?? Modifications.Model.States.Unknown );
                }
            }
        }

        protected virtual void Subscribe( Model model )
        {
            if ( null != model )
            {
                model.StateChanged += OnStateChanged;
                model.CorruptedModificationChanged += OnCorruptedModificationChanged;
            }
        }

        protected virtual void Unsubscribe( Model model )
        {
            if ( null != model )
            {
                model.StateChanged -= OnStateChanged;
                model.CorruptedModificationChanged -= OnCorruptedModificationChanged;
            }
        }

        public Model.States State
        {
            get
            {
                // Reads as Unknown while no status model is attached.
                return Status?.State ?? Modifications.Model.States.Unknown;
            }
        }

        public string CorruptedModification
        {
            get
            {
                return Status?.CorruptedModification;
            }
        }

        private void OnStateChanged( object sender, Model.States e )
        {
            OnPropertyChanged( "State" );
        }

        private void OnCorruptedModificationChanged( object sender, string e )
        {
            OnPropertyChanged( "CorruptedModification" );
        }
    }
}
