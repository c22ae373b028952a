/*
 * Converts the collection of updates between raw and model form, passing each entry to
 * Update.Generate. Null input, or a configuration with null Updates, gives null.
 */
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Updates
    {
        public static Model.Updates Generate(Model.Raw.Updates rawUpdates)
        {
            Model.Updates updates = null;

            if (rawUpdates != null)
            {
                updates = new Model.Updates();

                foreach (var rawUpdate in rawUpdates)
                {
                    var update = Update.Generate(rawUpdate);

                    // The key is the update date turned to text with ToString(), so two updates
                    // whose dates render to the same text use the same key.
                    updates[update.UpdateDateTime.ToString()] = update;
                }

                // UpdatedModifications is copied only into the model; the reverse Generate does
                // not set it on the raw list.
                updates.UpdatedModifications = rawUpdates.UpdatedModifications;
            }

            return updates;
        }

        public static Model.Raw.Updates Generate(Model.Configuration configuration)
        {
            Model.Raw.Updates rawUpdates = null;

            if (configuration != null && configuration.Updates != null)
            {
                rawUpdates = new Model.Raw.Updates();

                // Built from Values, so the text keys are dropped and each raw update carries only
                // its own UpdateDateTime.
                foreach (var update in configuration.Updates.Values)
                {
                    var rawUpdate = Update.Generate(update);

                    rawUpdates.Add(rawUpdate);
                }
            }

            return rawUpdates;
        }
    }
}
