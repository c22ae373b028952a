/*
 * Converts between the raw configuration records and the model Configuration in both directions,
 * passing each section to its own factory. The forward direction builds the model from the raw
 * configuration plus separate release, localization, transaction, addition and update records. The
 * reverse direction builds a single raw record from the model.
 */
using System.Collections.Generic;
using Brivavel.Most.Configuration.Model.Raw;
using RawConfigurations = Brivavel.Most.Configuration.Model.Raw.Configurations;
using Raw = Brivavel.Most.Configuration.Model.Raw.Configuration;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Configuration
    {
        /// <summary>
        /// Releases are built from the raw releases together with expectedDates. Items receive the
        /// whole localization set, while the root's own localization is looked up by
        /// rawConfiguration.Name. The enabled attribute goes through the shared boolean attribute
        /// factory, and the reverse overload uses the same factory.
        /// </summary>
        public static Model.Configuration Generate(RawConfigurations.Releases rawReleases, Dictionary<string, System.DateTime> expectedDates, Raw rawConfiguration, Localizations rawLocalizations, Brivavel.Most.Configuration.Model.Raw.Transactions rawTransactions, Brivavel.Most.Configuration.Model.Raw.Additions rawAdditions, Brivavel.Most.Configuration.Model.Raw.Updates rawUpdates)
        {
            // Throws when rawLocalizations is null, because Find is called on it here and again
            // for every item.
            return new Model.Configuration(rawConfiguration.Version, rawConfiguration.Kind, rawConfiguration.Name, Talritra.Factory.Attribute.Boolean.Generate(rawConfiguration.Enabled))
            {
                Releases = Releases.Generate(rawReleases, expectedDates),
                Items = Items.Generate(rawConfiguration.Items, rawLocalizations),
                Paths = Paths.Generate(rawConfiguration.Paths),
                Patches = Patches.Generate(rawConfiguration.Patches),
                Localization = Localization.Generate(rawLocalizations.Find(rawConfiguration.Name)),
                Transactions = Transactions.Generate(rawTransactions),
                Additions = Additions.Generate(rawAdditions),
                HashCodeRules = HashCodeRules.Generate(rawConfiguration.HashCodeRules),
                Updates = Updates.Generate(rawUpdates),
            };
        }

        /// <summary>
        /// Unlike the other sections, Updates is built from the whole configuration, not from its
        /// Updates property. HashCodeRules and the root localization are not written into the raw
        /// record either.
        /// </summary>
        public static Raw Generate(Model.Configuration configuration)
        {
            // Only version, name, kind, the enabled flag and the item tree are written back.
            // Releases, transactions and additions are not carried into this record.
            return new Raw()
            {
                Version = configuration.Version,

                Name = configuration.Name,
                Kind = configuration.Kind,
                Enabled = Talritra.Factory.Attribute.Boolean.Generate(configuration.Enabled),

                Items = Items.Generate(configuration.Items),
                Paths = Paths.Generate(configuration.Paths),
                Patches = Patches.Generate(configuration.Patches),

                Updates = Updates.Generate(configuration),
            };
        }
    }
}
