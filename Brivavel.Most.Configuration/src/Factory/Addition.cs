/*
 * Converts additions between the raw form, which keeps modification names in one
 * semicolon-separated string, and the model form, which keeps them in a set of strings. From and
 * To are copied unchanged in both directions.
 */
using System.Collections.Generic;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Addition
    {
        public static Model.Addition Generate(Brivavel.Most.Configuration.Model.Raw.Addition rawAddition)
        {
            return new Model.Addition()
            {
                ModificationNames = Generate(rawAddition.Modifications),
                From = rawAddition.From,
                To = rawAddition.To,
            };
        }

        public static Model.Raw.Addition Generate(Brivavel.Most.Configuration.Model.Addition addition)
        {
            return new Model.Raw.Addition()
            {
                Modifications = Generate(addition.ModificationNames),
                From = addition.From,
                To = addition.To,
            };
        }

        /// <summary>
        /// Splits on every semicolon and adds each piece to the set, so duplicates collapse:
        /// "a;b;a" gives the set {"a","b"}.
        /// </summary>
        public static HashSet<string> Generate(string rawModifications)
        {
            HashSet<string> modificationNames = new HashSet<string>();

            string[] strings = rawModifications.Split(';');
            foreach (var modification in strings)
            {
                modificationNames.Add(modification);
            }

            return modificationNames;
        }

        /// <summary>
        /// Joins in the set's enumeration order, which need not match the order of the string that
        /// was split.
        /// </summary>
        private static string Generate(HashSet<string> modificationNames)
        {
            return string.Join(";", modificationNames);
        }

    }
}
