/*
 * Models dated update notes with per-language HTML text, plus a list of such updates that also
 * carries updated-modification entries. The date is kept as a DateTime that the serializer skips,
 * and it is written and read through a string property in a fixed day-month-year format. Clone
 * deep-copies the localizations, but equality and hashing for an update look only at its date.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw
{
    public class Update : System.ICloneable
    {
        /// <summary>
        /// The format keeps whole seconds only, so sub-second parts of UpdateDateTime are lost on a
        /// trip through XML.
        /// </summary>
        private const string updateDateTimeStringFormat = "dd.MM.yyyy HH:mm:ss";

        [XmlIgnore]
        public System.DateTime UpdateDateTime { get; set; }

        [XmlAttribute]
        public string UpdateDateTimeString
        {
            // Formatting and parsing both use the invariant culture.
            get => UpdateDateTime.ToString(updateDateTimeStringFormat, CultureInfo.InvariantCulture);
            // ParseExact throws a FormatException for any string that does not match the format
            // exactly, and the parsed value has an unspecified DateTime kind.
            set => UpdateDateTime = System.DateTime.ParseExact(value, updateDateTimeStringFormat, CultureInfo.InvariantCulture);
        }
        
        [XmlArray("Localizations")]
        [XmlArrayItem(typeof(UpdateLocalization), ElementName = "UpdateLocalization")]
        public List<UpdateLocalization> Localizations { get; set; }

        public object Clone()
        {
            Update clone = new Update();

            // Copying the DateTime directly keeps the sub-second precision that the string form
            // would drop.
            clone.UpdateDateTime = this.UpdateDateTime;
            clone.Localizations = new List<UpdateLocalization>();

            foreach (var item in Localizations)
            {
                clone.Localizations.Add((UpdateLocalization)item.Clone());
            }

            return clone;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Update @object = obj as Update;
            if (@object == null)
            {
                return false;
            }

            // Localizations are not compared, so two updates with the same date are equal whatever
            // their text.
            if (@object.UpdateDateTime != this.UpdateDateTime)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Hashing the seconds-only string stays consistent with Equals: equal dates give equal
            // strings, while dates that differ only below a second share a hash but are unequal.
            return UpdateDateTimeString?.GetHashCode()?? int.MaxValue;
        }
    }

    /// <summary>
    /// One language's HTML text for an update, with Language as an attribute and the HTML as
    /// element text.
    /// </summary>
    public class UpdateLocalization : System.ICloneable
    {
        [XmlText]
        public string HTML { get; set; }

        [XmlAttribute]
        public string Language { get; set; }

        public object Clone()
        {
            return new UpdateLocalization() { HTML = this.HTML, Language = this.Language };
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            UpdateLocalization @object = obj as UpdateLocalization;
            if (@object == null)
            {
                return false;
            }

            if (this.Language != @object.Language ||
                this.HTML != @object.HTML)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Only Language is hashed. Equal localizations share their language, so this agrees
            // with Equals, which also compares HTML.
            return this.Language?.GetHashCode() ?? int.MaxValue;
        }
    }

    public class Updates : List<Update>, System.ICloneable
    {
        /// <summary>
        /// Clone, Equals and GetHashCode cover only the listed updates; UpdatedModifications is
        /// neither copied nor compared.
        /// </summary>
        [XmlArray(IsNullable = true)]
        [XmlArrayItem("Mod")]
        public List<UpdatedModifications.UpdatedModification> UpdatedModifications { get; set; } = default;
        public object Clone()
        {
            Updates clone = new Updates();

            foreach (var item in this)
            {
                clone.Add((Update)item.Clone());
            }

            return clone;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Updates @object = obj as Updates;
            if (@object == null)
            {
                return false;
            }

            if (@object.Count != this.Count)
            {
                return false;
            }

            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].Equals(@object[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            int hash = int.MaxValue;

            foreach (var item in this)
            {
                hash ^= item.GetHashCode();
            }

            return hash;
        }
    }
}
