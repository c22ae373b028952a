/*
 * Maps a realm to a list of client paths, with the same any-realm fallback as Patches: the
 * empty-string key serves every realm, and null means that key. Add appends paths after passing
 * them through Path.Normalize, and Clone copies the lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Talritra.Factory;

namespace Brivavel.Most.Configuration.Model
{
    public class Paths : System.ICloneable
    {
        public static readonly string AnyRealm = string.Empty;

        protected Dictionary<string, List<string>> Items = new Dictionary<string, List<string>>();

        public List<string> this[string realm]
        {
            get
            {
                List<string> result;
                if (!this.Items.TryGetValue(realm ?? AnyRealm, out result))
                {
                    this.Items.TryGetValue(AnyRealm, out result);
                }

                return result;
            }
        }

        public Dictionary<string, List<string>>.KeyCollection Keys
        {
            get { return this.Items.Keys; }
        }
        
        public Dictionary<string, List<string>>.ValueCollection Values
        {
            get { return this.Items.Values; }
        }

        public void Add(string realm, string path)
        {
            // The lookup uses the falling-back indexer. With entries {"": [x]}, Add("RU", "y")
            // appends to the any-realm list, giving {"": [x, y]}, and RU still has no list of its
            // own. A new list is created only when neither key exists.
            List<string> paths = this[realm];
            if (paths == null)
            {
                paths = new List<string>();
                this.Items.Add(realm ?? AnyRealm, paths);
            }

            paths.Add(Path.Normalize(path));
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
            // Every list is copied with ToList, so appending to a clone's list does not change the
            // source.
            return new Paths()
                   {
                       Items = this.Items.ToDictionary(
                           item => item.Key, 
                           item => item.Value.ToList()
                           )
                   };
        }
    }
}
