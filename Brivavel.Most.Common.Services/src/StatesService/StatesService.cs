using Brivavel.Most.Common.Enums.States;
using System;

namespace Brivavel.Most.Common.Services.StatesService
{
    /// <summary>
    /// Holds the play status of the active game client for every part of the program.
    /// </summary>
    public class StatesService : IStatesService
    {
        private ClientPlayStatus _playStatus;

        public event EventHandler<ClientPlayStatus> StatusChanged;

        /// <summary>
        /// StatusChanged is raised only when the value actually changes.
        /// </summary>
        public ClientPlayStatus PlayStatus
        {
            get => _playStatus;
            set
            {
                if (_playStatus != value)
                {
                    _playStatus = value;
                    StatusChanged?.Invoke(this, value);
                }
            }
        }
    }
}
