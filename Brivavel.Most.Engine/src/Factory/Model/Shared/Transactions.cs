/*
 * Turns one raw transaction set into engine transactions. It uses a file tracker created by
 * Files.Generate for that set's version instead of one shared with other sets.
 */
using System.Threading;
using Raw = Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Engine.Factory.Model.Shared
{
    public static class Transactions
    {
        public static Engine.Model.Transactions Generate(Raw.Transactions rawTransactions, CancellationToken cancellationToken)
        {
            return
                Engine.Factory.Model.Transactions.Generate
                (
                    Engine.Factory.Model.Files.Generate(rawTransactions.Version),
                    rawTransactions,
                    cancellationToken
                );
        }
    }
}
