// Stand-in for the maker's install-report client Talritra.Hole: there is no report service to
// send to, so each install report is written to the program's log and is not sent.
namespace Talritra.Hole
{
    public class Handlers
    {
        public Handlers()
        {
            ((Talritra.CAT.RelayCommand)Commands.ModsWasInstalled).Executed += OnModsWasInstalled;
        }

        private void OnModsWasInstalled(object sender, object report)
        {
            Logger.Log($"[Hole] Install report not sent (no report service): {report}");
        }
    }
}
