/*
 * Models mod additions. An Addition holds a set of modification names with From and To strings,
 * and Additions maps name sets to additions and keeps a CompleteSet. Both Clone methods copy every
 * HashSet, so a clone shares no set with its source, and they expect those sets to be non-null.
 */
using System.Collections.Generic;

namespace Brivavel.Most.Configuration.Model
{
    public class Addition
    {
        public HashSet<string> ModificationNames;
        public string From;
        public string To;

        public object Clone()
        {
            return new Addition()
                             {
                                 From = this.From,
                                 To = this.To,
                                 ModificationNames = new HashSet<string>(this.ModificationNames)
                             };
        }
    }

    public class Additions : Dictionary<HashSet<string>, Addition>
    {
        public HashSet<string> CompleteSet;

        public object Clone()
        {
            Additions clone = new Additions() { CompleteSet = new HashSet<string>(this.CompleteSet) };
            foreach (KeyValuePair<HashSet<string>, Addition> pair in this)
            {
                // Keys are HashSet instances, which compare by reference, so a clone's entries can
                // only be found through the clone's own key sets, not through the source's keys.
                clone.Add(new HashSet<string>(pair.Key), (Addition)pair.Value.Clone());
            }

            return clone;
        }
    }
}
