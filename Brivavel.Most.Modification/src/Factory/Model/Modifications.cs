/*
 * Converts between the raw modification lists used for storage and the Modifications model set.
 * Loading builds the set's four file lists from raw file lists, adds one model per raw
 * modification, and stamps the set with the given time or the current UTC time. Saving turns the
 * set back into a raw list ordered by Name, or null when the set is null or empty.
 */
using Brivavel.Factory.Model;
using Brivavel.Model;
using Brivavel.Most.Modification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivavel.Most.Modification.Factory.Model
{
    public static class Modifications
    {
        public static Brivavel.Most.Modification.Model.Modifications Generate()
        {
            return Modifications.Generate(DateTime.UtcNow);
        }
        public static Brivavel.Most.Modification.Model.Modifications Generate(List<global::Brivavel.Model.Raw.Modification>? rawModel)
        {
            return Modifications.Generate(DateTime.UtcNow, rawModel);
        }
        /// <summary>
        /// The parameter order differs from the collection's property order: the third and fourth
        /// arguments fill ResModsExpected and ResModsActual, the fifth fills ModsActual and the
        /// sixth fills ModsExpected.
        /// </summary>
        public static Brivavel.Most.Modification.Model.Modifications Generate(DateTime timestamp, List<global::Brivavel.Model.Raw.Modification>? rawModel = null, List<global::Brivavel.Model.Raw.File>? rawExpectedFiles = null, List<global::Brivavel.Model.Raw.File>? rawActualFiles = null, List<global::Brivavel.Model.Raw.File>? rawModsActualFiles = null, List<global::Brivavel.Model.Raw.File>? rawModsExpectedFiles = null)
        {
            var model = new Brivavel.Most.Modification.Model.Modifications() { Timestamp = timestamp, Files = new Brivavel.Most.Modification.Model.Modifications.FileCollection() { ResModsExpected = Brivavel.Factory.Model.Files.Generate(rawExpectedFiles), ResModsActual = Brivavel.Factory.Model.Files.Generate(rawActualFiles), ModsActual = Brivavel.Factory.Model.Files.Generate(rawModsActualFiles), ModsExpected = Brivavel.Factory.Model.Files.Generate(rawModsExpectedFiles), } };
            // A null raw list leaves the set empty, though its file lists are still built.
            if (rawModel != null)
            {
                // The model is a HashSet, so raw entries that generate equal modifications end up
                // as a single member.
                foreach (var modification in rawModel)
                {
                    model.Add(Brivavel.Most.Modification.Factory.Model.Modification.Generate(modification));
                }
            }
            return model;
        }

        public static List<global::Brivavel.Model.Raw.Modification>? Generate(Brivavel.Most.Modification.Model.Modifications model)
        {
            // The result is null rather than an empty list when the set is null or has no members.
            List<global::Brivavel.Model.Raw.Modification>? rawModels = null;
            if (model != null && model.Count > 0)
            {
                rawModels = new List<global::Brivavel.Model.Raw.Modification>();
                // Sorting by Name gives the saved list an order that does not depend on hash-set
                // enumeration.
                foreach (var modification in model.OrderBy(x => x.Name))
                {
                    rawModels.Add(Modification.Generate(modification));
                }
            }
            return rawModels;
        }
    }
}
