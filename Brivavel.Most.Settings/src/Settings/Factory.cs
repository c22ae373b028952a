/*
 * Builds a settings View whose ViewModel is constructed with the given settings service and then
 * assigned the clients model.
 */
namespace Brivavel.Most.Settings.Settings
{
    public static class Factory
    {
        public static View View(Engine.Model.Clients clients, Engine.Services.ISettingsService settingsService)
        {
            return
                new View
                {
                    ViewModel =
                        new ViewModel(settingsService)
                        {
                            Clients = clients,
                        },
                };
        }
    }
}
