using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Talritra.Factory
{
    /// <summary>
    /// Preview videos kept in a local cache folder, one file per address.
    /// </summary>
    public static class Video
    {
        /// <summary>
        /// Returns the cached file of the address, downloading it first when the cache lacks it.
        /// Progress gets the percentage done. A failed or cancelled download leaves no file.
        /// </summary>
        public static async Task<string> GetVideoAsync(string url, string folder, IProgress<double> progress, CancellationToken token)
        {
            string path = System.IO.Path.Combine(folder, Name(url));
            if (System.IO.File.Exists(path))
            {
                return path;
            }

            string temporary = path + ".download";
            WebRequest request = WebRequest.Create(url);
            try
            {
                using (token.Register(request.Abort))
                using (WebResponse response = await request.GetResponseAsync())
                using (Stream source = response.GetResponseStream())
                using (Stream target = new FileStream(Storage.File.CreateDirectory(temporary), FileMode.Create))
                {
                    long total = response.ContentLength;
                    long done = 0;
                    byte[] buffer = new byte[81920];
                    int count;
                    while ((count = await source.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                    {
                        await target.WriteAsync(buffer, 0, count, token);
                        done += count;
                        if (total > 0)
                        {
                            progress?.Report(done * 100.0 / total);
                        }
                    }
                }
                token.ThrowIfCancellationRequested();
                Storage.File.Rename(temporary, path);
                return path;
            }
            finally
            {
                Storage.File.Remove(temporary);
            }
        }

        /// <summary>
        /// The MD5 of the address in hex, with the extension of its path.
        /// </summary>
        private static string Name(string url)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
                return BitConverter.ToString(hash).Replace("-", string.Empty) + System.IO.Path.GetExtension(new Uri(url).AbsolutePath);
            }
        }
    }
}
