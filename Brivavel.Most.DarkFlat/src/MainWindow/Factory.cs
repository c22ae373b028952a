/*
 * Builds the main window view: the tray service is fixed when the factory is created, while the
 * window model and the other services are supplied on each call.
 */
using Brivavel.Most.Common.Services.TrayService;
using Brivavel.Most.DarkFlat.Application;
using Brivavel.Most.DarkFlat.Languages;
using Brivavel.Most.DarkFlat.Menu;
using Brivavel.Most.DarkFlat.Modifications.Handler;
using Brivavel.Most.Engine.Services;
using Talritra.Application.Model;

namespace Brivavel.Most.DarkFlat.MainWindow
{
    public class Factory
    {
        private readonly ITrayService _trayService;

        public Factory(ITrayService trayService)
        {
            _trayService = trayService;
        }

        public View View(
            Window model,
            ISettingsService settingsService,
            StateProcessor stateInstall,
            Application.View applicationView)
        {
            // Model is set after the constructor has run, and its setter generates the window view
            // model from it.
            View view = new View(
                settingsService,
                stateInstall,
                _trayService,
                applicationView)
            {
                Model = model
            };

            // Language and menu contents are filled into the parts that the finished view exposes.
            Languages.Factory.Build(view.Languages);
            Menu.Factory.Build(view.Menu);

            return view;
        }
    }
}
