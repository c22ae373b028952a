/*
 * Holds user preferences that raise PropertyChanged on real changes and serialize to JSON, plus a
 * report archive password kept in protected form. The password property encrypts on set and
 * decrypts on get through the registered settings service. When the service is absent or fails, it
 * falls back to plain storage or fixed constants. Only the stored form reaches JSON, through a
 * private property named encryptedReportPassword.
 */
#nullable enable

using Brivavel.Most.Engine.Services;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Brivavel.Most.Engine.Model
{
  public class Settings : ICloneable, INotifyPropertyChanged
  {
    private bool _autoUpdateMods;
    private bool _minimizeToTrayInsteadClosing;
    /// <summary>
    /// Defaults to true, so a freshly created settings object lets the mod configuration folder be
    /// cleared on install.
    /// </summary>
    private bool _deleteModConfigurationFilesOnInstall = true;
    /// <summary>
    /// 30 * 60 * 1000 = 1,800,000.
    /// </summary>
    private int _autoUpdateInterval = 30 * 60 * 1000;
    [JsonIgnore]
    private string? _encryptedReportPassword;


    public bool AutoUpdateMods
    {
      get => _autoUpdateMods;
      set { if (_autoUpdateMods != value) { _autoUpdateMods = value; OnPropertyChanged(nameof(AutoUpdateMods)); } }
    }

    public bool MinimizeToTrayInsteadClosing
    {
      get => _minimizeToTrayInsteadClosing;
      set { if (_minimizeToTrayInsteadClosing != value) { _minimizeToTrayInsteadClosing = value; OnPropertyChanged(nameof(MinimizeToTrayInsteadClosing)); } }
    }

    public bool DeleteModConfigurationFilesOnInstall
    {
      get => _deleteModConfigurationFilesOnInstall;
      set { if (_deleteModConfigurationFilesOnInstall != value) { _deleteModConfigurationFilesOnInstall = value; OnPropertyChanged(nameof(DeleteModConfigurationFilesOnInstall)); } }
    }

    public int AutoUpdateInterval
    {
      get => _autoUpdateInterval;
      set { if (_autoUpdateInterval != value) { _autoUpdateInterval = value; OnPropertyChanged(nameof(AutoUpdateInterval)); } }
    }

    [JsonIgnore]
    public string? DefaultReportArchivePassword
    {
      get
      {
        // With nothing stored, a fixed default is returned without touching the service.
        if (string.IsNullOrEmpty(_encryptedReportPassword))
        {

          return "<DEFAULT_REPORT_ARCHIVE_PASSWORD>";
        }
        try
        {
          // The service must be the concrete SettingsService, because Protect and Unprotect are
          // called on it. Any other implementation takes the fallback branch.
          var settingsService = Talritra.ServiceLocator.GetService<ISettingsService>() as SettingsService;
          if (settingsService != null)
          {
            return settingsService.Unprotect(_encryptedReportPassword);
          }
          else
          {
            Talritra.Logger.Log("[Settings] Предупреждение: SettingsService недоступен для дешифровки пароля.");

            return "<FALLBACK_REPORT_ARCHIVE_PASSWORD>";
          }
        }
        catch (Exception ex)
        {
          Talritra.Logger.Log($"[Settings] Ошибка при дешифровке пароля: {ex.Message}. Используется пароль по умолчанию.");

          return "<FALLBACK_REPORT_ARCHIVE_PASSWORD>";
        }
      }
      set
      {
        try
        {
          var settingsService = Talritra.ServiceLocator.GetService<ISettingsService>() as SettingsService;
          if (settingsService != null)
          {
            // On the failure paths below, the value is kept as given, so the stored string may be
            // either protected or plain.
            _encryptedReportPassword = settingsService.Protect(value);
          }
          else
          {
            Talritra.Logger.Log("[Settings] Предупреждение: SettingsService недоступен для шифровки пароля. Пароль сохранен в открытом виде.");

            _encryptedReportPassword = value;
          }
        }
        catch (Exception ex)
        {
          Talritra.Logger.Log($"[Settings] Ошибка при шифровке пароля: {ex.Message}. Пароль сохранен в открытом виде.");
          _encryptedReportPassword = value;
        }
      }
    }

    /// <summary>
    /// Private but marked for JSON, so the stored form round-trips while the public password
    /// property is ignored by the serializer.
    /// </summary>
    [JsonProperty("encryptedReportPassword")]
    private string? EncryptedReportPasswordJson
    {
      get => _encryptedReportPassword;
      set => _encryptedReportPassword = value;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    public Settings Clone()
    {
      // Copies the stored password string through the private property, so the clone gets it
      // without a decrypt and re-encrypt. PropertyChanged subscribers are not copied.
      return new Settings
      {
        AutoUpdateMods = this.AutoUpdateMods,
        MinimizeToTrayInsteadClosing = this.MinimizeToTrayInsteadClosing,
        DeleteModConfigurationFilesOnInstall = this.DeleteModConfigurationFilesOnInstall,
        EncryptedReportPasswordJson = this.EncryptedReportPasswordJson,
        AutoUpdateInterval = this.AutoUpdateInterval
      };
    }
    object ICloneable.Clone() => Clone();
  }
}
