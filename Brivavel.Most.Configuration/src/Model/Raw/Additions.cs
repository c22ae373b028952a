/*
 * Holds the additions of one version as an ordered list plus a Version string, with deep copying
 * and value equality. Clone copies the version and clones each addition into a new list. Equals
 * matches the version, then the count, then the items position by position. GetHashCode folds the
 * version and every item together, so lists that are equal also hash alike.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Brivavel.Most.Configuration.Model.Transaction;

namespace Brivavel.Most.Configuration.Model.Raw
{
    /// <summary>
    /// The raw list of additions, tagged with a version.
    /// </summary>
    public class Additions : List<Addition>, System.ICloneable
    {
        /// <summary>
        /// Serialized as an XML attribute; a null version equals the declared default, so
        /// XmlSerializer leaves the attribute out of the output.
        /// </summary>
        [XmlAttribute, DefaultValue(null)]
        public string Version { get; set; }

        //--------------------------------------
        // impl: ICloneable:

        public object Clone()
        {
            Additions clone = new Additions() { Version = this.Version };
            foreach (Addition addition in this)
            {
                // Each element goes through Addition.Clone and the result is cast back to Addition
                // before it is added.
                clone.Add((Addition)addition.Clone());
            }

            return clone;
        }

        //--------------------------------------

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Additions other = obj as Additions;
            if (other == null)
            {
                return false;
            }

            // Versions are compared with string ==, so the match is ordinal and case-sensitive,
            // and two null versions count as equal.
            if (other.Version != this.Version)
            {
                return false;
            }

            if (other.Count != this.Count)
            {
                return false;
            }

            // Order matters here: [a, b] and [b, a] are unequal even though their hashes come out
            // the same.
            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].Equals(other[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses XOR, so this hash does not depend on order, even though equality does.
        /// </summary>
        public override int GetHashCode()
        {
            // A null version seeds the hash with int.MaxValue instead of failing. Equal items
            // cancel under XOR, so [a, a] hashes the same as an empty list with the same version.
            int code = this.Version?.GetHashCode() ?? int.MaxValue;
            foreach (Addition addition in this)
            {
                code ^= addition.GetHashCode();
            }

            return code;
        }
    }
}
