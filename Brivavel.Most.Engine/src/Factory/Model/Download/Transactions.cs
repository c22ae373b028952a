/*
 * Builds one combined transaction list from several raw transaction sets. The sets are first
 * ordered so that each one comes after the set it derives from, and all of them share a single
 * file tracker.
 */
using System.Collections.Generic;
using System.Threading;
using Raw = Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Engine.Factory.Model.Download
{
    public static class Transactions
    {
        public static Engine.Model.Transactions Generate(List<Raw.Transactions> values, CancellationToken cancellationToken)
        {
            // A single tracker is shared across the loop, so a later set sees the files that
            // earlier sets loaded, copied, moved or removed.
            var files = new Engine.Model.Files();
            var transactions = new Engine.Model.Transactions();
            foreach (var it in Engine.Factory.Model.Transactions.Sort(values))
            {
                var result = Engine.Factory.Model.Transactions.Generate(files, it, cancellationToken);
                transactions.Append(result);
            }
            return transactions;
        }
    }
}
