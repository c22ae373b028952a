/*
 * Converts patches between a list of raw realm/value pairs and the model's collection, which
 * stores one value per realm.
 */
using System.Collections.Generic;

using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Patches
    {
        /// <summary>
        /// Null input gives an empty model collection, not null.
        /// </summary>
        public static Model.Patches Generate(IEnumerable<Patch> rawPatches)
        {
            var patches = new Model.Patches();

            if (rawPatches != null)
            {
                foreach(var rawPatch in rawPatches)
                {
                    // Each value is assigned through the indexer under its realm.
                    patches[rawPatch.Realm] = rawPatch.Value;
                }
            }

            return patches;
        }

        public static List<Patch> Generate(Model.Patches patches)
        {
            List<Patch> rawPatches = null;

            if (patches != null)
            {
                rawPatches = new List<Patch>();

                foreach (var realm in patches.Keys)
                {
                    // The empty-string realm is written back as a null Realm in the raw form.
                    var rawRealm = realm == string.Empty ? null : realm;

                    var rawPatch = new Patch
                    {
                        Realm = rawRealm,
                        Value = patches[realm]
                    };

                    rawPatches.Add(rawPatch);
                }
            }

            // An empty list collapses to null, so both null input and a model with no realms
            // produce null.
            return rawPatches?.Count > 0 ? rawPatches : null;
        }
    }
}
