/*
 * Registers the application's services in the dependency-injection container, mostly as
 * singletons, some through factory lambdas that pull their dependencies from the provider.
 * Factories run on first resolve, so a factory may ask for a service registered after it, as the
 * auto-update service does with the update data provider.
 */
using Brivavel.Most.Common.Services.AutoupdateServise;
using Brivavel.Most.Common.Services.NavigationService;
using Brivavel.Most.Common.Services.ReportServices;
using Brivavel.Most.Common.Services.StatesService;
using Brivavel.Most.Common.Services.TrayService;
using Brivavel.Most.Common.Services.ZipArchiverService;
using Brivavel.Most.DarkFlat.Application.Handler;
using Brivavel.Most.DarkFlat.MainWindow.Services.ModUpdateDataProvider;
using Brivavel.Most.DarkFlat.MainWindow.Services.NavigationService;
using Brivavel.Most.DarkFlat.MainWindow.Services.Report;
using Brivavel.Most.DarkFlat.Modifications;
using Brivavel.Most.Engine.Services;
using Microsoft.Extensions.DependencyInjection;
using Handlers=Brivavel.Most.DarkFlat.Modifications.Handlers;
using SettingsViewModel = Brivavel.Most.Settings.Settings.ViewModel;
using Talritra;

namespace Brivavel.Most.DarkFlat.MainWindow.Infrastructure;

public static class ServiceLocatorExtension
{
    public static void ConfigureServices(ServiceCollection services)
    {
        // Interface-to-type registrations let the container construct TrayService and
        // SettingsService itself, injecting their constructor dependencies.
        services.AddSingleton<ITrayService, TrayService>();
        services.AddSingleton<ISettingsService, SettingsService>();
        services.AddSingleton<INavigationService>(provider =>
        {
            // The navigation service is created through the WPF dispatcher so it is built on the
            // UI thread whichever thread first resolves it.
            return System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                return new NavigationService();
            });
        });
        
        services.AddSingleton<IModUpdateDataProviderLogger>(provider =>
        {
            return new ModUpdateDataProviderLogger();
        }  );
        
        services.AddSingleton<IModUpdateLogger>(provider =>
        {
            return new CommonModUpdateLogger();
        }  );
        
        services.AddSingleton<IModAutoUpdateService>(provider =>
        {
            // Resolved lazily from the registration further down.
            var updateDataProvider = provider.GetService<IModUpdateDataProvider>();
            var logger = provider.GetService<IModUpdateLogger>();
            // GetService returns null for unregistered services, and any null along the settings
            // chain falls back to 1800000.
            var delay =  provider.GetService<ISettingsService>()?.CurrentSettings?.AutoUpdateInterval ?? 1800000;
            return new ModAutoUpdateService(updateDataProvider, logger, delay);
        }  );
        
        services.AddSingleton<IModUpdateDataProvider>(provider =>
        {
            var trayService = provider.GetService<ITrayService>();
            var logger = provider.GetService<IModUpdateDataProviderLogger>();
            return new Services.ModUpdateDataProvider.ModUpdateDataProvider(trayService, logger, null);
        });
        
        
        services.AddSingleton<Handlers>();
        // The one that runs: the modifications handler binds it to the modifications view.
        services.AddSingleton<Modifications.Handler.StateProcessor>();
        // The modifications view and media player are single shared instances for the
        // application's lifetime.
        services.AddSingleton<Modifications.View>();
        services.AddSingleton<Brivavel.Model.Raw.MediaPlayer>();
        
        //view
        {

            // Transient registrations give a new view model on every resolve, while Factory is
            // shared.
            services.AddTransient<SettingsViewModel>();
            services.AddSingleton<Factory>();
            services.AddTransient<Brivavel.Most.Settings.Information.ViewModel>();
        }
        
        
        services.AddSingleton<Handlers>();
        
        services.AddSingleton<IModificationsDataProvider>(_ => new ModificationsDataProvider(null));
        // The log collector receives the same data provider singleton that is registered just
        // above.
        services.AddSingleton<ILogCollectorService>(prov => new LogCollectorService(prov.GetService<IModificationsDataProvider>()));
        services.AddSingleton<IZipArchiverService, ZipArchiverService>();
        services.AddSingleton<IReportService, ReportService>();
        // The report runner combines the report service with the tray service singleton.
        services.AddSingleton<IReportRunnerService>(prov => new ReportRunnerService(prov.GetService<IReportService>() , prov.GetService<ITrayService>()));
        services.AddSingleton<IStatesService, StatesService>();
    }
}
