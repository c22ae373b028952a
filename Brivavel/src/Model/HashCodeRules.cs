using System;
using System.Collections.Generic;
using Brivavel.Extensions;

namespace Brivavel.Model
{
    /// <summary>
    /// What the check of a client's mod folders does with a file, by file path or file name.
    /// </summary>
    public class HashCodeRules : ICloneable
    {
        public enum Action
        {
            /// <summary>
            /// No rule: the file is checked.
            /// </summary>
            Check,
            /// <summary>
            /// The file is listed but does not count as unknown.
            /// </summary>
            None,
            /// <summary>
            /// The file is left out of the check.
            /// </summary>
            Ignore,
        }

        private readonly Dictionary<string, Action> rules = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Throws when a rule for the name exists already.
        /// </summary>
        public void Add(string name, Action action)
        {
            rules.Add(name, action);
        }

        /// <summary>
        /// The rule for a relative path, else the rule for its file name, else Check.
        /// </summary>
        public Action this[string path]
        {
            get
            {
                if (rules.TryGetValue(path, out Action action) || rules.TryGetValue(path.FileName(), out action))
                {
                    return action;
                }
                return Action.Check;
            }
        }

        public object Clone()
        {
            HashCodeRules clone = new HashCodeRules();
            foreach (KeyValuePair<string, Action> rule in rules)
            {
                clone.Add(rule.Key, rule.Value);
            }
            return clone;
        }
    }
}
