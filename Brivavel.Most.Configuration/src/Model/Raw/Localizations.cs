/*
 * Holds a versioned list of entries, each with a name, an author, optional URL, movie and preview
 * values, and a list of per-language Localization records. Clone deep-copies entries and their
 * localizations, and Find returns the first entry with a given name. Entries sort by Name through
 * IComparable. Equality requires the same Version and the same entries in the same order; the hash
 * starts from the version and XORs in each entry.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw
{
    public class Localizations : List<Localizations.Item>, System.ICloneable
    {
        [XmlAttribute]
        [DefaultValue(null)]
        public string Version { get; set; } = default;

        public object Clone()
        {
            Localizations clone = new Localizations()
            {
                Version = Version,
            };

            foreach (var item in this)
            {
                clone.Add((Localizations.Item)item.Clone());
            }

            return clone;
        }

        /// <summary>
        /// Uses string equality, so a name absent from the list yields null, and with duplicate
        /// names only the first entry is returned.
        /// </summary>
        public Localizations.Item Find(string name)
        {
            return this.Where((item) => item.Name == name).FirstOrDefault();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Localizations @object = obj as Localizations;
            if (@object == null)
            {
                return false;
            }

            if (@object.Version != Version)
            {
                return false;
            }

            if (@object.Count != Count)
            {
                return false;
            }

            // Comparison is positional: the same entries in another order make the lists unequal,
            // even though their XOR-based hashes match.
            for (int i = 0; i < Count; i++)
            {
                if (!this[i].Equals(@object[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // A null Version is hashed as int.MaxValue, so the seed is always defined.
            int hash = Version?.GetHashCode()?? int.MaxValue;

            foreach (var item in this)
            {
                hash ^= item.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// One named entry; its Localizations list is serialized as Localization child elements
        /// inside a Localizations element.
        /// </summary>
        public class Item : System.ICloneable, System.IComparable<Item>
        {
            [XmlAttribute]
            public string Name { get; set; } = default;

            [XmlAttribute]
            [DefaultValue(null)]
            public string Url { get; set; } = default;

            [XmlAttribute]
            [DefaultValue(null)]
            public string Movie { get; set; } = default;

            [XmlAttribute]
            public string Author { get; set; } = default;

            [XmlAttribute]
            [DefaultValue(null)]
            public string Preview { get; set; } = default;

            [XmlArray(IsNullable = false)]
            [XmlArrayItem("Localization")]
            public List<Localization> Localizations { get; set; } = default;

            /// <summary>
            /// Builds a new list of cloned Localization objects, so the copy shares none of them
            /// with this entry.
            /// </summary>
            public object Clone()
            {
                List<Localization> localizations = new List<Localization>();
                foreach (var localization in this.Localizations)
                {
                    localizations.Add((Localization)localization.Clone());
                }

                return new Item()
                {
                    Name = Name,
                    Url = Url,
                    Movie = Movie,
                    Author = Author,
                    Preview = Preview,
                    Localizations = localizations,
                };
            }

            /// <summary>
            /// Orders by Name using string.CompareTo, which compares with the current culture, so
            /// sort order can differ between cultures.
            /// </summary>
            public int CompareTo(Item item)
            {
                return Name.CompareTo(item.Name);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                Item @object = obj as Item;
                if (@object == null)
                {
                    return false;
                }

                if (@object.Name != Name)
                {
                    return false;
                }

                if (@object.Url != Url)
                {
                    return false;
                }

                if (@object.Movie != Movie)
                {
                    return false;
                }

                if (@object.Author != Author)
                {
                    return false;
                }

                if (@object.Preview != Preview)
                {
                    return false;
                }

                // Localizations are compared by count and then pairwise in order, so a reordered
                // list is unequal.
                if (@object.Localizations.Count != Localizations.Count)
                {
                    return false;
                }

                for (int i = 0; i < Localizations.Count; i++)
                {
                    if (!Localizations[i].Equals(@object.Localizations[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            public override int GetHashCode()
            {
                // Each null string property contributes int.MaxValue to the XOR before the
                // localizations are folded in.
                int hashCode = (Name?.GetHashCode()?? int.MaxValue) ^ (Url?.GetHashCode()?? int.MaxValue) ^ (Movie?.GetHashCode()?? int.MaxValue) ^ (Author?.GetHashCode()?? int.MaxValue) ^ (Preview?.GetHashCode()?? int.MaxValue);

                // A null list adds nothing, leaving the hash of the five string properties.
                if(Localizations != null)
                {
                    foreach (var localization in Localizations)
                    {
                        hashCode ^= localization.GetHashCode();
                    }
                }

                return hashCode;
            }
        }

    }
}
