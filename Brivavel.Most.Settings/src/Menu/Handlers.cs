/*
 * Groups the settings menu's item handler with the trace route handlers, so one Dispose call
 * releases both.
 */
using System;

namespace Brivavel.Most.Settings.Menu
{
    public class Handlers : IDisposable
    {
        public Handler.ItemProcessor ItemProcessor;
        public TraceRoute.Handlers TraceRoute;

        public void Dispose()
        {
            ItemProcessor.Dispose();
            TraceRoute.Dispose();
        }
    }
}
