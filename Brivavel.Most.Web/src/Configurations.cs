/*
 * Gets the ".Configurations" file from the cache host. Load reads it into memory and deserializes
 * it, and DownloadAsync saves it into the local cache. Both build the URL from Host's cache URL,
 * so Host must be initialized and loaded first. Both report failure as CannotDownloadFile carrying
 * that URL.
 */
using Brivavel.Most.Configuration.Storage.Raw;
using Talritra;
using System;
using Exception = System.Exception;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Cache = Brivavel.Most.Configuration.Storage.Raw.Storage.Cache;
using Raw = Brivavel.Most.Configuration.Model.Raw;
using RawStorage = Brivavel.Most.Configuration.Storage.Raw;

namespace Brivavel.Most.Web
{
    public static class Configurations
    {
        private const string Filename = ".Configurations";

        public static string Url => Host.Combine(Filename);

        public static Raw.Configurations Load(WebClient host)
        {
            // Same value as Url, taken at call time, so a later change of the cache URL is picked
            // up.
            var url = Host.Combine(Filename);

            byte[] content = null;

            try
            {
                content = host.DownloadData(url);

                Raw.Configurations configurations = null;

                using (Stream stream = new MemoryStream(content))
                {
                    configurations = (Raw.Configurations)RawStorage.Configurations.Serializer.Deserialize(stream);
                }

                return configurations;
            }
            catch (Exception ex)
            {
                // content holds bytes only when the download succeeded and deserialization failed;
                // those raw bytes are logged with the client's encoding.
                Logger.Log(content, host.Encoding);

                throw new CannotDownloadFile(url, ex);
            }
        }

        /// <summary>
        /// асинхронный метод загрузки конфигурации ".Configurations" в локальный кэш
        /// </summary>
        public static async Task DownloadAsync(CancellationToken token)
        {
            var url = Url;

            try
            {
                // The old cached copy is removed first, and Hide runs only after the download
                // completes, so it is skipped when any exception is rethrown below.
                Cache.File.Remove(Filename);
                var localPath = Cache.File.CreateDirectory(Filename);

                Logger.Log($"Load '{url}'");

                await Talritra.Factory.Http.DownloadFileTransactionAsync(url, localPath, null, token);

                Cache.File.Hide(Filename);
            }
            catch (Exception ex)
            {
                throw new CannotDownloadFile(url, ex);
            }
        }
    }
}
