/*
 * Converts paths between raw realm/value pairs and the model, where one realm holds a sequence of
 * values. On the way back, each value under a realm becomes its own raw entry.
 */
using System.Collections.Generic;

using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Paths
    {
        public static Model.Paths Generate(IEnumerable<Path> rawPaths)
        {
            var paths = new Model.Paths();

            if (rawPaths != null)
            {
                foreach(var rawPath in rawPaths)
                {
                    // Each pair is added instead of assigned by key. The reverse method reads
                    // paths[realm] as a sequence of values.
                    paths.Add(rawPath.Realm,
                              rawPath.Value);
                }
            }

            return paths;
        }

        public static List<Path> Generate(Model.Paths paths)
        {
            List<Path> rawPaths = null;

            if (paths != null)
            {
                rawPaths = new List<Path>();

                foreach (var realm in paths.Keys)
                {
                    // The model's AnyRealm key maps back to a null raw Realm. For example,
                    // AnyRealm holding values a and b gives two raw paths, both with a null Realm.
                    var rawRealm = realm == Model.Paths.AnyRealm ? null : realm;

                    foreach (var value in paths[realm])
                    {
                        var rawPath = new Path
                        {
                            Realm = rawRealm,
                            Value = value
                        };

                        rawPaths.Add(rawPath);
                    }
                }
            }

            // Null input or a model with no values gives null, not an empty list.
            return rawPaths?.Count > 0 ? rawPaths : null;
        }
    }
}
