/*
 * A Copy transaction that adds nothing and differs from Copy only by type.
 */
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Transaction
{
    public class Move : Copy
    {
    }
}
