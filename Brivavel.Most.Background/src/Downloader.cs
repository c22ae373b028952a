/*
 * Base class for background jobs that run engine transactions against the raw storage cache while
 * they publish progress to a shared Background.Model. Run stores the model and starts the worker.
 * Subclasses call Execute from their work step, and OnAfterWork drops the model when the job ends.
 * Execute locks the cache and sizes both progress counters. It then lets BulkDownloadAsync run
 * every Load transaction at the same time and afterwards runs the rest one after another.
 * CheckCancel throws CancelledByUser when either the model or the worker is cancelled, so callers
 * stop at their next check.
 */
using Talritra;
using static Talritra.AppLogger;
using Talritra.Application.Background;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Configuration;
using Brivavel.Most.Configuration.Storage.Raw;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Transactions = Brivavel.Most.Engine.Model.Transactions;

namespace Brivavel.Most.Background
{
    public abstract class Downloader : Worker
    {
        protected Model Model { get; set; }

        public Downloader( string name ) :
            base( name )
        {}

        public virtual void Run( Model model )
        {
            this.Model = model;

            base.Run();
        }

        protected void Execute( Transactions transactions, bool lockStorageRequired = true )
        {
            // When locking is required and Lock fails, the throw comes before the try, so nothing
            // runs and no unlock is attempted.
            if( lockStorageRequired && !Configuration.Storage.Raw.Storage.Cache.Locker.Lock() )
            { 
                throw new CannotLockCache(); 
            }

            try
            {
                // Totals are taken from the whole set, so the Load transactions run in bulk count
                // toward the same bars as the rest.
                Model.Reset( transactions.Size, transactions.DownloadSize );

                // Result blocks until every Load transaction has finished. The sequence it returns
                // holds only the remaining transactions, which run one at a time here.
                foreach( var transaction in BulkDownloadAsync( transactions ).Result )
                {
                    try
                    {
                        CheckCancel();

                        Model.Name = transaction.ModificationName;
                        Model.Path = transaction.Path;

                        transaction.ProgressChanged += OnTransactionProgressChanged;
                        transaction.Execute().Wait();

                        // Raising Processed also zeroes Processing, so the running figure of this
                        // transaction gives way to the finished sum.
                        Model.Common.Processed += transaction.Size;
                        Model.Download.Processed += transaction.DownloadSize;
                    }
                    finally
                    {
                        transaction.ProgressChanged -= OnTransactionProgressChanged;
                    }
                }
            }
            finally
            {
                // Runs on every exit once the cache was locked, after a failure as well.
                if( lockStorageRequired && !Configuration.Storage.Raw.Storage.Cache.Locker.Unlock() )
                { 
                    throw new CannotUnlockCache(); 
                }
            }
        }

        private async Task<IEnumerable<Transaction>> BulkDownloadAsync( Transactions transactions )
        {
            var loadTransactions = transactions.Where( t => t is Load );
            var processed = (long)0;
            var downloaded = (long)0;

            var tasks = new List<Task>();
            // At most ProcessorCount * 2 downloads run at once. On 8 processors that is 16, and
            // the 17th waits for a released slot.
            using( var semaphore = new SemaphoreSlim( Environment.ProcessorCount * 2 ) )
            {
                try
                {
                    foreach( var transaction in loadTransactions )
                    {
                        // The wait observes the worker's cancellation token, so a cancel throws
                        // here before the next download starts.
                        await semaphore.WaitAsync( Cancellation.Token ).ConfigureAwait( false );

                        transaction.ProgressChanged += OnTransactionBulkProgressChanged;

                        tasks.Add( transaction.Execute()
                            .ContinueWith( t =>
                            {
                                Model.Name = transaction.ModificationName;
                                Model.Path = transaction.Path;

                                transaction.ProgressChanged -= OnTransactionBulkProgressChanged;
                                // Sizes are summed with Interlocked because the continuations run
                                // concurrently. The sums reach the model only once, after all
                                // tasks have ended.
                                Interlocked.Add( ref processed, transaction.Size );
                                Interlocked.Add( ref downloaded, transaction.DownloadSize );

                                semaphore.Release();

                                // A failed or cancelled download fails the whole step.
                                t.GetAwaiter().GetResult();
                            } ) );
                    }
                }
                finally
                {
                    // Started downloads end before their slots are disposed, also after a cancel
                    // while waiting for a slot.
                    await Task.WhenAll( tasks ).ConfigureAwait( false );
                }
            }

            Model.Common.Processed += processed;
            Model.Download.Processed += downloaded;

            // Except drops the Load transactions, which have already run here, and leaves the rest
            // for Execute.
            return transactions.Except( loadTransactions );
        }

        protected override void OnAfterWork( object sender, RunWorkerCompletedEventArgs e )
        {
            base.OnAfterWork( sender, e );

            // Cleared after the base handler, so the worker holds no model between runs.
            this.Model = null;
        }

        private void OnTransactionBulkProgressChanged( long bytesProcessed, long bytesDownloaded, long totalBytes )
        {
            // Reported values are added rather than assigned, so progress from concurrent
            // downloads adds up on the shared counters.
            Model.Common.Processing += bytesProcessed;
            Model.Download.Processing += bytesDownloaded;
        }

        private void OnTransactionProgressChanged( long bytesProcessed, long bytesDownloaded, long totalBytes )
        {
            // Replaces the running value with this transaction's own figure, capped at totalBytes.
            // A report of 120 bytes with a total of 100 shows 100.
            Model.Common.Processing = Math.Min( bytesProcessed, totalBytes );
            Model.Download.Processing = Math.Min( bytesDownloaded, totalBytes );
        }

        protected override void CheckCancel()
        {
            if( Model.IsCancelled || IsCancelled )
            {
                throw new CancelledByUser();
            }
        }
    }
}
