/*
 * Builds the model collection of additions from its raw list and back again, converting each entry
 * through the Addition factory. In the model direction, each addition is stored under its set of
 * modification names, and every name is gathered into CompleteSet. The raw direction takes its
 * Version from the configuration.
 */
using System.Collections.Generic;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Additions
    {
        public static Model.Additions Generate(Brivavel.Most.Configuration.Model.Raw.Additions rawAdditions)
        {
            // A null raw list yields null rather than an empty collection.
            Model.Additions additions = null;

            if(rawAdditions!= null)
            {
                additions = new Model.Additions()
                {
                    CompleteSet = new HashSet<string>()
                };

                foreach (var rawAddition in rawAdditions)
                {
                    var addition = Addition.Generate(rawAddition);
                    additions[addition.ModificationNames] = addition;
                    additions.CompleteSet.UnionWith(addition.ModificationNames);
                }
            }

            return additions;
        }

        public static Model.Raw.Additions Generate(Brivavel.Most.Configuration.Model.Configuration configuration)
        {
            Model.Raw.Additions rawAdditions = null;

            // Null comes back when the configuration or its additions are missing.
            if(configuration != null && configuration.Additions != null)
            {
                rawAdditions = new Model.Raw.Additions()
                {
                    Version = configuration.Version
                };

                foreach (var addition in configuration.Additions.Values)
                {
                    var rawAddition = Addition.Generate(addition);
                    rawAdditions.Add(rawAddition);

                }
            }

            return rawAdditions;

        }
    }
}
