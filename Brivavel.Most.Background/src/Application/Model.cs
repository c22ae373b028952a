/*
 * Holds the application update status as one States value, starting at Unknown, in a named
 * ValueQueue that also carries the change notifications. The StateChanged accessors add and remove
 * handlers directly on that queue's Changed event, so ViewModel subscribers hear each value the
 * workers assign.
 */
namespace Brivavel.Most.Background.Application
{
    public class Model
    {
        public enum States
        {
            Unknown,
            Generate,
            Opened,
            Repair,
            Repairing,
            Repaired,
            Upgrade,
            Request,
            Check,
            Checking,
            UpdateError,
            LoginError,
            Invitation,
            Setup,
            Download,
            Downloading,
            Downloaded,
            ClientsError,
            UpgradeError,
            RestartRequired,
            InternetError,
            Unavailable,
            Done
        }

        /// <summary>
        /// The workers set this from their work and completion callbacks; reads and writes go
        /// straight to the queue.
        /// </summary>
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
        Talritra.Application.Model.ValueQueue<States> state = new Talritra.Application.Model.ValueQueue<States>("Application", States.Unknown);
        /// <summary>
        /// Read by Checker: when true, a required upgrade yields Setup instead of Invitation.
        /// </summary>
        public bool WasInvitaion { get; set; }
    }
}
