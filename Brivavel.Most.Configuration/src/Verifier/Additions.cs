/*
 * Checks a version's additions list against its configuration. It throws on a missing list, on a
 * version mismatch, or on any modification name the configuration does not define.
 */
using Talritra;

namespace Brivavel.Most.Configuration.Verifier
{
    public static class Additions
    {
        /// <summary>
        /// Every name generated from each addition's Modifications must be among the item names
        /// generated from the configuration. For example, an addition that yields "X" when no item
        /// is named "X" throws InvalidAddition(version, "X"). The version check uses exact string
        /// equality.
        /// </summary>
        public static void Verify(string version, Model.Raw.Configuration configuration, Model.Raw.Additions additions)
        {
            if (additions == null)
            {
                throw new FileNotFound(Storage.Raw.Additions.FileName);
            }

            if (additions.Version != version)
            {
                throw new VersionBroken(Storage.Raw.Additions.FileName, version, additions.Version);
            }

            var names = Factory.Items.Names.Generate(configuration);
            foreach (var addition in additions)
            {
                foreach (var name in Factory.Addition.Generate(addition.Modifications))
                {
                    if (!names.Contains(name))
                    {
                        throw new InvalidAddition(version, name);
                    }
                }
            }
        }
    }
}
