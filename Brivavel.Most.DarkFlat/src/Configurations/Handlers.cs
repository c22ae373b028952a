/*
 * Holds the configuration screen's state processor and disposes of it when the handlers are
 * disposed.
 */
using Brivavel.Most.DarkFlat.Configurations.Handler;

using System;

namespace Brivavel.Most.DarkFlat.Configurations
{
    public class Handlers : IDisposable
    {
        #region Properties

        #region Links

        public StateProcessor StateProcessor;

        #endregion

        #endregion

        #region Infrastructure members

        public void Dispose()
        {
            // Disposing of the processor detaches it from its view.
            StateProcessor.Dispose();
        }

        #endregion
    }
}
