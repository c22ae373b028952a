/*
 * A Copy transaction kind with no added members, so it also carries the Load flags.
 */
namespace Brivavel.Most.Configuration.Model.Raw.Transaction
{
    public class Move : Copy
    {
    }
}
