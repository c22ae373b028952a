/*
 * Generates engine transactions for a raw set, and orders several raw sets so that each follows
 * its predecessor. Generate walks the set backwards so that only the last raw entry for each path
 * takes effect, then restores forward order. Sort drains its input list, recursively placing each
 * set's From version first.
 */
using Brivavel.Most.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Raw = Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Engine.Factory.Model
{
    public static class Transactions
    {
        public static Engine.Model.Transactions Generate(Engine.Model.Files files, Raw.Transactions rawTransactions, CancellationToken cancellationToken)
        {
            var seenPaths = new HashSet<string>();
            var transactions = new Engine.Model.Transactions();
            // Going from last to first means the newest entry per path wins. For [Load a, Remove
            // b, Copy a], "Copy a" and "Remove b" are handled and "Load a" is skipped.
            for (int i = rawTransactions.Count - 1; i >= 0; i--)
            {
                var rawTransaction = rawTransactions[i];
                try
                {
                    if (seenPaths.Contains(rawTransaction.Path))
                    {
                        continue;
                    }
                    var item = Transaction.Generate(files, rawTransactions, rawTransaction, null, cancellationToken);
                    transactions.Append(item);
                    // A path is marked seen only after it has been generated successfully. A
                    // failure throws before this point.
                    seenPaths.Add(rawTransaction.Path);
                }
                catch (Exception exception)
                {
                    // The raw entry's timestamp and path are attached, so the failing entry can be
                    // identified.
                    throw new InvalidTransaction(rawTransaction.Timestamp, rawTransaction.Path, exception);
                }
            }
            // Turns the backwards-built list back into forward order, giving [Remove b, Copy a] in
            // the example above.
            transactions.Reverse();
            return transactions;
        }

        /// <summary>
        /// This method consumes its argument: the input list is empty when it returns.
        /// </summary>
        public static List<Raw.Transactions> Sort(List<Raw.Transactions> transactions)
        {
            List<Raw.Transactions> result = new List<Raw.Transactions>();
            while (transactions.Count > 0)
            {
                Displace(transactions.First(), transactions, result);
            }
            return result;
        }

        private static void Displace(Raw.Transactions value, List<Raw.Transactions> source, List<Raw.Transactions> destination)
        {
            // Each set is removed before recursing, so a From cycle ends instead of looping. Only
            // the first set whose Version equals From is pulled forward. For example, [v3 from v2,
            // v1, v2 from v1] becomes [v1, v2, v3].
            source.Remove(value);
            if (string.IsNullOrEmpty(value.From) == false)
            {
                var result = source.Where(item=> item.Version == value.From).FirstOrDefault();
                if (result != null)
                {
                    Displace(result, source, destination);
                }
            }
            destination.Add(value);
        }
    }
}
