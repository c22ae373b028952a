/*
 * Collects the names of non-leaf items into a set by walking the configuration tree depth-first,
 * starting with the configuration itself as an item; names that repeat are stored once by the
 * HashSet.
 */
using System.Collections.Generic;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Groups
    {
        public static class Names
        {
            public static HashSet<string> Generate(Model.Configuration configuration)
            {
                var names = new HashSet<string>();

                Generate(configuration, names);

                return names;
            }

            private static void Generate(Model.Item item, HashSet<string> names)
            {
                // A null item is skipped, and a leaf stops the descent, so neither a leaf's name
                // nor anything under it is collected.
                if (item != null && !item.IsLeaf)
                {
                    names.Add(item.Name);

                    if (item.Items != null)
                    {
                        foreach(var i in item.Items)
                        {
                            Generate(i, names);
                        }
                    }
                }
            }
        }
    }
}
