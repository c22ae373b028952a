/*
 * Starts from the general hash-code rules built from the raw file actions, then adds readme.txt
 * and the modifications config file, each marked with the Ignore action.
 */
using System.Collections.Generic;

namespace Brivavel.Most.Configuration.Factory
{
    public static class HashCodeRules
    {
        public static Brivavel.Model.HashCodeRules Generate(List<Brivavel.Model.Raw.FileAction> rawFileActions)
        {
            Brivavel.Model.HashCodeRules rules = Brivavel.Factory.Model.HashCodeRules.Generate(rawFileActions);
            rules.Add("readme.txt", Brivavel.Model.HashCodeRules.Action.Ignore);
            rules.Add("Brivavel.Most.Modifications.config", Brivavel.Model.HashCodeRules.Action.Ignore);
            return rules;
        }

    }
}
