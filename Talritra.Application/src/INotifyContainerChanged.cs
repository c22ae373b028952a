namespace Talritra.Application
{
    public delegate void NotifyContainerChangedEventHandler();

    /// <summary>
    /// A container that tells of changes to its content; while suspended it tells nothing.
    /// </summary>
    public interface INotifyContainerChanged
    {
        void Suspend();
        void Resume();
        void NotifyContainerChanged();
        event NotifyContainerChangedEventHandler ContainerChanged;
    }
}
