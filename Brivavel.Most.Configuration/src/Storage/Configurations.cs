/*
 * Loads every configuration version from the cache into one model and writes the model back.
 * Deserialize reads the top-level version list, then for each version reads its configuration,
 * localizations, transactions, additions and updates files, verifies them, builds a per-version
 * model and adds it. After the loop, the stored updated-modifications list is reconciled with each
 * version's updates and saved. Serialize walks the model the other way: it writes each version's
 * four files and then the version list. Read failures in the raw readers become null results, and
 * the verifier turns those into exceptions.
 */
using Talritra;
using Brivavel.Most.Configuration.Model.UpdatedModifications;
using System.Linq;

namespace Brivavel.Most.Configuration.Storage
{
    public static class Configurations
    {
        /// <summary>
        /// Returns null only when the top-level list is missing or unreadable. Any verification
        /// exception escapes uncaught, so one broken version aborts the whole load.
        /// </summary>
        public static Model.Configurations Deserialize()
        {
            Model.Configurations result = null;

            var rawConfigurations = Raw.Configurations.Deserialize();
            if (rawConfigurations != null)
            {
                result = new Model.Configurations();

                // The expected release date is computed once from the whole list, and the same
                // value is passed to every version's factory call.
                var expectedReleaseDate = Factory.Releases.ExpectedDate.Generate(rawConfigurations);
                foreach (var version in rawConfigurations)
                {
                    var versionName = version.Version;
                    var releases = version.Releases;
                    var rawConfiguration = Raw.Configuration.Deserialize(versionName);
                    var localizations = Raw.Localizations.Deserialize(versionName);
                    var transactions = Raw.Transactions.Deserialize(versionName);
                    var additions = Raw.Additions.Deserialize(versionName);
                    var updates = Raw.Updates.Deserialize(versionName);

                    // Updates are read but are not given to the verifier. Only the other four
                    // files are checked against the version entry.
                    Verifier.Configurations.Verify(version, rawConfiguration, localizations, transactions, additions);

                    var configPerVersion = Factory.Configuration.Generate(releases, expectedReleaseDate, rawConfiguration, localizations, transactions, additions, updates);

                    Logger.Log($"Получаем список обновленных модификаций версии {versionName} из json");
                    // Each iteration overwrites this property. After the loop it holds the list
                    // read for the last version entry, and CheckUpdatedModifications then
                    // reconciles that list.
                    result.UpdatedModifications = Raw.UpdatedModifications.Deserialize(versionName);
                    Logger.Log($"Получен список обновленных модификаций из json - модов в версии: {result.UpdatedModifications.UpdatedModificationsCount}/отображаем пользователю: {result.UpdatedModifications.UnseenUpdatedModifications.Count}");

                    result.Add(configPerVersion);
                }

                // This runs only after every version has been added, because the reconciliation
                // walks configurations.Values.
                CheckUpdatedModifications(result);
            }

            return result;
        }

        /// <summary>
        /// A null model writes nothing. The Transactions count stored in each entry is the count
        /// that Verifier.Transactions later compares against the transactions file.
        /// </summary>
        public static void Serialize(Model.Configurations configurations)
        {
            if (configurations != null)
            {
                var rawConfigurations = new Model.Raw.Configurations();
                foreach (var item in configurations.Values)
                {
                    var version = item.Version;
                    rawConfigurations.Add(new Model.Raw.Configurations.Configuration
                    {
                        Version = version,
                        Transactions = item.Transactions.Count,
                        Releases = Factory.Releases.Generate(item.Releases)
                    });

                    var configurationRaw = Factory.Configuration.Generate(item);
                    var localizations = Factory.Localization.Generate(item);
                    var transactions = Factory.Transactions.Generate(item);
                    var additions = Factory.Additions.Generate(item);
                    Raw.Configuration.Serialize(configurationRaw);
                    Raw.Localizations.Serialize(localizations);
                    Raw.Transactions.Serialize(transactions);
                    Raw.Additions.Serialize(additions);
                }

                // The version list is written after all per-version files.
                Raw.Configurations.Serialize(rawConfigurations);
            }
        }

        /// <summary>
        /// Проверяет список обновленных модификаций и обновляет его при необходимости.
        /// </summary>
        private static void CheckUpdatedModifications(Model.Configurations configurations)
        {
            // The shared list is changed in place and saved after each configuration it absorbs.
            // For example, with a stored Version "1.2", a stored date "A" and a config "1.3" whose
            // first update key is "B", the list is reset, receives 1.3's modifications, and
            // becomes Version 1.3 with date B.
            Logger.Log($"Проверяем обновленные модификации");
            UpdatedModsUserInfo updatedModifications = configurations.UpdatedModifications;

            foreach (var config in configurations.Values)
            {
                if (config.Updates?.UpdatedModifications == null || config.Updates.UpdatedModifications.Count == 0)
                {
                    Logger.Log($"Конфигурация {config.Version} не содержит обновленных модификаций - идем к следующей");
                    continue;
                }

                string configDateTime = GetLastUpdateTimeFromUpdates(config.Updates);

                //Если дата создания этой конфигурации равна той, что прилетела с обновленными модификациями, пропускаем конфигурацию
                if (!string.IsNullOrEmpty(updatedModifications.DateTime) && updatedModifications.DateTime.Equals(configDateTime))
                {
                    Logger.Log($"Обновления в конфигурации {config.Version} имеют ту же версию что и у списка обновленных модов");
                    continue;
                }

                //Если версии не равны между собой - очищаем список модификаций
                if (!updatedModifications.Version.Equals(config.Version, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.Log($"Версии конфигураций отличаются - 'старая': {updatedModifications.Version}/'новая': {config.Version}. Сбрасываем список обновленных модификаций под новую версию");
                    updatedModifications.Reset();
                }

                updatedModifications.AddModifications(config.Updates.UpdatedModifications);

                Logger.Log($"Устанавливаем версию списка обновленных модов как {config.Version}");
                updatedModifications.Version = config.Version;
                updatedModifications.DateTime = configDateTime;

                Logger.Log($"Сохраняем список обновленных модов в json");
                Storage.Raw.UpdatedModifications.Serialize(updatedModifications);
            }
        }

        /// <summary>
        /// Takes the key of the first entry in the updates collection and turns a null or empty key
        /// into string.Empty.
        /// </summary>
        private static string GetLastUpdateTimeFromUpdates(Model.Updates updates)
        {
            string res = updates.FirstOrDefault().Key;
            if (string.IsNullOrEmpty(res))
                res = string.Empty;

            return res;
        }
    }
}
