/*
 * Builds the settings area. It first stores the settings, information and updates views in their
 * static contexts, then creates the container view. Last, it builds the settings menu over the
 * container's Menu and stores the result in the menu context.
 */
using Brivavel.Most.Engine.Services;

using SSettings = Brivavel.Most.Settings.Settings;
using SInformation = Brivavel.Most.Settings.Information;
using SUpadtes = Brivavel.Most.Settings.Updates;
using SMenu = Brivavel.Most.Settings.Menu;

namespace Brivavel.Most.DarkFlat.Settings
{
    public static class Factory
    {
        public static View View(Brivavel.Most.Engine.Model.Clients clients, Talritra.Application.Model.Window MainWindow, ISettingsService settingsService)
        {
            SSettings       .Context.View = SSettings       .Factory.View(clients, settingsService);
            SInformation    .Context.View = SInformation    .Factory.View(clients);
            SUpadtes        .Context.View = SUpadtes        .Factory.View(clients,  MainWindow);

            var view = new View();
            // The menu is built only after the three context views are set. The DarkFlat Handler
            // later attaches its handler to the view stored here.
            SMenu.Context.View = Brivavel.Most.Settings.Menu.Factory.Build(view.Menu, view);
            return view;
        }
    }
}
