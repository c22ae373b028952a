// Stand-in for part of the maker's report client Talritra.CAT (its report service can't be had).
using System.Collections.Generic;

namespace Talritra.CAT.Factory
{
    public static class Error
    {
        public static class Most
        {
            /// <summary>
            /// The text of an error report: its code, the client and, when given, the installed
            /// modifications and the one found corrupted.
            /// </summary>
            public static string Generate(string code, Talritra.Model.Client client, IEnumerable<string> names = null, string corrupted = null)
            {
                string report = $"{code}; client: '{client.Path}' {client.Platform} {client.Realm} {client.Version}";
                if (names != null)
                {
                    report += $"; modifications: {string.Join(", ", names)}; corrupted: {corrupted}";
                }
                return report;
            }
        }
    }
}
