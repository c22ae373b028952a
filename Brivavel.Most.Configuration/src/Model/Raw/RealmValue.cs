/*
 * Pairs an optional realm attribute with a text value and serves as the base for Path and Patch
 * elements. Equality requires the same runtime type, realm and value.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw
{
    public class RealmValue : System.ICloneable
    {
        [XmlAttribute]
        [DefaultValue(null)]
        public string Realm { get; set; } = default;

        [XmlText]
        public string Value { get; set; } = default;

        public virtual object Clone()
        {
            // MemberwiseClone keeps the runtime type, so cloning a Path yields a Path.
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            RealmValue @object = obj as RealmValue;
            // Comparing exact runtime types stops a Path from equaling a Patch that holds the same
            // realm and value.
            if(@object == null || @object.GetType() != GetType())
            {
                return false;
            }

            return @object.Realm == Realm && @object.Value == Value;
        }
        
        public override int GetHashCode()
        {
            return (Realm?.GetHashCode()??int.MaxValue) ^ (Value?.GetHashCode()??int.MaxValue);
        }

 
    }
}
