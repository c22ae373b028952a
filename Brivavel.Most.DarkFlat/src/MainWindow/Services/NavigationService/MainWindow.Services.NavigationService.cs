/*
 * Maps a section name to tab-selection commands and runs them on the WPF dispatcher at
 * ApplicationIdle priority, so navigation waits until the UI has finished its pending work.
 * Failures are logged and never rethrown, both inside the dispatched delegate and around the
 * dispatch itself, so callers awaiting NavigateToAsync never receive an exception from it.
 */
using System;

namespace Brivavel.Most.DarkFlat.MainWindow.Services.NavigationService;

/// <summary>
/// Реализация INavigationService для навигации по вкладкам
/// </summary>
public class NavigationService : Common.Services.NavigationService.INavigationService
{
    /// <summary>
    /// The returned task completes once the dispatched delegate has run; parameter is used only by
    /// the Modifications branch.
    /// </summary>
    public async System.Threading.Tasks.Task NavigateToAsync(string section, object? parameter = null)
    {
        try
        {
            // Выполняем навигацию в UI-потоке асинхронно
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    switch (section)
                    {
                        // With no parameter the Modifications command receives "Manual"; any other
                        // value is passed through unchanged.
                        case "Modifications":
                            // Переходим на вкладку модификаций
                            Commands.SelectModificationsItem.Execute(parameter ?? "Manual");
                            
                            Talritra.Logger.Log($"[NavigationService] Переход на вкладку 'Модификации'");
                            break;
                        // The settings tab is selected first and its Information item second, so
                        // both the outer and inner selection change.
                        case "Information":
                            // Переходим на вкладку настроек и затем на Информация
                            Commands.SelectSettingsItem.Execute(null);
                            Brivavel.Most.Settings.Commands.SelectInformationItem.Execute(null);
                            Talritra.Logger.Log($"[NavigationService] Переход на вкладку 'Информация'");
                            break;
                        case "Settings":
                            // Переходим на вкладку настроек
                            Commands.SelectSettingsItem.Execute(null);
                            Talritra.Logger.Log($"[NavigationService] Переход на вкладку 'Настройки'");
                            break;
                        // Matching is exact and case-sensitive, so an input such as "settings"
                        // lands here and is only logged.
                        default:
                            Talritra.Logger.Log($"[NavigationService] Неизвестный раздел для навигации: {section}");
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Talritra.Logger.Log($"[NavigationService] Ошибка навигации к разделу {section}: {ex.Message}");
                }
            }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        catch (Exception ex)
        {
            // Reached when the dispatch itself fails, for example when there is no current
            // Application to take the dispatcher from.
            Talritra.Logger.Log($"[NavigationService] Критическая ошибка при навигации: {ex.Message}");
        }
    }
}
