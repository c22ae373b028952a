/*
 * Keeps one Configuration per version string and chooses the one to serve for a realm. Actual
 * keeps the configurations whose release in that realm has already passed, picks the highest
 * version through Max, and returns a copy made by Copy. IsDifferent and Contains compare this set
 * against a raw configuration list by version, transaction count and release dates.
 * UpdatedModifications holds the user's updated-mod record and starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brivavel.Model;
using Brivavel.Most.Configuration.Model.Raw;
using Brivavel.Most.Configuration.Model.UpdatedModifications;
using Brivavel.Most.Configuration.Model.Transaction;
using Talritra.Application;
using Talritra.Factory;
using Talritra.Storage;
using Version = Talritra.Version;

namespace Brivavel.Most.Configuration.Model
{
    /// <summary>
    /// Содержит конфигурации для разных версий.
    /// </summary>
    public class Configurations : Dictionary<string, Configuration>
    {
        public UpdatedModsUserInfo UpdatedModifications { get; set; } = new UpdatedModsUserInfo();

        /// <summary>
        /// Добавляет configuration в словарь если последний не null.
        /// </summary>
        /// <param name="configuration">Если null то игнорировать.</param>
        public void Add(Configuration configuration)
        {
            if (configuration != null)
            {
                // The indexer is used instead of Dictionary.Add, so a second configuration with
                // the same version replaces the first instead of throwing.
                this[configuration.Version] = configuration;
            }
        }

        /// <summary>
        /// Копия без ссылочных типов.
        /// Для работы в браузере.
        /// </summary>
        public Configuration Copy(Configuration source, string realm)
        {
            Configuration result = null;
            if (source != null)
            {
                // Returns null for a null source. Items go through Copy(realm), which drops
                // subtrees with no path for that realm, and every other part is cloned. Only
                // Localization may be null here; the other members are dereferenced directly.
                result = new Configuration(source.Version, source.Kind, source.Name, source.Enabled)
                {
                    Releases = (Releases)source.Releases.Clone(),
                    Items = source.Items.Copy(realm),
                    Paths = (Paths)source.Paths.Clone(),
                    Patches = (Patches)source.Patches.Clone(),
                    Localization = (Localizations)source.Localization?.Clone(),
                    Transactions = (Transactions)source.Transactions.Clone(),
                    Additions = (Additions)source.Additions.Clone(),
                    HashCodeRules = (HashCodeRules)source.HashCodeRules.Clone(),
                    Updates = (Updates)source.Updates.Clone()
                };
            }

            return result;
        }
        
        public Configuration Actual(string realm)
        {
            Configuration result = null;
            if (!string.IsNullOrEmpty(realm))
            {
                // Release returns DateTime.MaxValue for a realm with no entry, so such a
                // configuration never qualifies. For example, if 1.2.0 is already released and
                // 1.3.0 is not, only 1.2.0 is kept.
                DateTime now = DateTime.UtcNow;
                foreach (Configuration value in Values)
                {
                    if (value.Releases.Release(realm) <= now)
                    {
                        result = Max(result, value);
                    }
                }
            }

            // Null when the realm is empty or nothing is released yet, because Copy(null) returns
            // null.
            return Copy(result, realm);
        }

        /// <summary>
        /// Проверяем, настроена ли конфигурация из файла .Updates
        /// </summary>
        /// <param name="configurations">Файл .Updates</param>
        public bool IsDifferent(Raw.Configurations configurations)
        {
            // Different counts mean a difference without checking any entries; with equal counts,
            // each raw entry must match.
            if (Count != configurations.Count)
            {
                return true;
            }

            foreach (Raw.Configurations.Configuration configuration in configurations)
            {
                if (!Contains(configuration))
                {
                    return true;
                }
            }

            return false;
        }

        public bool Contains(Raw.Configurations.Configuration configuration)
        {
            Configuration model = null;
            if (this.TryGetValue(configuration?.Version, out model))
            {
                // A null raw transaction count is treated as 0. Releases.Equals accepts the raw
                // Releases type and compares the dates per realm.
                if (model.Transactions.Count == (configuration?.Transactions ?? 0) && model.Releases.Equals(configuration.Releases))
                {
                    return true;
                }
            }

            return false;
        }
        
        private Configuration Max(Configuration value1, Configuration value2)
        {
            if (value1 != null)
            {
                if (value2 != null)
                {
                    // When Version.Compare reports that value1 is not greater than value2, value2
                    // is returned, so on equal versions the second argument wins. A null argument
                    // is skipped in favour of the other.
                    if (Version.Compare(value1.Version, value2.Version) <= 0)
                    {
                        return value2;
                    }
                    return value1;
                }

                return value1;
            }

            return value2;
        }
    }
}
