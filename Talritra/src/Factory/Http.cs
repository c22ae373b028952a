using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Talritra.Factory
{
    public static class Http
    {
        /// <summary>
        /// Downloads into a temporary file beside the target and moves it into place only when the
        /// download is complete, so a failed or cancelled download leaves the target as it was.
        /// Progress gets the byte count of each chunk read.
        /// </summary>
        public static async Task DownloadFileTransactionAsync(string url, string path, IProgress<int> progress, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            string temporary = path + ".download";
            WebRequest request = WebRequest.Create(url);
            try
            {
                using (token.Register(request.Abort))
                using (WebResponse response = await request.GetResponseAsync())
                using (Stream source = response.GetResponseStream())
                using (Stream target = new FileStream(Storage.File.CreateDirectory(temporary), FileMode.Create))
                {
                    byte[] buffer = new byte[81920];
                    int count;
                    while ((count = await source.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                    {
                        await target.WriteAsync(buffer, 0, count, token);
                        progress?.Report(count);
                    }
                }
                token.ThrowIfCancellationRequested();
                Storage.File.Rename(temporary, path);
            }
            finally
            {
                Storage.File.Remove(temporary);
            }
        }
    }
}
