/*
 * A Load transaction kind with no added members; it inherits IsRequired and IsProtected.
 */
namespace Brivavel.Most.Configuration.Model.Raw.Transaction
{
    public class Copy : Load
    {
    }
}
