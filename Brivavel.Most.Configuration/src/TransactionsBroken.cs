/*
 * Exception for a broken transactions file of a version, with a message naming the transactions
 * file and the version.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class TransactionsBroken : System.Exception
    {
        public TransactionsBroken(string version, System.Exception innerException = null)
            : base(Exception.Format("Most.Configurations.Error.TransactionBroken.Format", Storage.Raw.Transactions.FileName, version), innerException)
        { }
    }
}
