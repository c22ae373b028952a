using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.NavigationService
{
    /// <summary>
    /// Интерфейс для сервиса навигации, обеспечивающего переключение между разделами приложения
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Переходит к указанному разделу приложения
        /// </summary>
        /// <param name="section">Название раздела для перехода, например, "ConfigurationControl"</param>
        /// <param name="parameter">Опциональный параметр, передаваемый в раздел при навигации</param>
        /// <returns>Задача асинхронной операции</returns>
        Task NavigateToAsync(string section, object parameter = null);
    }
}
