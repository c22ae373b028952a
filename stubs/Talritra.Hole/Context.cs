// Stand-in for part of the maker's install-report client Talritra.Hole (its service can't be had).
namespace Talritra.Hole
{
    public static class Context
    {
        public static Handlers Handler;
    }
}
