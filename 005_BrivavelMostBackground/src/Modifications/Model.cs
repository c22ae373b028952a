using System;
using Talritra.Application;
using Talritra.Application.Model;

namespace Brivavel.Most.Background.Modifications
{
    /// <summary>
    /// Status of the modification install, shared with the UI. State goes through a ValueQueue,
    /// while CorruptedModification raises its event on the calling thread.
    /// </summary>
    public class Model : IDisposable
    {
        /// <summary>
        /// Unknown through Install are UI states; Installing onward are set by the installer.
        /// </summary>
        public enum States
        {
            Unknown,
            // UI states
            Ready,
            Changed,
            Install,
            // Process states
            Installing,
            Installed,
            InternetError,
            CancelledByUser,
            AccessDenied,
            Corrupted
        }

        private ValueQueue<States> state = new ValueQueue<States>( "Modifications", States.Unknown );
        private string corruptedModification;

        public virtual void Dispose()
        {
            State = States.Unknown;
        }

        public States State
        {
            get
            {
                return state.Value;
            }
            set
            {
                state.Value = value;
            }
        }

        public event EventHandler<States> StateChanged
        {
            add { state.Changed += value; }
            remove { state.Changed -= value; }
        }
        
        /// <summary>
        /// A cancel counts as an error, so Installer.OnAfterWork restores the previous set after a
        /// user cancel as well.
        /// </summary>
        public bool IsErrorState()
        {
            return State == States.InternetError || State == States.CancelledByUser || State == States.AccessDenied || State == States.Corrupted;
        }

        public string CorruptedModification
        {
            get
            {
                return corruptedModification;
            }
            set
            {
                if ( corruptedModification != value )
                {
                    corruptedModification = value;
                    CorruptedModificationChanged?.Invoke( this, value );
                }
            }
        }

        public event EventHandler<string> CorruptedModificationChanged;
    }
}
