/*
 * Extends the raw option item with a version string, a list of hash-code file rules and a list of
 * update messages, as read from and written to XML. Clone builds a new Configuration field by
 * field, using the base list cloner so null lists stay null. Equals and GetHashCode add the
 * version on top of the base item comparison.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Brivavel.Model.Raw;
using Brivavel.Most.Configuration.Model.UpdatedModifications;

namespace Brivavel.Most.Configuration.Model.Raw
{
    /// <summary>
    /// One version as read from XML.
    /// </summary>
    public class Configuration : Item
    {
        //------------------------------------
        // xml:

        /// <summary>
        /// vX.Y.Z
        /// </summary>
        [XmlAttribute, DefaultValue(null)]
        public string Version { get; set; }

        /// <summary>
        /// With IsNullable=true, XmlSerializer writes a null list as an element marked xsi:nil,
        /// while Updates below, with IsNullable=false, is simply left out when null.
        /// </summary>
        [XmlArray(IsNullable=true), XmlArrayItem("File")]
        public List<FileAction> HashCodeRules { get; set; }

        /// <summary>
        /// Update messages in different languages
        /// </summary>
        [XmlArray(IsNullable=false), XmlArrayItem("Update")]
        public List<Update> Updates { get; set; }

        //-----------------------------------------

        public override object Clone()
        {
            // Each list goes through the base Clone<T>, which clones elements one by one, so
            // FileAction and Update must both be cloneable for this to compile.
            return new Configuration()
                   {
                       Kind = this.Kind,
                       Name = this.Name,
                       Enabled = this.Enabled,
                       Version = this.Version,
                       HashCodeRules = this.Clone(this.HashCodeRules),
                       Items = this.Clone(this.Items),
                       Paths = this.Clone(this.Paths),
                       Patches = this.Clone(this.Patches),
                       Updates = this.Clone(this.Updates)
                   };
        }
        
        /// <summary>
        /// Adds the version to the base comparison. Updates and HashCodeRules are not compared
        /// here.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The type check comes first, so a plain Item never equals a Configuration, even when
            // every base field matches.
            Configuration other = obj as Configuration;
            if (other == null)
            {
                return false;
            }

            return base.Equals(obj) && other.Version == this.Version;
        }

        public override int GetHashCode()
        {
            // A null version contributes int.MaxValue, the same fallback the base hash uses for a
            // null name.
            return base.GetHashCode() ^ (this.Version?.GetHashCode() ?? int.MaxValue);
        }
    }
}
