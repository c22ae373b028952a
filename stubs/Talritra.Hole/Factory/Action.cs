// Stand-in for part of the maker's install-report client Talritra.Hole (its service can't be had).
using System.Collections.Generic;

namespace Talritra.Hole.Factory
{
    public static class Action
    {
        public static class ModsWasInstalled
        {
            /// <summary>
            /// The text of an install report: the client and the modifications installed into it.
            /// </summary>
            public static string Generate(Talritra.Model.Client client, IEnumerable<string> names)
            {
                return $"client: '{client.Path}' {client.Platform} {client.Realm} {client.Version}; modifications: {string.Join(", ", names)}";
            }
        }
    }
}
