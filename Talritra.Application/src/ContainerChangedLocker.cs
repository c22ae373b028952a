/*
 * Holds a container's change notices back for the life of a using block: it suspends at
 * construction and resumes on Dispose.
 */
using System;

namespace Talritra.Application
{
    /// <summary>
    /// Suspends the container's change notices until disposed.
    /// </summary>
    public class ContainerChangedLocker : IDisposable
    {
        private readonly INotifyContainerChanged container;

        public ContainerChangedLocker(INotifyContainerChanged container)
        {
            this.container = container;
            container.Suspend();
        }

        public void Dispose()
        {
            container.Resume();
        }
    }
}
