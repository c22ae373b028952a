/*
 * Wraps a single upgrade-file download in a transaction list. The first overload takes URL, size
 * and path from an application upgrade description.
 */
using Brivavel.Most.Engine.Model;
using System.Threading;

namespace Brivavel.Most.Engine.Factory.Model.Upgrade
{
    public static class Transactions
    {
        public static Engine.Model.Transactions Generate(Talritra.Application.Model.Upgrade upgrade, CancellationToken cancellationToken)
        {
            return
                Generate(upgrade.Url, upgrade.Size, upgrade.Path, cancellationToken);
        }

        public static Engine.Model.Transactions Generate(string url, long size, string path, CancellationToken cancellationToken)
        {
            var transactions = new Engine.Model.Transactions();
            // The load uses id 0 and the file name as its modification name. A size of zero or
            // less becomes 1.
            var transaction = Engine.Factory.Model.Transaction.Upgrade.Generate(url, size, path, cancellationToken);
            transactions.Append(transaction);
            return transactions;
        }
    }
}
