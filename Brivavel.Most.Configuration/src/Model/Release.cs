/*
 * Version-level containers for a configuration. Releases maps upper-case realm keys to raw release
 * records, returns release and expected dates, and compares equal to either another Releases or a
 * raw release list. Transactions, Updates, Update and UpdateLocalization carry transactions and
 * per-language update text, and each offers the Clone used when Configurations copies a
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Brivavel.Most.Configuration.Model.Raw;
using Release = Brivavel.Most.Configuration.Model.Raw.Configurations.Release;

namespace Brivavel.Most.Configuration.Model
{
    public class Releases : Dictionary<string, Release>, ICloneable
    {
        //---------------------------------------
        
        public override int GetHashCode()
        {
            // Combines keys and values with XOR starting from int.MaxValue, so the result does not
            // depend on enumeration order.
            int result = int.MaxValue;
            foreach (KeyValuePair<string, Raw.Configurations.Release> pair in this)
            {
                result = result ^ pair.Key.GetHashCode();
                result = result ^ pair.Value.GetHashCode();
            }

            return result;
        }


        public override bool Equals(object value)
        {
            // Accepts either type; any other argument, including null, is unequal.
            Releases model = value as Releases;
            Raw.Configurations.Releases releases = value as Raw.Configurations.Releases;
            if (model != null)
            {
                if (Count != model.Count)
                {
                    return false;
                }

                foreach (KeyValuePair<string, Raw.Configurations.Release> pair in this)
                {
                    // The two-argument Equals is the static object.Equals, which compares the
                    // boxed DateTime values. A missing realm on the other side and a null value
                    // here both become DateTime.MaxValue.
                    if (!Equals(model.Release(pair.Key), pair.Value?.ReleaseDate ?? DateTime.MaxValue))
                    {
                        return false;
                    }
                }
            }
            else if (releases != null)
            {
                if (Count != releases.Count)
                {
                    return false;
                }

                foreach (Raw.Configurations.Release release in releases)
                {
                    // The raw realm is upper-cased by Release, so a raw "ru" matches the key "RU",
                    // and a realm missing here yields MaxValue and fails to match a real date.
                    if (!Equals(Release(release.Realm), release.ReleaseDate))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        //-----------------------------------------

        public object Clone()
        {
            Releases clone = new Releases();
            foreach (KeyValuePair<string, Raw.Configurations.Release> pair in this)
            {
                clone.Add(pair.Key, (Raw.Configurations.Release)pair.Value.Clone());
            }

            return clone;
        }
        
        public DateTime Release(string realm)
        {
            // A null or empty realm reads as never released, which makes Configurations.Actual
            // skip every configuration.
            if (string.IsNullOrEmpty(realm))
            {
                return DateTime.MaxValue;
            }

            Raw.Configurations.Release release = null;
            // Keys are expected in upper case, and the realm is upper-cased before lookup. A
            // missing realm gives DateTime.MaxValue.
            TryGetValue(realm.ToUpper(), out release);
            return release?.ReleaseDate ?? DateTime.MaxValue;
        }
        
        public DateTime ExpectedDate(string realm)
        {
            if (string.IsNullOrEmpty(realm))
            {
                return DateTime.MaxValue;
            }

            Raw.Configurations.Release release = null;
            TryGetValue(realm.ToUpper(), out release);
            // Without a value from the lookup, Factory.Releases.ExpectedDate.Nearest is returned
            // instead.
            return release?.ExpectedDate ?? Factory.Releases.ExpectedDate.Nearest;
        }
    }

    //--------------------------------------------------------------------------
    
    public class Transactions : List<Transaction.Transaction>
    {
        public string From { get; set; }

        public object Clone()
        {
            Transactions clone = new Transactions() { From = this.From };
            foreach (Transaction.Transaction transaction in this)
            {
                // Transaction.Clone is a memberwise copy of value and string members, so each
                // cloned transaction is independent.
                clone.Add((Transaction.Transaction)transaction.Clone());
            }

            return clone;
        }
    }


    public class Update : Dictionary<string /*language*/, UpdateLocalization>
    {
        public DateTime UpdateDateTime { get; set; }              

        public Update Clone()
        {
            // Starts from Copy, which keeps only the date, and then adds the same
            // UpdateLocalization instances. An entry changed through the clone is therefore also
            // changed in the source.
            Update clone = this.Copy();
            foreach (KeyValuePair<string, UpdateLocalization> pair in this)
            {
                clone.Add(pair.Key, pair.Value);
            }

            return clone;
        }

        public Update Copy()
        {
            return new Update()
            {
                UpdateDateTime = this.UpdateDateTime
            };
        }
    }

    public class UpdateLocalization
    {
        /// <summary>
        /// Language
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Localized text
        /// </summary>
        public string HTML { get; set; }              

        public UpdateLocalization Clone()
        {
            return (UpdateLocalization)this.MemberwiseClone();
        }

        /// <summary>
        /// Keeps only Language; HTML is left null.
        /// </summary>
        public UpdateLocalization Copy()
        {
            return new UpdateLocalization()
            {
                Language = this.Language
            };
        }
    }
    
    public class Updates : Dictionary<string /*version*/, Update>
    {
        public List<Brivavel.Most.Configuration.Model.UpdatedModifications.UpdatedModification> UpdatedModifications { get; set; }

        public object Clone()
        {
            // UpdatedModifications is not copied, so it is null on the clone.
            Updates clone = new Updates();
            foreach (KeyValuePair<string, Update> pair in this)
            {
                clone.Add(pair.Key, pair.Value.Clone());
            }

            return clone;
        }
    }
}
