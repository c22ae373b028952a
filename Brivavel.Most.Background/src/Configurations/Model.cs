/*
 * Holds the configurations status as one States value, starting at Unknown, in a ValueQueue named
 * Configurations; StateChanged handlers attach to that queue's Changed event. Loader moves it from
 * Loading to Actual or Corrupted. Updater moves it from Updating to Determined, ErrorUpdate or
 * InternetError. Shared moves it from Sharing to Done, ErrorShared or InternetError.
 */
namespace Brivavel.Most.Background.Configurations
{
    public class Model
    {
        public enum States
        {
            Unknown,
            None,
            Created,
            Determined,
            Checking,
            Load,
            Loading,       
            Loaded,
            Actual,
            Download,
            Downloading,          
            Downloaded,
            Updating,
            Updated,
            Sharing,
            Shared,
            InternetError,
            LoadError,
            ErrorDownload,
            ErrorUpdate,
            ErrorShared,
            Corrupted,
            ErrorCorrupted,
            WaitForClick,
            CheckingGameCenterError,
            Done
        }

        public States State 
        { 
            get => state.Value;
            set => state.Value = value;
        }

        public event System.EventHandler<States> StateChanged
        {
            add => state.Changed += value;
            remove => state.Changed -= value; 
        }
        Talritra.Application.Model.ValueQueue<States> state = new Talritra.Application.Model.ValueQueue<States>("Configurations", States.Unknown);
    }
}
