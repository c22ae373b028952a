/*
 * Holds the progress and status of a background job. The worker thread writes it and the UI
 * listens for changes. IsProlonged, Path and the Progress values guard their fields with
 * lock(this) and raise their change events outside the lock, through the dispatcher of the current
 * WPF application. When there is no current application, these events are not raised. Two Progress
 * counters track overall work and downloaded bytes, each as a total, a finished amount and an
 * amount in progress. Clear and Reset prepare the model for a new run.
 */
using System;
using System.Windows;
using Resource = Talritra.Resources;

namespace Brivavel.Most.Background
{
    public class Model
    {
        private bool isProlonged;
        private string path;
        private bool isCancelled;

        public event EventHandler<bool> IsProlongedChanged;
        public bool IsProlonged
        {
            get
            {
                lock ( this )
                {
                    return isProlonged;
                }
            }
            set
            {
                var isChanged = false;

                lock ( this )
                {
                    if ( isProlonged != value )
                    {
                        isChanged = true;
                        isProlonged = value;
                    }
                }
                // The event fires only on a real change. Dispatcher.Invoke raises it on the UI
                // thread and makes the setter wait for the handlers.
                if ( isChanged )
                {
                    System.Windows.Application.Current?.Dispatcher.Invoke( () =>
                    {
                        IsProlongedChanged?.Invoke( this, value );
                    } );
                }
            }
        }

        public string Name { get; set; }

        public event EventHandler<string> PathChanged;
        public string Path
        {
            get
            {
                lock ( this )
                {
                    return path;
                }
            }
            set
            {
                var isChanged = false;

                lock ( this )
                {
                    if ( path != value )
                    {
                        isChanged = true;
                        path = value;
                    }
                }
                if ( isChanged )
                {
                    System.Windows.Application.Current?.Dispatcher.Invoke( () =>
                    {
                        PathChanged?.Invoke( this, value );
                    } );
                }
            }
        }

        public event EventHandler<bool> IsCancelledChanged;
        /// <summary>
        /// Unlike the locked properties, IsCancelled raises its event directly on the thread that
        /// sets it, without the dispatcher.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return isCancelled;
            }
            set
            {
                if ( isCancelled != value )
                {
                    isCancelled = value;
                    IsCancelledChanged?.Invoke( this, value );
                }
            }
        }

        public Exception Error;
        public bool IsInternetError
        {
            get
            {
                // Computed from Error on each read, so it follows Error as soon as Error is
                // replaced.
                return Talritra.Exception.Reason.Web.IsConnectionException( Error );
            }
        }
        public bool IsCancelledByUser
        {
            get
            {
                return IsCancelled;
            }
        }

        public Progress Common = new Progress();
        public Progress Download = new Progress();

        public void Clear()
        {
            // These flags are written to their fields directly, so IsProlongedChanged and
            // IsCancelledChanged do not fire here. Path goes through its setter and does raise
            // PathChanged.
            isProlonged = isCancelled = false;

            Name = Path = string.Empty;
            Error = null;
            Reset( 0, 0 );
        }

        public void Reset( long commonTotal, long downloadTotal )
        {
            Common.Reset( commonTotal );
            Download.Reset( downloadTotal );
        }

        public class Progress
        {
            private long total;
            private long processing;
            private long processed;

            public event EventHandler<long> TotalChanged;
            public long Total
            {
                get
                {
                    lock ( this )
                    {
                        return total;
                    }
                }

                set
                {
                    var isChanged = false;

                    lock ( this )
                    {
                        if ( total != value )
                        {
                            isChanged = true;
                            total = value;
                        }
                    }
                    if ( isChanged )
                    {
                        // BeginInvoke at Background priority queues the event without waiting, so
                        // frequent updates do not hold up the worker. A handler may read a newer
                        // value than the one it was passed.
                        System.Windows.Application.Current?.Dispatcher.BeginInvoke( new Action( () =>
                        {
                            TotalChanged?.Invoke( this, value );
                        } ), System.Windows.Threading.DispatcherPriority.Background );
                    }
                }
            }

            public event EventHandler<long> ProcessingChanged;
            public long Processing
            {
                get
                {
                    lock ( this )
                    {
                        return processing;
                    }
                }
                set
                {
                    var isChanged = false;

                    lock ( this )
                    {
                        if ( processing != value )
                        {
                            isChanged = true;
                            processing = value;
                        }
                    }
                    if ( isChanged )
                    {
                        System.Windows.Application.Current?.Dispatcher.BeginInvoke( new Action( () =>
                        {
                            ProcessingChanged?.Invoke( this, value );
                        } ), System.Windows.Threading.DispatcherPriority.Background );
                    }
                }
            }

            public event EventHandler<long> ProcessedChanged;
            public long Processed
            {
                get
                {
                    lock ( this )
                    {
                        return processed;
                    }
                }
                set
                {
                    var isChanged = false;

                    lock ( this )
                    {
                        if ( processed != value )
                        {
                            // A change to Processed clears Processing and caps the stored value at
                            // Total. With Total 500, setting 700 stores 500.
                            isChanged = true;
                            processing = 0;
                            processed = value > total ? total : value;
                        }
                    }
                    if ( isChanged )
                    {
                        // Invoke waits for the UI and also tells listeners that Processing is now
                        // 0.
                        System.Windows.Application.Current?.Dispatcher.Invoke( () =>
                        {
                            ProcessedChanged?.Invoke( this, value );
                            ProcessingChanged?.Invoke( this, 0 );
                        } );
                    }
                }
            }

            public void Reset( long total )
            {
                // Processing and Processed are zeroed before Total changes, so the cap in
                // Processed uses the old total. Any non-negative total lets 0 through.
                Processing = Processed = 0;
                Total = total;
            }
        }
    }
}
