using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brivavel.Model.Raw
{
    /// <summary>
    /// A game client as stored: its folder, its flags and its expected modifications.
    /// </summary>
    public class Client
    {
        [XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public bool IsActive { get; set; }

        [XmlAttribute]
        public bool IsEmpty { get; set; }

        [XmlArrayItem("Modification")]
        public List<Modification> Modifications { get; set; }

        [XmlArrayItem("File")]
        public List<File> Files { get; set; }
    }
}
