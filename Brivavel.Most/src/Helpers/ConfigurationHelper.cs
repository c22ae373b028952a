using System.Configuration;

namespace Brivavel.Most.Helpers
{
    /// <summary>
    /// Kinds of the program's settings held in its configuration file.
    /// </summary>
    public enum ConfigurationType
    {
        /// <summary>
        /// The URL of the host's root manifest.
        /// </summary>
        Network
    }

    /// <summary>
    /// Reads the program's settings from the appSettings of its configuration file
    /// (Brivavel.Most.exe.config), one key per ConfigurationType name.
    /// </summary>
    public static class ConfigurationHelper
    {
        public static string GetConfiguration(ConfigurationType type)
        {
            return ConfigurationManager.AppSettings[type.ToString()];
        }
    }
}
