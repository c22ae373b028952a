using System.Xml.Serialization;

namespace Brivavel.Model.Raw
{
    /// <summary>
    /// One file of a listed folder: its path relative to the folder and its size in bytes.
    /// </summary>
    public class File
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public long Size { get; set; }
    }
}
