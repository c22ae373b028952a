/*
 * A typed ImageItems collection of Group entries that starts empty.
 */
using Talritra.Control.Model;

namespace Brivavel.Most.Modification.Model
{
    public class Groups : ImageItems<Group>
    {
        public Groups() : base()
        { }
    }
}
