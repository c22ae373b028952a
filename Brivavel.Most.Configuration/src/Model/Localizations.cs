/*
 * Localizations of a mod keyed by language code, with mod-level defaults for when a language or a
 * field is missing. Select resolves each field with these fallbacks, Clone copies every entry, and
 * Copy keeps only names and descriptions.
 */
using System.Collections.Generic;
using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Model
{
    public class Localizations : Dictionary<string /*language*/, Localization>
    {
        /// <summary>
        /// The name of the mod.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// The url of modification.
        /// </summary>
        public string Url { get; set; }
        
        /// <summary>
        /// Url to the video.
        /// </summary>
        public string Movie { get; set; }

        /// <summary>
        /// Author of mod.
        /// </summary>
        public string Author { get; set; }

        public string Preview { get; set; }
        
        public void Select(string language, out string name, out string url, out string movie, out string author, 
            out string description, out string preview, out string attention, out string hyperlink)
        {
            Localization localization = null;
            // A null language skips the lookup, because Dictionary keys cannot be null; every
            // field then takes its fallback.
            if (language != null)
            {
                this.TryGetValue(language, out localization);
            }

            // Name, url, movie and preview fall back to the mod-level values, and author always
            // comes from the mod level. Description falls back to the mod-level Name. Attention
            // and hyperlink are null without an entry; for example, a missing "en-EN" gives name =
            // Name, description = Name and attention = null.
            name = localization?.Name ?? this.Name;
            url = localization?.Url ?? this.Url;
            movie = localization?.Movie ?? this.Movie;
            author = this.Author;
            description = localization?.Description ?? this.Name;
            attention = localization?.Attention;
            hyperlink = localization?.Hyperlink;
            preview = localization?.Preview ?? this.Preview;
        }

        public object Clone()
        {
            Localizations clone = new Localizations() { Name = this.Name, Url = this.Url, Movie = this.Movie, 
                Author = this.Author, 
                Preview = this.Preview };

            foreach (KeyValuePair<string, Localization> pair in this)
            {
                // Each entry is a memberwise copy holding only strings, so entries in the clone
                // are separate objects.
                clone.Add(pair.Key, pair.Value.Clone());
            }

            return clone;
        }

        public Localizations Copy()
        {
            // Url, movie, author and preview are cleared, and each per-language Copy keeps only
            // Name and Description, dropping Attention and Hyperlink as well.
            Localizations clone = new Localizations() { Name = this.Name, Url = null, Movie = null, Author = null, Preview = null };
            foreach (KeyValuePair<string, Localization> pair in this)
            {
                clone.Add(pair.Key, pair.Value.Copy());
            }

            return clone;
        }
    }
}
