// Stand-in for part of the maker's report client Talritra.CAT (its report service can't be had).
namespace Talritra.CAT
{
    public static class Context
    {
        public static Handlers Handler;
    }
}
