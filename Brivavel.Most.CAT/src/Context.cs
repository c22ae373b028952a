/*
 * Static holder for one shared Handlers instance, null until something assigns it.
 */
namespace Brivavel.Most.CAT
{
    public static class Context
    {
        public static Handlers Handler;
    }
}
