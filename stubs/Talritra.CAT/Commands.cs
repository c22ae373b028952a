// Stand-in for part of the maker's report client Talritra.CAT (its report service can't be had).
using System.Windows.Input;

namespace Talritra.CAT
{
    public static class Commands
    {
        /// <summary>
        /// Sends an error report: a code such as "App.Check", or a report from Factory.Error.
        /// </summary>
        public static ICommand SendError { get; } = new RelayCommand();

        /// <summary>
        /// Tells whether the last report was sent (true) or not (false).
        /// </summary>
        public static ICommand LogWasSent { get; } = new RelayCommand();
    }
}
