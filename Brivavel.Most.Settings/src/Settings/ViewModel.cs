/*
 * Exposes two program settings for binding. Each getter reads the service's CurrentSettings, and
 * each setter changes that settings object and hands it to Save. Save stores the settings together
 * with the active client and raises the change for that one property.
 */
using System.ComponentModel;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Engine.Services;

namespace Brivavel.Most.Settings.Settings
{
    /// <summary>
    /// The program settings shown on the settings screen. Each change is saved at once, for the
    /// active client too.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        private readonly ISettingsService settingsService;

        public ViewModel(ISettingsService settingsService)
        {
            this.settingsService = settingsService;
        }

        public Clients Clients { get; set; }

        public bool MinimizeToTrayInsteadClosing
        {
            get => settingsService.CurrentSettings.MinimizeToTrayInsteadClosing;
            // The value is set on the object CurrentSettings returns, then saved; the change is
            // raised even when the value is the same.
            set
            {
                var settings = settingsService.CurrentSettings;
                settings.MinimizeToTrayInsteadClosing = value;
                Save(settings, nameof(MinimizeToTrayInsteadClosing));
            }
        }

        public bool DeleteModConfigurationFilesOnInstall
        {
            get => settingsService.CurrentSettings.DeleteModConfigurationFilesOnInstall;
            set
            {
                var settings = settingsService.CurrentSettings;
                settings.DeleteModConfigurationFilesOnInstall = value;
                Save(settings, nameof(DeleteModConfigurationFilesOnInstall));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Save(Engine.Model.Settings settings, string propertyName)
        {
            // With no Clients, null is passed as the client; the change is raised only after
            // SaveSettings returns.
            settingsService.SaveSettings(settings, Clients?.Active);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
