// Stand-in for the maker's report client Talritra.CAT: there is no report service to send to, so
// each error report is written to the program's log and answered as not sent.
namespace Talritra.CAT
{
    public class Handlers
    {
        public Handlers()
        {
            ((RelayCommand)Commands.SendError).Executed += OnSendError;
        }

        private void OnSendError(object sender, object report)
        {
            Logger.Log($"[CAT] Error report not sent (no report service): {report}");
            Commands.LogWasSent.Execute(false);
        }
    }
}
