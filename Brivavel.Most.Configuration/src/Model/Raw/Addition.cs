/*
 * XML form of an addition, with Modifications, From and To as attributes. It has value equality
 * over all three strings and a matching hash, and Clone copies the three values.
 */
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw
{
    public class Addition : System.ICloneable
    {
        [XmlAttribute]
        public string Modifications { get; set; }
        [XmlAttribute]
        public string From { get; set; }        
        [XmlAttribute]
        public string To { get; set; }

        public virtual object Clone()
        {
            return new Addition()
                   {
                       Modifications = this.Modifications,
                       From = this.From,
                       To = this.To
                   };
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Addition other = obj as Addition;
            if (other == null)
            {
                return false;
            }

            // String == compares ordinally, and two nulls compare equal, so additions with the
            // same missing fields are equal.
            return other.Modifications == this.Modifications &&
                   other.From == this.From &&
                   other.To == this.To;
        }

        public override int GetHashCode()
        {
            // A null field hashes as int.MaxValue. XOR ignores field order, so From "a", To "b"
            // hashes the same as From "b", To "a"; equal objects still always get equal hashes.
            return 
                  (this.Modifications?.GetHashCode() ?? int.MaxValue) ^
                  (this.From?.GetHashCode() ?? int.MaxValue) ^
                  (this.To?.GetHashCode() ?? int.MaxValue);
        }
    }
}
