/*
 * Checks that a version's configuration file is present and carries the expected version. It also
 * gathers emptiness and completeness checks for paths, patches and preview localization, each of
 * which delegates to Item or Items checkers.
 */
using System.Collections.Generic;
using Brivavel.Most.Configuration.Model;
using Talritra;
using Items = Brivavel.Most.Configuration.Verifier.Items;

namespace Brivavel.Most.Configuration.Verifier
{
    public static class Configuration
    {
        /// <summary>
        /// Throws FileNotFound for a null configuration, and VersionBroken when the stored version
        /// differs from the expected one by exact string comparison.
        /// </summary>
        public static void Verify(string version, Model.Raw.Configuration configuration)
        {
            if (configuration == null)
            {
                throw new FileNotFound(Storage.Raw.Configuration.FileName);
            }

            if (configuration.Version != version)
            {
                throw new VersionBroken(Storage.Raw.Configuration.FileName, version, configuration.Version);
            }
        }

        public static class Paths
        {
            public static bool IsEmpty(Model.Configuration configuration) => Item.Paths.IsEmpty(configuration);

            /// <summary>
            /// True or false comes from the Items checker, given the configuration's Items and the
            /// set of required names.
            /// </summary>
            public static bool IsStaffed(Model.Configuration configuration, HashSet<string> requiredNames) =>
                Items.Paths.IsStaffed(configuration.Items, requiredNames);
        }

        public static class Patches
        {
            public static bool IsEmpty(Model.Configuration configuration) => Item.Patches.IsEmpty(configuration);

            public static bool IsStaffed(Model.Configuration configuration, HashSet<string> requiredNames) =>
                Items.Patches.IsStaffed(configuration.Items, requiredNames);
        }

        public static class Localization
        {
            public static class Preview
            {
                /// <summary>
                /// When the configuration is null, the null-conditional access passes null Items on
                /// to the Items checkers.
                /// </summary>
                public static bool IsEmpty(Model.Configuration configuration) => Items.Localization.Preview.IsEmpty(configuration?.Items);
                public static bool IsStaffed(Model.Configuration configuration) =>
                    Items.Localization.Preview.IsStaffed(configuration?.Items);
            }
        }
    }
}
