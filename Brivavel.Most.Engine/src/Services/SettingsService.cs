/*
 * Loads, caches and saves the Settings object as indented camel-case JSON in settings.json, under
 * a Most folder in the local application data directory. It also protects strings with Windows
 * DPAPI for the current user. Loading creates and saves defaults when the file is missing, falls
 * back to defaults on any error and backs up a file that fails to parse. Saving writes a temporary
 * file and swaps it in, then caches the saved object, raises SettingsChanged and hands a clone to
 * one client if given. Reads and writes of the cached settings go through one lock.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Brivavel.Most.Engine.Model;
using System.Windows;
using Path = System.IO.Path;
using Directory = System.IO.Directory;


namespace Brivavel.Most.Engine.Services
{
  public class SettingsService : ISettingsService, IDisposable
  {
    private readonly string _settingsFilePath;
    private readonly object _lockObject = new object();
    private Settings _currentSettings;
    private bool _disposed;

    public event EventHandler<Settings> SettingsChanged;

    public SettingsService()
    {
      try
      {
        _settingsFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Most",
            "settings.json");

        var directory = Path.GetDirectoryName(_settingsFilePath);
        if (!Directory.Exists(directory))
        {
          Directory.CreateDirectory(directory);
        }


        LoadSettings();
      }
      catch (Exception ex)
      {
        // Any failure here falls back to default settings in memory instead of failing
        // construction.
        Talritra.Logger.Log("[SaveSettings] Критическая ошибка инициализации SettingsService", ex);
        _currentSettings = new Settings();
      }
    }

    public Settings CurrentSettings
    {
      get
      {
        lock (_lockObject)
        {
          // Returns the cached instance itself, not a copy, so changes made through it alter the
          // cache without saving.
          return _currentSettings ?? new Settings();
        }
      }
    }

    public void SaveSettings(Settings settings, Client specificClient = null)
    {
      if (settings == null)
      {
        throw new ArgumentNullException(nameof(settings));
      }

      lock (_lockObject)
      {
        try
        {
         

          var serializerSettings = new JsonSerializerSettings
          {
            Formatting = Formatting.Indented,
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
          };

          var json = JsonConvert.SerializeObject(settings, serializerSettings);

          var tempPath = _settingsFilePath + ".tmp";

          // Written to a temporary file first, so a failed write does not truncate the existing
          // settings file.
          File.WriteAllText(tempPath, json);

          if (File.Exists(_settingsFilePath))
          {
            // Replace swaps the finished file in over the old one without keeping a backup. The
            // same .tmp name is reused on each save.
            File.Replace(tempPath, _settingsFilePath, null);
          }
          else
          {
            File.Move(tempPath, _settingsFilePath);
          }

          // The passed object itself becomes the cache, so later changes by the caller show
          // through CurrentSettings.
          _currentSettings = settings;

          // Handlers and the client update run while the lock is held.
          OnSettingsChanged(settings);
          UpdateClientsSettings(settings, specificClient);

          Talritra.Logger.Log("[SaveSettings] Настройки успешно сохранены");
        }
        catch (Exception ex)
        {
          Talritra.Logger.Log("[SaveSettings] Ошибка при сохранении настроек: " + ex.Message);
          // A failure before the cache assignment leaves the previous settings in place.
          throw new InvalidOperationException("[SaveSettings] Не удалось сохранить настройки", ex);
        }
      }
    }

    public void LoadSettings()
    {
      lock (_lockObject)
      {
        try
        {
          if (!File.Exists(_settingsFilePath))
          {
            _currentSettings = new Settings();
            // The lock is re-entrant, so this nested save on the same thread proceeds. It also
            // raises SettingsChanged.
            SaveSettings(_currentSettings);
            return;
          }

          var json = File.ReadAllText(_settingsFilePath);

          // Names are matched without regard to case, so the camel-case names written on save are
          // read back. A JSON null yields null, which is replaced below.
          _currentSettings = JsonConvert.DeserializeObject<Settings>(json);

          _currentSettings ??= new Settings();

          Talritra.Logger.Log("[LoadSettings] Настройки успешно загружены");
        }
        catch (JsonException ex)
        {
          Talritra.Logger.Log("[LoadSettings] Ошибка формата JSON: " + ex.Message);
          // The unreadable file is copied aside before defaults replace it in memory. The file on
          // disk is left as it is.
          CreateBackup();
          _currentSettings = new Settings();
        }
        catch (Exception ex)
        {
          Talritra.Logger.Log("[LoadSettings] Ошибка при загрузке настроек: " + ex.Message);
          _currentSettings = new Settings();
        }
      }
    }

    public void UpdateClientsSettings(Settings settings, Client specificClient = null)
    {
      if (settings == null)
      {
        return;
      }

      try
      {
        if (specificClient != null)
        {
          // Only the given client is updated, with its own clone. A null client changes nothing.
          specificClient.Settings = settings.Clone();
          Talritra.Logger.Log("[UpdateClientsSettings] Настройки клиента обновлены");
        }
      }
      catch (Exception ex)
      {
        Talritra.Logger.Log("[UpdateClientsSettings] Ошибка при обновлении настроек клиента: " + ex.Message);
      }
    }

    protected virtual void OnSettingsChanged(Settings newSettings)
    {
      SettingsChanged?.Invoke(this, newSettings);
    }

    private void CreateBackup()
    {
      try
      {
        if (File.Exists(_settingsFilePath))
        {
          // The suffix is the local time to the second. A second backup within the same second
          // fails to copy and is only logged.
          var backupPath = _settingsFilePath + $".backup.{DateTime.Now:yyyyMMddHHmmss}";
          File.Copy(_settingsFilePath, backupPath);
          Talritra.Logger.Log("Создана резервная копия настроек: " + backupPath);
        }
      }
      catch (Exception ex)
      {
        Talritra.Logger.Log("Не удалось создать резервную копию: " + ex.Message);
      }
    }


    /// <summary>
    /// Fixed extra entropy mixed into DPAPI. Protect and Unprotect must use the same bytes, or
    /// earlier protected values cannot be read.
    /// </summary>
    private static readonly byte[] DPAPIEntropy = Encoding.UTF8.GetBytes("<DPAPI_ENTROPY>");

    public string Protect(string data)
    {
      // Null or empty input returns null. Otherwise the DPAPI result, readable only by the same
      // Windows user, is returned as Base64. Errors are logged and give null.
      if (string.IsNullOrEmpty(data)) return null;
      try
      {
        var bytes = Encoding.UTF8.GetBytes(data);
        var protectedBytes = ProtectedData.Protect(bytes, DPAPIEntropy, DataProtectionScope.CurrentUser);
        return Convert.ToBase64String(protectedBytes);
      }
      catch (Exception ex)
      {
        Talritra.Logger.Log("[SettingsService] Ошибка шифрования данных DPAPI: " + ex.Message);
        return null;
      }
    }

    public string Unprotect(string protectedData)
    {
      if (string.IsNullOrEmpty(protectedData)) return null;
      try
      {
        // Invalid Base64, or data protected under another user or entropy, throws and ends as a
        // logged null.
        var bytes = Convert.FromBase64String(protectedData);
        var unprotectedBytes = ProtectedData.Unprotect(bytes, DPAPIEntropy, DataProtectionScope.CurrentUser);
        return Encoding.UTF8.GetString(unprotectedBytes);
      }
      catch (Exception ex)
      {

        Talritra.Logger.Log("[SettingsService] Ошибка дешифровки данных DPAPI: " + ex.Message);
        return null;
      }
    }
    public void Dispose()
    {
      if (!_disposed)
      {
        _disposed = true;
        // Drops all SettingsChanged handlers. Other members still work after disposal.
        SettingsChanged = null;
      }
    }
  }

}
