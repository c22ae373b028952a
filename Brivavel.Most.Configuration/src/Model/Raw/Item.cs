/*
 * Describes a nestable configuration item with a combination kind, a name, an Enabled string and
 * optional lists of child items, paths and patches, all serialized as XML attributes and arrays.
 * Clone, Equals and GetHashCode recurse through the three lists via generic helpers that treat a
 * null list like an empty one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw
{
    public class Item : System.ICloneable
    {
        /// <summary>
        /// Default is an alias with the same value as AND, so both name the same member.
        /// </summary>
        public enum FormKind
        {
            AND,
            OR,

            Default = AND,
        }

        [XmlAttribute]
        [DefaultValue(FormKind.AND)]
        public FormKind Kind { get; set; } = FormKind.Default;

        [XmlAttribute]
        [DefaultValue(null)]
        public string Name { get; set; } = default;

        [XmlAttribute]
        [DefaultValue(null)]
        public string Enabled { get; set; } = default;
        
        /// <summary>
        /// Items holds further Item objects, so the tree can nest to any depth, and the helpers
        /// below recurse through it.
        /// </summary>
        [XmlArray(IsNullable = false)]
        [XmlArrayItem("Item")]
        public List<Item> Items { get; set; } = default;

        [XmlArray(IsNullable = false)]
        [XmlArrayItem("Path")]
        public List<Path> Paths { get; set; } = default;

        [XmlArray(IsNullable = false)]
        [XmlArrayItem("Patch")]
        public List<Patch> Patches { get; set; } = default;

        public virtual object Clone()
        {
            // Enabled is copied but not compared, so equality ignores it.
            return new Item()
            {
                Kind = Kind,
                Name = Name,
                Enabled = Enabled,

                Items = Clone(Items),
                Paths = Clone(Paths),
                Patches = Clone(Patches)
            };
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Item @object = obj as Item;
            if (@object == null)
            {
                return false;
            }

            if (@object.Kind != Kind)
            {
                return false;
            }

            if (@object.Name != Name)
            {
                return false;
            }

            // These calls bind to the protected generic overload, because List arguments match it
            // better than the static object.Equals.
            if (!Equals(@object.Items, Items))
            {
                return false;
            }

            if (!Equals(@object.Paths, Paths))
            {
                return false;
            }

            if (!Equals(@object.Patches, Patches))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Each null list contributes int.MaxValue through the helper, the same as an empty
            // list, which keeps hashing consistent with Equals.
            return Kind.GetHashCode() ^ (Name?.GetHashCode() ?? int.MaxValue) ^ GetHashCode(Items) ^ GetHashCode(Paths) ^ GetHashCode(Patches);
        }

        /// <summary>
        /// Clones each element into a new list. Null stays null, so a clone keeps the difference
        /// between a missing list and an empty one, even though Equals ignores it.
        /// </summary>
        protected List<T> Clone<T>(List<T> values) where T : System.ICloneable
        {
            if (values == null)
            {
                return null;
            }

            List<T> clone = new List<T>();
            foreach (var value in values)
            {
                clone.Add((T)value.Clone());
            }

            return clone;

        }

        protected bool Equals<T>(List<T> values1, List<T> values2)
        {
            // Null counts as zero elements, so a null list equals an empty one; otherwise elements
            // are compared pairwise in order.
            if ((values1?.Count ?? 0) != (values2?.Count ?? 0))
            {
                return false;
            }

            if (values1 != null && values2 != null)
            {
                for (int i = 0; i < values1.Count; i++)
                {
                    if (!values1[i].Equals(values2[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        protected int GetHashCode<T>(List<T> values)
        {
            int hash = int.MaxValue;

            if (values != null)
            {
                foreach (var value in values)
                {
                    hash ^= value.GetHashCode();
                }

            }

            return hash;
        }



    }
}
