/*
 * Holds the installation state of modifications, which the UI reads and the installer sets, plus
 * the name of a modification that failed. State is kept in a named ValueQueue, and StateChanged
 * forwards that queue's Changed event. IsErrorState groups the four failure outcomes, Cancelled
 * among them, and the installer treats any of them as a reason to restore.
 */
using System;
using Talritra.Application;
using Talritra.Application.Model;

namespace Brivavel.Most.Background.Modifications
{
    public class Model : IDisposable
    {
        /// <summary>
        /// Unknown through Backup are UI states; Download onward are set by the installer.
        /// </summary>
        public enum States
        {
            Unknown,
            // UI states
            None,
            Unavailable,
            Normal,
            Modified,
            Ready,
            Changed,
            Install,
            Backup,
            // Process states
            Download,
            Finished,
            Error,
            Cancelled,
            ErrorAppAccess,
            ErrorBackupIntegrity
        }

        private ValueQueue<States> state = new ValueQueue<States>( "Modifications", States.Unknown );
        private string corruptedModification;

        public virtual void Dispose()
        {
            // Returning to Unknown lets listeners see the reset when the model is disposed.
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
        
        public bool IsErrorState()
        {
            return State == States.Error || State == States.Cancelled || State == States.ErrorAppAccess || State == States.ErrorBackupIntegrity;
        }

        public string CorruptedModification
        {
            get
            {
                return corruptedModification;
            }
            set
            {
                // Raised only on a real change and on the thread that sets the value.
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
