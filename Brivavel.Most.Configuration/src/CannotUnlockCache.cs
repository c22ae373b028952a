/*
 * Exception for a failed attempt to unlock the cache, with a fixed keyed message.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class CannotUnlockCache : System.Exception
    {
        public CannotUnlockCache()
            : base(Exception.Message("Most.Configurations.Error.Cache.Unlock.Message"))
        { }
    }
}
