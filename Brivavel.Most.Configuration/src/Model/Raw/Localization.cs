/*
 * Holds one language's texts for an entry as eight string attributes, such as Language, Name,
 * Description and Hyperlink. Equality compares all eight strings. The hash XORs their hash codes,
 * with int.MaxValue used for each null.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw
{
    public class Localization: System.ICloneable
    {
        [XmlAttribute]
        public string Language { get; set; } = default;

        /// <summary>
        /// DefaultValue(null) tells the serializer to omit the attribute while the value is null.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(null)]
        public string Url { get; set; } = default;

        [XmlAttribute]
        [DefaultValue(null)]
        public string Movie { get; set; } = default;

        [XmlAttribute]
        public string Name { get; set; } = default;

        [XmlAttribute]
        [DefaultValue(null)]
        public string Preview { get; set; } = default;

        [XmlAttribute]
        public string Description { get; set; } = default;

        /// <summary>
        /// A memberwise copy is a full copy here, because every property is an immutable string.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        [XmlAttribute]
        public string Attention { get; set; } = default;

        [XmlAttribute]
        public string Hyperlink { get; set; } = default;

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Localization localization = obj as Localization;
            if (localization == null)
            {
                return false;
            }

            // All eight properties must match exactly; any single difference makes the
            // localizations unequal.
            if (localization.Language != Language)
            {
                return false;
            }

            if (localization.Name != Name)
            {
                return false;
            }

            if (localization.Url != Url)
            {
                return false;
            }

            if (localization.Movie != Movie)
            {
                return false;
            }

            if (localization.Preview != Preview)
            {
                return false;
            }

            if (localization.Description != Description)
            {
                return false;
            }

            if (localization.Attention != Attention)
            {
                return false;
            }

            if (localization.Hyperlink != Hyperlink)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Each null property contributes int.MaxValue. Because XOR cancels equal terms, an
            // even number of nulls contributes nothing at all.
            return (Language?.GetHashCode() ?? int.MaxValue) ^ (Name?.GetHashCode() ?? int.MaxValue) ^ (Url?.GetHashCode() ?? int.MaxValue) ^ (Movie?.GetHashCode() ?? int.MaxValue) ^ (Preview?.GetHashCode() ?? int.MaxValue) ^ (Description?.GetHashCode() ?? int.MaxValue) ^ (Attention?.GetHashCode() ?? int.MaxValue) ^ (Hyperlink?.GetHashCode() ?? int.MaxValue);
        }
    }
}
