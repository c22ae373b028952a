/*
 * Exception for a failed attempt to lock the cache, with a keyed message.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class CannotLockCache : System.Exception
    {
        public CannotLockCache()
            : base(Exception.Message("Most.Configurations.Error.Cache.Lock.Message"))
        { }
    }
}
