/*
 * A Loader that re-raises its inner worker's RunWorkerCompleted as Completed, with itself as the
 * sender.
 */
using System;
using System.ComponentModel;

namespace Brivavel.Most.Background.Configurations
{
    public class ObservableLoader : Loader
    {
        public event EventHandler<RunWorkerCompletedEventArgs> Completed;

        public ObservableLoader() : base()
        {
            Instance.RunWorkerCompleted += (s, e) => Completed?.Invoke(this, e);
        }
    }
}
