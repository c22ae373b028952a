/*
 * An error whose message is the localized text under its key.
 */
namespace Talritra
{
    public class GameCenterIsNotAvailable : System.Exception
    {
        public GameCenterIsNotAvailable()
            : base(Exception.Message("Talritra.Error.GameCenterIsNotAvailable.Message"))
        {
        }
    }
}
