/*
 * Holds the trace route screen's state handler so that one Dispose call releases it.
 */
using System;

namespace Brivavel.Most.Settings.TraceRoute
{
    public class Handlers : IDisposable
    {
        public Handler.StateMaker StateMaker;

        public void Dispose()
        {
            StateMaker.Dispose();
        }
    }
}
