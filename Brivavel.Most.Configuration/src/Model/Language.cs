/*
 * Culture codes for Russian and English, and a set holding both.
 */
using System.Collections.Generic;

namespace Brivavel.Most.Configuration.Model
{
    public static class Language
    {
        //-----------------------------
        // public:

        public static string RU = "ru-RU";
        public static string EN = "en-EN";

        /// <summary>
        /// Names is filled once at type initialization, so later assignments to the non-readonly RU
        /// or EN fields do not change it.
        /// </summary>
        public static readonly HashSet<string> Names = new HashSet<string>()
                                                       {
                                                           RU,
                                                           EN
                                                       };
    }
}
