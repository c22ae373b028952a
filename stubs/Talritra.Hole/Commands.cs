// Stand-in for part of the maker's install-report client Talritra.Hole (its service can't be had).
using System.Windows.Input;

namespace Talritra.Hole
{
    public static class Commands
    {
        /// <summary>
        /// Reports the modifications installed into a client.
        /// </summary>
        public static ICommand ModsWasInstalled { get; } = new Talritra.CAT.RelayCommand();
    }
}
