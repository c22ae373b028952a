/*
 * Maps a realm to a patch string. The empty-string key is the entry for any realm, and a null
 * realm means that entry. Reads fall back to the any-realm entry, while writes only touch the
 * exact key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model
{
    public class Patches : System.ICloneable
    {
        protected static readonly string AnyRealm = string.Empty;
        
        protected Dictionary<string, string> Items = new Dictionary<string, string>();

        public string this[string realm]
        {
            get
            {
                string result;
                // With entries {"": "a", "RU": "b"}, this["RU"] gives "b", this["EU"] gives "a"
                // and this[null] gives "a". With neither key present, the result is null.
                if(!this.Items.TryGetValue(realm ?? AnyRealm, out result))
                {
                    this.Items.TryGetValue(AnyRealm, out result);
                }

                return result;
            }
            // Setting a realm adds or replaces only that key; null sets the any-realm entry.
            set { this.Items[realm ?? AnyRealm] = value; }
        }

        public Dictionary<string, string>.KeyCollection Keys
        {
            get { return this.Items.Keys; }
        }
        
        public Dictionary<string, string>.ValueCollection Values
        {
            get { return this.Items.Values; }
        }
        
        //----------------------------------------
        // unlogged:

        public int Count => this.Values.Count;

        public bool Remove(string realm)
        {
            return this.Items.Remove(realm ?? string.Empty);
        }

        public object Clone()
        {
            // A new dictionary is built, so adding or removing realms on the clone leaves the
            // source unchanged.
            return new Patches()
                   {
                       Items = this.Items.ToDictionary(item => item.Key, item => item.Value)
                   };
        }
    }
}
