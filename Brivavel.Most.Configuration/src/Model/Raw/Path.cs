/*
 * A RealmValue type; being distinct from Patch keeps paths unequal to patches.
 */
namespace Brivavel.Most.Configuration.Model.Raw
{
    public class Path : RealmValue
    {

    }

}
