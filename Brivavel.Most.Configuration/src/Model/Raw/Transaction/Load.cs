/*
 * A transaction carrying two flags, IsRequired and IsProtected, each omitted from the XML while
 * false; Copy and Move inherit them.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw.Transaction
{
    public class Load : Transaction
    {
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsRequired { get; set; } = default;

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsProtected { get; set; } = default;
    }
}
