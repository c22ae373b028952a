/*
 * An OperationCanceledException carrying the localized message for a user's cancel.
 */
namespace Talritra
{
    public class CancelledByUser : System.OperationCanceledException
    {
        public CancelledByUser()
            : base(Exception.Message("Talritra.Error.CancelledByUser.Message"))
        {
        }
    }
}
