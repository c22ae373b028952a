/*
 * Gives callers one shared Installer, so every install request goes through the same background
 * worker.
 */
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.Background.Modifications
{
    public static class Storage
    {
        // Methods

        public static void Install( Client client, System.Collections.Generic.HashSet<string> actualVersions, Model status, Background.Model downloadProgress )
        {
            installer.Run( client, actualVersions, status, downloadProgress );
        }

        // Variables

        private static Installer installer = new Installer();
    }
}
