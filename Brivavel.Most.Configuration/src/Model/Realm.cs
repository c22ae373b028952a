/*
 * Realm identifiers: None is null, which Paths and Patches map to their any-realm entry, and RU is
 * the only member of Names.
 */
using System.Collections.Generic;

namespace Brivavel.Most.Configuration.Model
{
    public static class Realm
    {
        //-----------------------------
        // public:
        
        // Не задан.
        public static string None = null;

        // Российский сервер.
        public static string RU = "RU";

        public static readonly HashSet<string> Names = new HashSet<string>()
                                                       {
                                                           RU
                                                       };
    }
}
