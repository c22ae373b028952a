/*
 * Holds the serializable list of per-version configurations, each with a transaction count and a
 * list of realm releases. Each nested type deep-copies through Clone. Equality compares fields
 * and, for lists, each element in order, while hash codes combine the parts with XOR. Lookup by
 * version goes through the string indexer, which returns the first match or null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw
{
    public class Configurations : List<Configurations.Configuration>, System.ICloneable
    {
        public object Clone()
        {
            Configurations clone = new Configurations();
            foreach (var item in this)
            {
                clone.Add((Configurations.Configuration)item.Clone());
            }
            return clone;
        }

        /// <summary>
        /// Matches Version with string equality, so a null argument finds the first entry whose
        /// Version is null; with duplicate versions only the first is reachable here.
        /// </summary>
        public Configuration this[string version]
        {
            get
            {
                return this.Where(configuration => configuration.Version == version).FirstOrDefault();
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Configurations @object = obj as Configurations;
            if (@object == null)
            {
                return false;
            }

            if (@object.Count != Count)
            {
                return false;
            }

            // Order matters: two lists with the same configurations in a different order are not
            // equal.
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
            // XOR ignores order and cancels pairs, so two equal items leave the seed int.MaxValue
            // unchanged, giving the same hash as an empty list; equal lists still always hash
            // alike.
            int hash = int.MaxValue;

            foreach (var item in this)
            {
                hash ^= item.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// One release of a configuration for a realm: Realm is written as an attribute and
        /// ReleaseDate as the element's text.
        /// </summary>
        public class Release : System.ICloneable
        {
            [XmlAttribute]
            public string Realm { get; set; } = default;

            [XmlText]
            public System.DateTime ReleaseDate { get; set; } = default;

            /// <summary>
            /// ExpectedDate is not serialized. Clone copies it, but Equals and GetHashCode leave it
            /// out, so releases that differ only here are equal.
            /// </summary>
            [XmlIgnore]
            public System.DateTime ExpectedDate { get; set; } = default;

            public object Clone()
            {
                return new Release()
                {
                    Realm = Realm,
                    ReleaseDate = ReleaseDate,
                    ExpectedDate = ExpectedDate
                };
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                Release @object = obj as Release;
                if (@object == null)
                {
                    return false;
                }

                if (@object.Realm != Realm)
                {
                    return false;
                }

                if (!@object.ReleaseDate.Equals(ReleaseDate))
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode()
            {
                return Realm.GetHashCode() ^ ReleaseDate.GetHashCode();
            }
        }

        /// <summary>
        /// Compares and hashes element by element the same way as the outer list, including its
        /// sensitivity to order.
        /// </summary>
        public class Releases : List<Release>, System.ICloneable
        {
            public object Clone()
            {
                Releases clone = new Releases();
                foreach (var item in this)
                {
                    clone.Add((Configurations.Release)item.Clone());
                }
                return clone;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                Releases @object = obj as Releases;
                if (@object == null)
                {
                    return false;
                }

                if (Count != @object.Count)
                {
                    return false;
                }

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
                int hash = int.MaxValue;

                foreach (var item in this)
                {
                    hash ^= item.GetHashCode();
                }

                return hash;
            }
        }

        /// <summary>
        /// One configuration entry: Version and Transactions are attributes, and Releases is an
        /// array of Release elements.
        /// </summary>
        public class Configuration : System.ICloneable
        {
            [XmlAttribute]
            [DefaultValue(null)]
            public string Version { get; set; } = default;

            [XmlAttribute]
            public int Transactions { get; set; } = default;

            /// <summary>
            /// IsNullable = false makes a null list produce no element at all rather than an
            /// element marked nil.
            /// </summary>
            [XmlArray(IsNullable = false)]
            [XmlArrayItem("Release")]
            public Releases Releases { get; set; } = default;

            /// <summary>
            /// Copies each release into a new list, so the clone shares no Release objects with
            /// this entry.
            /// </summary>
            public object Clone()
            {
                Releases releases = new Releases();
                foreach (var release in this.Releases)
                {
                    releases.Add((Release)release.Clone());
                }

                return new Configuration()
                {
                    Version = Version,
                    Transactions = Transactions,
                    Releases = releases,
                };
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                Configuration @object = obj as Configurations.Configuration;
                if (@object == null)
                {
                    return false;
                }

                if (@object.Version != Version)
                {
                    return false;
                }

                if (@object.Transactions != Transactions)
                {
                    return false;
                }

                // Delegates to Releases.Equals, which checks the count and then each release in
                // order.
                if (!Releases.Equals(@object.Releases))
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode()
            {
                // A null Version contributes int.MaxValue, so the hash stays defined.
                return (Version?.GetHashCode() ?? int.MaxValue) ^ Transactions.GetHashCode() ^ Releases.GetHashCode();
            }
        }

    }

}
