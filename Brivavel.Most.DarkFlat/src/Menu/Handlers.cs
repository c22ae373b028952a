using System;


using Brivavel.Most.DarkFlat.Menu.Handler;

namespace Brivavel.Most.DarkFlat.Menu
{
    public class Handlers : IDisposable
    {
        public ItemProcessor ItemProcessor;

        /// <summary>
        /// ItemProcessor is disposed through the WindowBindings type.
        /// </summary>
        public void Dispose()
        {
            ((Talritra.Application.Handler.WindowBindings)this.ItemProcessor).Dispose();
        }
    }
}
