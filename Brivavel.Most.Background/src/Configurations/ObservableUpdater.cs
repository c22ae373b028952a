/*
 * An Updater that re-raises its inner worker's RunWorkerCompleted as Completed, with itself as the
 * sender.
 */
using System;
using System.ComponentModel;

namespace Brivavel.Most.Background.Configurations
{
    public class ObservableUpdater : Updater
    {
        public event EventHandler<RunWorkerCompletedEventArgs> Completed;

        public ObservableUpdater() : base()
        {
            Instance.RunWorkerCompleted += (s, e) => Completed?.Invoke(this, e); 
        }
    }
}
