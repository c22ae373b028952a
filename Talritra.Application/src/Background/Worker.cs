using System;
using System.ComponentModel;
using System.Threading;

namespace Talritra.Application.Background
{
    /// <summary>
    /// A named job run on a BackgroundWorker: OnWork runs on a pool thread; OnCompleted and then
    /// OnAfterWork run where Run was called. Each run gets a new cancellation source, and Cancel
    /// calls what the running job registered.
    /// </summary>
    public abstract class Worker
    {
        protected Worker(string name)
        {
            Name = name;
            Instance.WorkerSupportsCancellation = true;
            Instance.DoWork += OnWork;
            Instance.RunWorkerCompleted += (sender, e) =>
            {
                OnCompleted(sender, e);
                OnAfterWork(sender, e);
            };
        }

        public string Name { get; }

        public BackgroundWorker Instance { get; } = new BackgroundWorker();

        public CancellationTokenSource Cancellation { get; set; }

        public bool IsCancelled => Cancellation?.IsCancellationRequested ?? false;

        protected CurrentApplication _currentApp =>
            ServiceLocator.GetService<CurrentApplication>();

        public void Run()
        {
            Cancellation = new CancellationTokenSource();
            Instance.RunWorkerAsync();
        }

        public void Cancel()
        {
            Cancellation?.Cancel();
            Instance.CancelAsync();
        }

        /// <summary>
        /// The action runs when the current run is cancelled.
        /// </summary>
        public void Register(Action onCancel)
        {
            Cancellation.Token.Register(onCancel);
        }

        protected virtual void CheckCancel()
        {
            Cancellation.Token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// A job's result tells success as true.
        /// </summary>
        public bool IsSuccess(object result)
        {
            return result is true;
        }

        protected abstract void OnWork(object sender, DoWorkEventArgs e);

        protected virtual void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        protected virtual void OnAfterWork(object sender, RunWorkerCompletedEventArgs e)
        {
        }
    }
}
