/*
 * A transaction kind with no extra members; unlike Load, it has no required or protected flags.
 */
namespace Brivavel.Most.Configuration.Model.Raw.Transaction
{
    public class Remove : Transaction
    {

    }

}
