/*
 * Base for a unit of work run as a task. It holds an identity, sizes and a cancellation token, and
 * subclasses raise the progress event through OnProgressChanged.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Engine.Model
{
    public abstract class Transaction
    {
        public delegate void ProgressChangedEventHandler(
          long bytesProcessed,
          long bytesDownloaded,
          long totalBytes
        );

        public string ModificationName { get; set; }

        public int Id { get; set; }

        public string Path { get; set; }

        public long DownloadSize { get; set; }

        public long Size { get; set; }

        public CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// An Id of 0 or less gives no prefix; Id 7 gives "(7) ".
        /// </summary>
        protected string IdMessage => Id > 0 ? $"({Id}) " : string.Empty;

        public event ProgressChangedEventHandler ProgressChanged;

        protected void OnProgressChanged(long bytesProcessed, long bytesDownloaded, long totalBytes)
        {
            // With no subscribers nothing is raised.
            ProgressChanged?.Invoke(bytesProcessed, bytesDownloaded, totalBytes);
        }

        public abstract Task Execute();
    }
}
