using Brivavel.Most.Common.Enums.States;
using System;

namespace Brivavel.Most.Common.Services.StatesService
{
    /// <summary>
    /// Интерфейс сервиса состояний игрового клиента
    /// </summary>
    public interface IStatesService
    {
        /// <summary>Событие, возникающее при изменении состояния игрового клиента</summary>
        event EventHandler<ClientPlayStatus> StatusChanged;

        /// <summary>Текущее состояние игрового клиента</summary>
        ClientPlayStatus PlayStatus { get; set; }
    }
}
