/*
 * Converts one update between raw and model form. The date is copied, and each per-language HTML
 * entry is converted through UpdateLocalization. In the model the entries are stored by language;
 * in the raw form they are listed.
 */
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Update
    {
        public static Model.Update Generate(Model.Raw.Update rawUpdate)
        {
            var update = new Model.Update();

            update.UpdateDateTime = rawUpdate.UpdateDateTime;

            foreach (var rawUpdateLocalization in rawUpdate.Localizations)
            {
                var updateLocalization = UpdateLocalization.Generate(rawUpdateLocalization);

                // Stored through the indexer under the entry's Language. The reverse method reads
                // Values, so the language survives only in each entry's own Language field.
                update[updateLocalization.Language] = updateLocalization;
            }

            return update;
        }

        public static Model.Raw.Update Generate(Model.Update update)
        {
            var rawUpdate = new Model.Raw.Update();

            // The raw update's Localizations list must already exist, because the loop below adds
            // to it without creating it.
            rawUpdate.UpdateDateTime = update.UpdateDateTime;

            foreach(var updateLocalization in update.Values)
            {
                var rawUpdateLocalization = UpdateLocalization.Generate(updateLocalization);

                rawUpdate.Localizations.Add(rawUpdateLocalization);
            }

            return rawUpdate;
        }
    }
}
