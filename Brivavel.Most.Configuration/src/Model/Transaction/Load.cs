using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Transaction
{
    /// <summary>
    /// A transaction with an IsRequired flag; Copy and Move derive from it.
    /// </summary>
    public class Load : Transaction
    {
        public bool IsRequired { get; set; }
    }
}
