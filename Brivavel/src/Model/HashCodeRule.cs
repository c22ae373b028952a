namespace Brivavel.Model
{
    /// <summary>
    /// The actions of HashCodeRules under their short name.
    /// </summary>
    public static class HashCodeRule
    {
        public const HashCodeRules.Action None = HashCodeRules.Action.None;
        public const HashCodeRules.Action Ignore = HashCodeRules.Action.Ignore;
    }
}
