using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Talritra.Application
{
    /// <summary>
    /// The language of the user interface. Setting Name switches the application's merged language
    /// dictionary and the dictionary that Talritra.Resources reads, then raises the events.
    /// </summary>
    public static class Language
    {
        // Only the name is read on the getter's path, so reading Name touches no WPF type.
        private static string name;
        private static Model.Language current;
        private static IEnumerable<Model.Language> languages;

        public static event EventHandler<string> NameChanged;
        public static event EventHandler<string> DisplayNameChanged;
        public static event EventHandler<Model.Language> CurrentChanged;
        public static event EventHandler<CultureInfo> CultureChanged;

        public static string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    Apply(Languages?.FirstOrDefault(language => language.Name == value));
                    NameChanged?.Invoke(null, value);
                    DisplayNameChanged?.Invoke(null, DisplayName);
                    CultureChanged?.Invoke(null, Culture);
                    CurrentChanged?.Invoke(null, current);
                }
            }
        }

        public static string DisplayName => current?.DisplayName;

        public static CultureInfo Culture => current?.Culture;

        public static IEnumerable<string> Names => Languages?.Select(language => language.Name);

        /// <summary>
        /// The first language of the list becomes the current one while none is set.
        /// </summary>
        public static IEnumerable<Model.Language> Languages
        {
            get { return languages; }
            set
            {
                languages = value;
                if (name == null)
                {
                    Name = value?.FirstOrDefault()?.Name;
                }
            }
        }

        /// <summary>
        /// Gives the application's merged dictionary loaded from source, or a new dictionary
        /// loaded from it.
        /// </summary>
        public static ResourceDictionary Find(string source)
        {
            return System.Windows.Application.Current?.Resources.MergedDictionaries.FirstOrDefault(dictionary => dictionary.Source?.OriginalString == source)
                ?? new ResourceDictionary() { Source = new Uri(source, UriKind.Relative) };
        }

        private static void Apply(Model.Language language)
        {
            var dictionaries = System.Windows.Application.Current?.Resources.MergedDictionaries;
            if (dictionaries != null)
            {
                if (current?.Resource != null && current.Resource != language?.Resource)
                {
                    dictionaries.Remove(current.Resource);
                }
                if (language?.Resource != null && !dictionaries.Contains(language.Resource))
                {
                    dictionaries.Add(language.Resource);
                }
            }
            Talritra.Resources.Dictionary = language?.Resource;
            current = language;
        }
    }
}
