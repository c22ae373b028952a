namespace Talritra.Application
{
    /// <summary>
    /// Raises ContainerChanged unless suspended; a change told while suspended is raised on the
    /// last Resume.
    /// </summary>
    public class ContainerChangedNotifier : INotifyContainerChanged
    {
        private int suspended;
        private bool changed;

        public event NotifyContainerChangedEventHandler ContainerChanged;

        public void Suspend()
        {
            suspended++;
        }

        public void Resume()
        {
            if (suspended > 0 && --suspended == 0 && changed)
            {
                NotifyContainerChanged();
            }
        }

        public void NotifyContainerChanged()
        {
            changed = suspended > 0;
            if (!changed)
            {
                ContainerChanged?.Invoke();
            }
        }
    }
}
