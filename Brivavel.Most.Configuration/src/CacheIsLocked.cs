/*
 * Exception signalling that the cache is locked, with a fixed keyed message.
 */
using Talritra;

namespace Brivavel.Most.Configuration
{
    public class CacheIsLocked : System.Exception
    {
        public CacheIsLocked()
            : base(Exception.Message("Most.Configurations.Error.Cache.IsLocked.Message"))
        { }
    }
}
