/*
 * Throws FileNotFound when the localizations list is null, and VersionBroken when its version
 * differs from the expected one by exact string comparison.
 */
using Talritra;

namespace Brivavel.Most.Configuration.Verifier
{
    public static class Localizations
    {
        public static void Verify(string version, Model.Raw.Localizations localizations)
        {
            if (localizations == null)
            {
                throw new FileNotFound(Storage.Raw.Localizations.FileName);
            }

            if (localizations.Version != version)
            {
                throw new VersionBroken(Storage.Raw.Localizations.FileName, version, localizations.Version);
            }
        }
    }
}
