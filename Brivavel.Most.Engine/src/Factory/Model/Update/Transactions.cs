/*
 * Builds update transactions for raw transaction sets that have entries the stored configurations
 * don't have yet. The sets are ordered by predecessor and share one file tracker. For each set
 * with new entries, the code queues a download of that version's transaction index followed by the
 * generated transactions. If any set contributed, the configurations index download is appended
 * last.
 */
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Storage.Raw;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Raw = Brivavel.Most.Configuration.Model.Raw;
using Configurations = Brivavel.Most.Configuration.Model.Configurations;

namespace Brivavel.Most.Engine.Factory.Model.Update
{
    public static class Transactions
    {
        public static Engine.Model.Transactions Generate(Configurations configurations, List<Raw.Transactions> values, CancellationToken cancellationToken)
        {
            // The tracker is built with a null version and shared by all sets.
            var files = Engine.Factory.Model.Files.Generate(null);
            var transactions = new Engine.Model.Transactions();
            var add = false;
            foreach (var it in Engine.Factory.Model.Transactions.Sort(values))
            {
                var rawTransactions = SelectNewTransactions(configurations, it);
                if (rawTransactions.Count > 0)
                {
                    add = true;
                    // The version's index download is queued before its own transactions.
                    transactions.Append(Engine.Factory.Model.Transaction.File.Transactions.Generate(rawTransactions.Version, cancellationToken));
                    var result = Engine.Factory.Model.Transactions.Generate(files, rawTransactions, cancellationToken);
                    transactions.Append(result);
                }
            }
            // Nothing is added when no set has new entries, so an up-to-date state yields an empty
            // list.
            if (add)
            {
                transactions.Append(Engine.Factory.Model.Transaction.File.Configurations.Generate(cancellationToken));
            }
            return transactions;
        }


        private static Raw.Transactions SelectNewTransactions(Configurations configurations, Raw.Transactions rawTransactions)
        {
            // The count of transactions already recorded for this version, or 0 for an unknown
            // version, is passed along with the raw set.
            var length = configurations.TryGetValue(rawTransactions.Version, out Configuration.Model.Configuration configuration) ? configuration.Transactions.Count : 0;
            return new Raw.Transactions(rawTransactions, length);
        }

        /// <summary>
        /// Builds removals of the whole cache folder for each stored configuration whose version
        /// doesn't appear in the raw sets. Each removal has id 0 and no modification name.
        /// </summary>
        private static class ObsoleteConfigurations
        {
            public static Engine.Model.Transactions Generate(Configurations configurations, List<Raw.Transactions> values, CancellationToken cancellationToken)
            {
                var transactions = new Engine.Model.Transactions();
                foreach (var item in Select(configurations, values))
                {
                    var path = Brivavel.Most.Configuration.Storage.Raw.Storage.Cache.Combine(item.Version);
                    var result = Transaction.Remove.Generate(null, path, 0, cancellationToken);
                    transactions.Append(result);
                }
                return transactions;
            }

            private static List<Configuration.Model.Configuration> Select(Configurations configurations, List<Raw.Transactions> values)
            {
                // The raw set versions are collected into a HashSet for quick membership tests.
                var contains = new HashSet<string>(values.Select(rawTransactions => rawTransactions.Version));
                var result = new List<Configuration.Model.Configuration>();
                foreach (var item in configurations.Values)
                {
                    if (contains.Contains(item.Version) == false)
                    {
                        result.Add(item);
                    }
                }
                return result;
            }
        }
    }
}
