/*
 * Runs the four per-file checks for one version entry, and the first failure throws and stops the
 * rest.
 */
namespace Brivavel.Most.Configuration.Verifier
{
    public static class Configurations
    {
        /// <summary>
        /// Transactions are checked first, including the count stored in the entry. Additions come
        /// last because they read the configuration, and Configuration.Verify has by then made sure
        /// it is present.
        /// </summary>
        public static void Verify(Model.Raw.Configurations.Configuration configurations,
            Model.Raw.Configuration configuration, Model.Raw.Localizations localizations,
            Model.Raw.Transactions transactions, Model.Raw.Additions additions)
        {
            Transactions.Verify(configurations.Version, configurations.Transactions, transactions);

            Configuration.Verify(configurations.Version, configuration);

            Localizations.Verify(configurations.Version, localizations);

            Additions.Verify(configurations.Version, configuration, additions);
        }
    }
}
