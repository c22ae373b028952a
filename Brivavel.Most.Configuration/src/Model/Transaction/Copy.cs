/*
 * A Load transaction that also carries a From string.
 */
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Transaction
{
    public class Copy : Load
    {
        public string From { get; set; }
    }
}
