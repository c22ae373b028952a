using System;
using System.Xml.Serialization;

namespace Brivavel.Model.Raw
{
    /// <summary>
    /// One rule of a configuration's HashCodeRules: a file path or name and its action.
    /// </summary>
    public class FileAction : ICloneable
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public HashCodeRules.Action Action { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
