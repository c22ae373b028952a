/*
 * A list of stored clients with no members of its own.
 */
using System.Collections.Generic;

namespace Brivavel.Model.Raw
{
    public class Clients : List<Client>
    {
    }
}
