/*
 * A RealmValue type; being distinct from Path keeps patches unequal to paths.
 */
namespace Brivavel.Most.Configuration.Model.Raw
{
    public class Patch : RealmValue
    {

    }
}
