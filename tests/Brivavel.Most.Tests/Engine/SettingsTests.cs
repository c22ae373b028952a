/*
 * Saves settings, loads them with a new service, then corrupts the file and loads again, checking
 * the saved values, a default and the backup. XDG_DATA_HOME is pointed at a temporary folder for
 * the test and restored in finally.
 */
using System;
using System.IO;
using Brivavel.Most.Engine.Services;
using Xunit;

namespace Brivavel.Most.Tests.Engine
{
    /// <summary>
    /// The settings file in the user's local data folder, which Mono takes from XDG_DATA_HOME.
    /// </summary>
    [Collection("Global state")]
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreSavedAndLoadedAndABrokenFileIsKeptAside()
        {
            string saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            using (TempFolder folder = new TempFolder())
            {
                try
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder.Path);
                    string file = Path.Combine(folder.Path, "Most", "settings.json");

                    new SettingsService().SaveSettings(new Brivavel.Most.Engine.Model.Settings { AutoUpdateMods = true, AutoUpdateInterval = 60000 });
                    var loaded = new SettingsService().CurrentSettings;
                    // Each new SettingsService reads the file again, so writing broken JSON
                    // between loads makes the third service fall back.
                    File.WriteAllText(file, "{ broken");
                    var fallback = new SettingsService().CurrentSettings;

                    Assert.True(loaded.AutoUpdateMods);
                    Assert.Equal(60000, loaded.AutoUpdateInterval);
                    // This flag was not set before saving, yet it loads as true.
                    Assert.True(loaded.DeleteModConfigurationFilesOnInstall);
                    Assert.False(fallback.AutoUpdateMods);
                    // The broken text is kept, unchanged, in exactly one file whose name starts
                    // with settings.json.backup.
                    Assert.Equal("{ broken", File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(folder.Path, "Most"), "settings.json.backup.*"))));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
                }
            }
        }
    }
}
