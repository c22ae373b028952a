/*
 * Holds the menu item processor and disposes it when the handler set is disposed.
 */
using System;


using Brivavel.Most.DarkFlat.Menu.Handler;

namespace Brivavel.Most.DarkFlat.Menu
{
    public class Handlers : IDisposable
    {
        public ItemProcessor ItemProcessor;

        public void Dispose()
        {
            this.ItemProcessor.Dispose();
        }
    }
}
