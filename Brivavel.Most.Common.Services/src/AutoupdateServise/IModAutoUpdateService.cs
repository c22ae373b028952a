using System;

namespace Brivavel.Most.Common.Services.AutoupdateServise
{
    /// <summary>
    /// Интерфейс для сервиса автоматического обновления модификаций.
    /// </summary>
    public interface IModAutoUpdateService
    {
        /// <summary>
        /// Запускает проверку обновлений.
        /// </summary>
        /// <param name="isManualCheck">True, если проверка запущена вручную.</param>
        void RunUpdateCheck(bool isManualCheck = false);

        /// <summary>
        /// Запустить фоновую проверку обновлений.
        /// </summary>
        void StartAutoUpdates();

        /// <summary>
        /// Остановить фоновую проверку обновлений
        /// </summary>
        void StopAutoUpdates();

        /// <summary>
        /// Событие, извещающее об установке обновлений
        /// </summary>
        event EventHandler UpdatesInstalled;
    }
}
