/*
 * A list of child Items with three ways to duplicate it, each recursing into the children. Clone
 * deep-copies everything. Copy() keeps kinds, names and flags plus name and description text, with
 * empty paths and patches. Copy(realm) deep-copies but prunes items that have neither children nor
 * a path for the realm.
 */
using System;
using System.Collections.Generic;
using Brivavel.Most.Configuration.Model.Raw;
using Brivavel.Most.Configuration.Model.Transaction;

namespace Brivavel.Most.Configuration.Model
{
    public class Items : List<Item>, ICloneable
    {
        public object Clone()
        {
            Items clone = new Items();
            foreach (Item item in this)
            {
                clone.Add(new Item(item.Kind, item.Name, item.Enabled)
                {
                    Items = (Items)item.Items.Clone(),
                    Paths = (Paths)item.Paths.Clone(),
                    Patches = (Patches)item.Patches.Clone(),
                    Localization = (Localizations)item.Localization.Clone()
                });
            }

            return clone;
        }
        /// <summary>
        /// Calling Copy() with no argument binds to this overload rather than to Copy(realm) with
        /// its default, since no default has to be filled in.
        /// </summary>
        public Items Copy()
        {
            Items clone = new Items();
            foreach (Item item in this)
            {
                clone.Add(new Item(item.Kind, item.Name, item.Enabled)
                {
                    Items = item.Items.Copy(),
                    Paths = new Paths(),
                    Patches = new Patches(),
                    Localization = item.Localization.Copy()
                });
            }

            return clone;
        }

        public Items Copy(string realm = null)
        {
            Items clone = new Items();
            foreach (Item item in this)
            {
                Item cloneItem = null;
                try
                {
                    cloneItem = new Item(item.Kind, item.Name, item.Enabled)
                    {
                        Items = item.Items.Copy(realm),
                        Paths = (Paths)item.Paths.Clone(),
                        Patches = (Patches)item.Patches.Clone(),
                        Localization = (Localizations)item.Localization.Clone()
                    };
                }
                catch (Exception)
                {
                    // Any failure while copying, such as a null child list or null paths, is
                    // logged with the item's name and the realm and then rethrown, so one bad item
                    // aborts the whole copy.
                    Talritra.Logger.Log($"Corrupted mod: '{item?.Name}' Realm: '{realm}'");
                    throw;
                }

                // Pruning works bottom-up. A folder whose children all lack paths for the realm
                // ends with Items.Count 0, and if its own Paths[realm] (including the any-realm
                // fallback) is null, it is dropped too.
                if (cloneItem.Items.Count != 0 || cloneItem.Paths[realm] != null)
                {
                    clone.Add(cloneItem);
                }
            }

            return clone;
        }
    }
}
