/*
 * Turns the raw file actions into the rules Files.Match looks up by path.
 */
using System.Collections.Generic;
using Brivavel.Model.Raw;

namespace Brivavel.Factory.Model
{
    public static class HashCodeRules
    {
        /// <summary>
        /// No list gives no rules.
        /// </summary>
        public static Brivavel.Model.HashCodeRules Generate(List<FileAction> raw)
        {
            Brivavel.Model.HashCodeRules rules = new Brivavel.Model.HashCodeRules();
            foreach (FileAction rule in raw ?? new List<FileAction>())
            {
                // Entries are added in list order, each name together with its action.
                rules.Add(rule.Name, rule.Action);
            }
            return rules;
        }
    }
}
