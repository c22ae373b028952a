/*
 * Converts between stored name-value settings and the engine Settings model. Reading starts from a
 * new Settings object and changes only the four known options whose names match exactly and whose
 * values parse. Unknown names and values that fail to parse are ignored. Writing emits all four
 * options as strings, so a round trip keeps their values.
 */
using System.Collections.Generic;
using RawSetting = Brivavel.Model.Raw.Setting;
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.Engine.Factory.Model
{
    public static class Settings
    {
        private const string DeleteModConfigurationFilesOnInstall = "DeleteModConfigurationFilesOnInstall";
        private const string AutoUpdateMods = "AutoUpdateMods";
        private const string AutoUpdateInterval = "AutoUpdateInterval";
        private const string MinimizeToTrayInsteadClosing = "MinimizeToTrayInsteadClosing";
        
        /// <summary>
        /// A null list gives default Settings. Names are compared with string.Equals, which is
        /// case-sensitive. When a name appears twice, the last value that parses wins, because each
        /// match overwrites the earlier one.
        /// </summary>
        public static Engine.Model.Settings Generate(List<RawSetting> rawModel)
        {
            var model = new Engine.Model.Settings();

            if (rawModel is not null)
            {
                foreach (var setting in rawModel)
                {
                    if (setting.Name.Equals(DeleteModConfigurationFilesOnInstall))
                    {
                        var value = false;
                        
                        // bool.TryParse accepts "true" or "false" in any case with surrounding
                        // whitespace; "1" or "yes" fail and leave the model as it was.
                        if (bool.TryParse(setting.Value, out value))
                        {
                            model.DeleteModConfigurationFilesOnInstall = value;
                        }
                    }

                    if (setting.Name.Equals(AutoUpdateMods))
                    {
                        var value = false;
                        
                        if (bool.TryParse(setting.Value, out value))
                        {
                            model.AutoUpdateMods = value;
                        }
                    }
                    
                    if (setting.Name.Equals(AutoUpdateInterval))
                    {
                        var value = 30 * 60 * 1000;
                        
                        // On failure TryParse sets value to 0 but the model is not assigned, so it
                        // keeps its own interval. For example, "600000" sets 600000, while "10m"
                        // changes nothing.
                        if (int.TryParse(setting.Value, out value))
                        {
                            model.AutoUpdateInterval = value;
                        }
                    }

                    if (setting.Name.Equals(MinimizeToTrayInsteadClosing))
                    {
                        var value = false;
                        
                        if (bool.TryParse(setting.Value, out value))
                        {
                            model.MinimizeToTrayInsteadClosing = value;
                        }
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// A null model gives null. bool.ToString writes "True" or "False", which the reader parses
        /// back.
        /// </summary>
        public static List<RawSetting> Generate(Engine.Model.Settings model)
        {
            List<RawSetting> rawModel = null;

            if (model is not null)
            {
                rawModel = new List<RawSetting>
                {
                    new RawSetting(DeleteModConfigurationFilesOnInstall, model.DeleteModConfigurationFilesOnInstall.ToString()),
                    new RawSetting(AutoUpdateMods, model.AutoUpdateMods.ToString()),
                    new RawSetting(AutoUpdateInterval, model.AutoUpdateInterval.ToString()),
                    new RawSetting(MinimizeToTrayInsteadClosing, model.MinimizeToTrayInsteadClosing.ToString())
                };
            }

            return rawModel;
        }
    }
}
