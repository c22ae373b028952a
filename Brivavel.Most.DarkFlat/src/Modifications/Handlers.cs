/*
 * Bundles the four handlers of the modifications screen; disposing the bundle disposes only the
 * selector.
 */
using Brivavel.Most.DarkFlat.Modifications.Handler;
using System;

namespace Brivavel.Most.DarkFlat.Modifications
{
    public class Handlers : IDisposable
    {
        public Selector Selector;
        public StateProcessor StateProcessor;
        public Install Install;
        public StateMaker StateMaker;

        public void Dispose()
        {
            Selector.Dispose();
        }
    }
}
