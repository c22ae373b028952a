/*
 * Converts a whole transaction list between raw and model form. Each element goes to
 * Transaction.Generate. The list-level From is carried across, and when writing raw, the
 * configuration's Version is added.
 */
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Transactions
    {

        /// <summary>
        /// Null gives null.
        /// </summary>
        public static Model.Transactions Generate(Model.Raw.Transactions rawTransactions)
        {
            Model.Transactions transactions = null;

            if (rawTransactions != null)
            {
                transactions = new Model.Transactions
                {
                    From = rawTransactions.From
                };

                foreach (var rawTransaction in rawTransactions)
                {
                    // The list's From is handed to every element, but only Copy and Move results
                    // keep it.
                    var transaction = Transaction.Generate(rawTransaction, transactions.From);

                    transactions.Add(transaction);
                }
            }

            return transactions;
        }

        /// <summary>
        /// Gives null when the configuration or its Transactions is null. A Transactions with no
        /// elements still gives a raw list with Version and From set.
        /// </summary>
        public static Model.Raw.Transactions Generate(Model.Configuration configuration)
        {
            Model.Raw.Transactions rawTransactions = null;

            if (configuration != null && configuration.Transactions != null)
            {
                rawTransactions = new Model.Raw.Transactions
                {
                    Version = configuration.Version,
                    From = configuration.Transactions.From
                };

                foreach (var transaction in configuration.Transactions)
                {
                    // Throws if the element's runtime type has no entry in the model-to-raw
                    // converter table.
                    var rawTransaction = Transaction.Generate(transaction);

                    rawTransactions.Add(rawTransaction);
                }
            }

            return rawTransactions;
        }
    }
}
