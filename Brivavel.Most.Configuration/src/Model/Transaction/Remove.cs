/*
 * A transaction subtype with no members of its own; only its type marks it.
 */
namespace Brivavel.Most.Configuration.Model.Transaction
{
    public class Remove : Transaction
    {
    }
}
