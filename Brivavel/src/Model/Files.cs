using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivavel.Model
{
    /// <summary>
    /// The files of a folder: each path relative to the folder, with '/' separators, and its size
    /// in bytes.
    /// </summary>
    public class Files : Dictionary<string, long>, ICloneable
    {
        public Files()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// The sum of the sizes.
        /// </summary>
        public long Size
        {
            get { return Values.Sum(); }
        }

        /// <summary>
        /// True when both lists hold the same files with the same sizes. A file whose rule is
        /// Ignore is left out; a file whose rule is None is compared only when both lists hold it.
        /// </summary>
        public bool Match(Files files, HashCodeRules rules)
        {
            foreach (string key in Keys.Union(files.Keys, Comparer))
            {
                HashCodeRules.Action action = rules?[key] ?? HashCodeRules.Action.Check;
                if (action == HashCodeRules.Action.Ignore)
                {
                    continue;
                }
                bool here = TryGetValue(key, out long size);
                bool there = files.TryGetValue(key, out long otherSize);
                if (here && there ? size != otherSize : action != HashCodeRules.Action.None)
                {
                    return false;
                }
            }
            return true;
        }

        public void Reset()
        {
            Clear();
        }

        public object Clone()
        {
            Files files = new Files();
            foreach (KeyValuePair<string, long> file in this)
            {
                files.Add(file.Key, file.Value);
            }
            return files;
        }
    }
}
