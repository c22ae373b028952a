/*
 * Converts between raw serialized item trees and model items in both directions, recursing into
 * child items and handing paths, patches and localization to their own factories. Building from
 * raw attaches to each item the localization found under its name, and keeps only items that end
 * up with children or paths. Converting back to raw returns null instead of an empty list. Names
 * collects item names from a raw configuration.
 */
using System.Collections.Generic;
using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Items
    {
        public static Model.Items Generate(IEnumerable<Brivavel.Most.Configuration.Model.Raw.Item> rawItems, Localizations rawLocalizations)
        {
            Model.Items items = new Model.Items();

            // A null raw list yields an empty Items collection rather than null.
            if (rawItems != null)
            {
                foreach (var rawItem in rawItems)
                {
                    // Children are built first with the same localizations, so pruning works
                    // bottom-up. For example, a parent whose only child has neither paths nor
                    // children gets an empty Items list, and is then dropped too unless it has
                    // paths of its own.
                    Model.Item item = new Model.Item(rawItem.Kind, rawItem.Name, Talritra.Factory.Attribute.Boolean.Generate(rawItem.Enabled))
                    {
                        Items = Generate(rawItem.Items, rawLocalizations),
                        Paths = Paths.Generate(rawItem.Paths),
                        Patches = Patches.Generate(rawItem.Patches),
                        Localization = Localization.Generate(rawLocalizations.Find(rawItem.Name)),
                    };

                    // Items with neither children nor paths are dropped, even when they carry
                    // patches.
                    if (item.Items.Count != 0 || item.Paths.Count != 0)
                    {
                        items.Add(item);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Writes no localization, and unlike the other direction keeps every item. A child list
        /// with no entries comes back null through the same rule applied recursively.
        /// </summary>
        public static List<Brivavel.Most.Configuration.Model.Raw.Item> Generate(Model.Items items)
        {
            List<Model.Raw.Item> rawItems = null;

            if (items != null)
            {
                rawItems = new List<Brivavel.Most.Configuration.Model.Raw.Item>();

                foreach (var item in items)
                {
                    Model.Raw.Item rawItem = new Model.Raw.Item()
                    {
                        Kind = item.Kind,
                        Name = item.Name,
                        Enabled = Talritra.Factory.Attribute.Boolean.Generate(item.Enabled),

                        Items = Generate(item.Items),
                        Paths = Paths.Generate(item.Paths),
                        Patches = Patches.Generate(item.Patches),
                    };

                    rawItems.Add(rawItem);
                }
            }

            // An empty result becomes null, so that the serializer omits the element entirely.
            if (rawItems == null || rawItems.Count <= 0)
            {
                return null;
            }

            return rawItems;
        }

        public static class Names
        {
            public static HashSet<string> Generate(Model.Raw.Configuration configuration)
            {
                HashSet<string> names = new HashSet<string>();
                // Starts at the top-level list; the private overload descends into nested ones.
                Generate(names, configuration.Items);
                return names;
            }

            /// <summary>
            /// Walks the whole tree depth-first; a null list is skipped, and names that repeat are
            /// kept once.
            /// </summary>
            private static void Generate(HashSet<string> names, List<Item> items)
            {
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        names.Add(item.Name);
                        Generate(names, item.Items);
                    }
                }
            }
        }

    }
}
