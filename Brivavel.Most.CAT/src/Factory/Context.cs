/*
 * Builds a new Handlers bundle each call; creating its LogWasSent handler subscribes that handler
 * to the send command.
 */
using Brivavel.Most.CAT.Log.Handler;

namespace Brivavel.Most.CAT.Factory
{
    public static class Context
    {
        public static Handlers Handler()
        {
            return new Handlers
            {
                LogWasSent = new LogWasSent()
            };
        }
    }
}
