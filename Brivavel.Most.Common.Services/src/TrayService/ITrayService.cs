using System;
using System.Windows;
using System.Windows.Forms;

namespace Brivavel.Most.Common.Services.TrayService
{
    /// <summary>
    /// Интерфейс сервиса управления системным треем.
    /// Определяет методы для управления иконкой, уведомлениями и меню системного трея.
    /// </summary>
    public interface ITrayService : IDisposable
    {
        /// <summary>
        /// Инициализирует системный трей, настраивает иконку и контекстное меню
        /// </summary>
        /// <param name="mainWindow">Главное окно приложения</param>
        void Initialize(Window mainWindow);

        /// <summary>
        /// Обновляет иконку в системном трее в зависимости от состояния окна
        /// </summary>
        /// <param name="isExpanded">True, если окно развернуто; false, если свернуто</param>
        void UpdateIcon(bool isExpanded);

        /// <summary>
        /// Обновляет поведение кнопки закрытия
        /// </summary>
        /// <param name="minimizeToTray">True, если кнопка закрытия сворачивает программу в трей; false, если закрывает полностью</param>
        void UpdateTrayBehavior(bool minimizeToTray);

        /// <summary>
        /// Показывает всплывающее уведомление из системного трея.
        /// </summary>
        /// <param name="message">Текст уведомления</param>
        /// <param name="icon">Тип иконки уведомления (информация, предупреждение, ошибка)</param>
        void ShowNotification(string title, string message, ToolTipIcon icon = ToolTipIcon.Info, bool rewrite = true);

        /// <summary>
        /// Отображает уведомление о том, что запущен процесс создания отчета.
        /// </summary>
        void NotifyReportGenerationStarted();

        /// <summary>
        /// Отображает уведомление о завершении создания отчета
        /// </summary>
        /// <param name="success">Успешность операции</param>
        /// <param name="isCanselled">Признак отмены операции</param>
        void NotifyReportGenerationCompleted(bool success, bool isCanselled = false);

        /// <summary>
        /// Обновляет пункты меню трея на основе текущего состояния приложения
        /// </summary>
        void RefreshInfoMenu();

        /// <summary>
        /// Событие, которое возникает при запросе на выход из приложения из трея
        /// </summary>
        event EventHandler ExitRequested;

        /// <summary>
        /// Событие, которое возникает при запросе на сворачивание/разворачивание окна из трея
        /// </summary>
        event EventHandler ToggleWindowRequested;

        /// <summary>
        /// Событие, которое возникает при запросе на проверку обновлений из трея
        /// </summary>
        event EventHandler CheckUpdatesRequested;

        /// <summary>
        /// Событие, которое возникает при запросе на создание отчета из трея
        /// </summary>
        event EventHandler CreateReportRequested;

        /// <summary>
        /// Событие, которое возникает при запросе на обновление раздела инфо из трея
        /// </summary>
        event EventHandler RefreshInfoMenuRequested;

        /// <summary>
        /// Событие, которое возникает при переключении автоматической проверки обновлений
        /// </summary>
        event EventHandler<bool> AutoUpdateToggled;
    }
}
