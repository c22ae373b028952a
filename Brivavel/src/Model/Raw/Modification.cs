using System.ComponentModel;
using System.Xml.Serialization;

namespace Brivavel.Model.Raw
{
    /// <summary>
    /// A modification as stored: its name, whether it is enabled, its package transactions
    /// ("3;7") and its patch transaction.
    /// </summary>
    public class Modification
    {
        [XmlAttribute, DefaultValue(null)]
        public string Name { get; set; }

        [XmlAttribute, DefaultValue(null)]
        public string Enabled { get; set; }

        [XmlAttribute, DefaultValue(null)]
        public string PackageTransactions { get; set; }

        [XmlAttribute, DefaultValue(null)]
        public string PatchTransaction { get; set; }
    }
}
