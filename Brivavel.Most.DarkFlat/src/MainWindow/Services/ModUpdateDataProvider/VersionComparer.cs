using System.Collections.Generic;
using Talritra;

namespace Brivavel.Most.DarkFlat.MainWindow.Services.ModUpdateDataProvider
{
    public class VersionComparer : IComparer<string>
    {
        /// <summary>
        /// Ordering is delegated entirely to Talritra.Version.Compare.
        /// </summary>
        public int Compare(string x, string y) => Talritra.Version.Compare(x, y);
    }
}
