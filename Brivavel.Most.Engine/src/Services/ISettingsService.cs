/*
 * Declares a settings contract: current settings, loading and saving, pushing settings to clients,
 * and a change event.
 */
using Brivavel.Most.Engine.Model;
using System;

namespace Brivavel.Most.Engine.Services
{
    public interface ISettingsService
    {
        event EventHandler<Settings> SettingsChanged;
        Settings CurrentSettings { get; }
        /// <summary>
        /// When no specific client is passed, the parameter defaults to null.
        /// </summary>
        void SaveSettings(Settings settings, Client specificClient = null);
        void LoadSettings();
        void UpdateClientsSettings(Settings settings, Client specificClient = null);
    }
}
