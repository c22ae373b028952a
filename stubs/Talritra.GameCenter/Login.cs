// Stand-in for the game launcher's (Game Center) sign-in state, which only the launcher knows.
namespace Talritra.GameCenter
{
    /// <summary>
    /// Stands in for the Game Center's sign-in state, which only the Game Center knows: no sign-in
    /// is required, none failed, and no expected game version is known.
    /// </summary>
    public static class Login
    {
        public static bool IsRequired()
        {
            return false;
        }

        public static bool ErrorsOccurred => false;

        public static int Build => 0;

        public static System.Version Version => null;
    }
}
