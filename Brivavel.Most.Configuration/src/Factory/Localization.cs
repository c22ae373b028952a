/*
 * Converts item localization data in both directions between two forms: the model form, which
 * holds item-level fields plus entries indexed by language, and the raw form, which lists one
 * entry per language. The configuration-level Generate walks the item tree depth-first, adds one
 * raw item per visited node, and sorts only after the whole tree is added. Null input to either
 * item-level converter gives null.
 */
using Brivavel.Most.Configuration.Model;

using Item = Brivavel.Most.Configuration.Model.Raw.Localizations.Item;
using RawLocalization = Brivavel.Most.Configuration.Model.Raw.Localization;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Localization
    {
        /// <summary>
        /// Copies the item-level fields first, then builds one model localization for each raw
        /// entry and stores it through the indexer under that entry's Language. Author exists only
        /// at item level and is not set per language.
        /// </summary>
        public static Model.Localizations Generate(Item rawLocalizations)
        {
            Model.Localizations localizations = null;

            if (rawLocalizations != null)
            {
                localizations = new Model.Localizations
                {
                    Name = rawLocalizations.Name,
                    Url = rawLocalizations.Url,
                    Movie = rawLocalizations.Movie,
                    Author = rawLocalizations.Author,
                    Preview = rawLocalizations.Preview
                };

                foreach (var rawLocalization in rawLocalizations.Localizations)
                {
                    localizations[rawLocalization.Language] = new Model.Localization
                    {
                        Name = rawLocalization.Name,
                        Url = rawLocalization.Url,
                        Movie = rawLocalization.Movie,
                        Description = rawLocalization.Description,
                        Attention = rawLocalization.Attention,
                        Hyperlink = rawLocalization.Hyperlink,
                        Preview = rawLocalization.Preview
                    };
                }
            }

            return localizations;
        }

        /// <summary>
        /// Reverses the method above: each key/value pair becomes a raw entry whose Language is the
        /// key, appended in the order the model enumerates them. The list is created up front, so a
        /// model with no languages gives an item with an empty Localizations list rather than null.
        /// </summary>
        public static Item Generate(Model.Localizations localizations)
        {
            Item item = null;

            if (localizations != null)
            {
                item = new Item
                {
                    Name = localizations.Name,
                    Url = localizations.Url,
                    Movie = localizations.Movie,
                    Author = localizations.Author,
                    Preview = localizations.Preview,
                    Localizations = new System.Collections.Generic.List<RawLocalization>()
                };

                foreach(var localization in localizations)
                {
                    var rawLocalization = new RawLocalization
                    {
                        Language = localization.Key,
                        Name = localization.Value.Name,
                        Url = localization.Value.Url,
                        Movie = localization.Value.Movie,
                        Preview = localization.Value.Preview,
                        Attention = localization.Value.Attention,
                        Hyperlink = localization.Value.Hyperlink,
                        Description = localization.Value.Description,
                    };

                    item.Localizations.Add(rawLocalization);
                }
            }

            return item;
        }

        /// <summary>
        /// Version is copied from the configuration, and Sort runs only after every item in the
        /// tree has been added.
        /// </summary>
        public static Model.Raw.Localizations Generate(Model.Configuration configuration)
        {
            Model.Raw.Localizations rawLocalizations = null;

            if (configuration != null)
            {
                rawLocalizations = new Model.Raw.Localizations
                {
                    Version = configuration.Version
                };

                Generate(configuration.Items, rawLocalizations);

                rawLocalizations.Sort();
            }

            return rawLocalizations;
        }

        /// <summary>
        /// Pre-order walk: a parent is added before its children. For example, items A (with child
        /// A1) and B are added as A, A1, B. An item whose Localization is null passes
        /// Generate(null), which returns null, to Add.
        /// </summary>
        private static void Generate(Model.Items items, Model.Raw.Localizations rawLocalizations)
        {
            foreach(var item in items)
            {
                var rawItem = Generate(item.Localization);

                rawLocalizations.Add(rawItem);

                Generate(item.Items, rawLocalizations);
            }
        }
    }
}
