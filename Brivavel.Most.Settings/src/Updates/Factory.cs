/*
 * Builds an updates View whose ViewModel holds the main window and the clients model. Both
 * arguments default to null, so they stay unset when omitted.
 */
namespace Brivavel.Most.Settings.Updates
{
    public static class Factory
    {
        public static View View(Engine.Model.Clients clients = null, Talritra.Application.Model.Window mainWindow = null)
        {
            return
                new View()
                {
                    ViewModel =
                        new ViewModel()
                        {
                            MainWindow = mainWindow,
                            Clients = clients,
                        }
                };
        }
    }
}
