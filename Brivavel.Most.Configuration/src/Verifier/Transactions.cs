/*
 * Checks a version's transaction list. It must be present, carry the expected version, and hold
 * exactly the number of transactions recorded in the version list.
 */
using Talritra;

namespace Brivavel.Most.Configuration.Verifier
{
    public static class Transactions
    {
        public static void Verify(string version, int count, Model.Raw.Transactions transactions)
        {
            if (transactions == null)
            {
                throw new FileNotFound(Storage.Raw.Transactions.FileName);
            }

            if (transactions.Version != version)
            {
                throw new VersionBroken(Storage.Raw.Transactions.FileName, version, transactions.Version);
            }

            // Example: an entry recording 5 transactions and a file holding 4 throws
            // CountBroken(".Transactions", 5, 4).
            if (transactions.Count != count)
            {
                throw new CountBroken(Storage.Raw.Transactions.FileName, count, transactions.Count);
            }
        }
    }
}
