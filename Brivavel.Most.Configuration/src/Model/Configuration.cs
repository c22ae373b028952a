/*
 * A Configuration is the root item of one version's tree and carries version-wide data: releases,
 * transactions, additions, updates and hash-code rules. Name lookups go through a flat index of
 * every descendant, and Names collects leaf names from that index. Both are built lazily on first
 * use and never rebuilt, so changes to Items after that first use are not seen. Path and Patch
 * find the named item and then read its per-realm table.
 */
using System.Collections.Generic;
using System.Linq;
using Brivavel.Model;
using Brivavel.Most.Configuration.Model.Raw;
using Brivavel.Most.Configuration.Model.Transaction;
using Brivavel.Most.Configuration.Model.UpdatedModifications;
using Talritra.Application;

namespace Brivavel.Most.Configuration.Model
{
    public class Configuration : Item
    {
        private Dictionary<string, Item> all;
        private HashSet<string> names = null;
        
        public Configuration(string version, 
                             Raw.Item.FormKind kind, 
                             string name, 
                             bool enabled
                             )
            : base(kind, name, enabled)
        {
            Version = version;
        }

        // vX.Y.Z
        public string Version { get; protected set; }

        // Информация по время выхода обновлений
        public Releases Releases { get; set; }

        // Транзакции
        public Transactions Transactions { get; set; }

        // Новые дополнения
        public Additions Additions { get; set; }

        // Обновления
        public Updates Updates { get; set; }

        public HashCodeRules HashCodeRules { get; set; }

        public List<string> Path(string realm, string name)
        {
            Item item = Find(name);
            // Null when the name is unknown; otherwise the realm's list, falling back to the
            // item's any-realm entry, or null if neither exists.
            return item != null ? item.Paths[realm] : null;
        }

        public string Patch(string realm, string name)
        {
            Item item = Find(name);
            return item != null ? item.Patches[realm] : null;
        }

        // Контент
        protected Dictionary<string, Item> All
        {
            get
            {
                if (this.all == null)
                {
                    this.all = new Dictionary<string, Item>();
                    // Only descendants are indexed; the root configuration itself cannot be found
                    // by its own name.
                    this.Build(this, this.all);
                }

                return this.all;
            }
        }
        
        public Item Find(string name)
        {
            Item item = null;
            // A null or empty name returns null without building the index.
            if (!string.IsNullOrEmpty(name))
            {
                this.All.TryGetValue(name, out item);
            }

            return item;
        }
        
        public HashSet<string> Names
        {
            get
            {
                if (this.names == null)
                {
                    // Only items whose Items list is non-null and empty count as leaves, so an
                    // item with a null child list is left out.
                    this.names = new HashSet<string>(All.Values.Where(item => item.IsLeaf).Select(item => item.Name));
                }

                return this.names;
            }
        }

        private void Build(Item item, Dictionary<string, Item> result)
        {
            if (item != null)
            {
                if (item.Items != null)
                {
                    // Depth-first walk: for root children A (with child B) and C, entries are
                    // written in the order A, B, C. A later item with a duplicate name overwrites
                    // the earlier one.
                    foreach (Item child in item.Items)
                    {
                        result[child.Name] = child;
                        this.Build(child, result);
                    }
                }
            }
        }
    }
}
