/*
 * Fetches the ".Transactions" file stored under each configuration's version folder on the cache
 * host. The synchronous path downloads each file into memory and deserializes it; the asynchronous
 * path saves each into the local cache and deserializes from there. Both walk the configurations
 * in order and stop at the first failure. A null result becomes TransactionsBroken for that
 * version.
 */
using Brivavel.Most.Configuration;
using Brivavel.Most.Configuration.Storage.Raw;
using Talritra;
using System;
using Exception = System.Exception;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Cache = Brivavel.Most.Configuration.Storage.Raw.Storage.Cache;
using Raw = Brivavel.Most.Configuration.Model.Raw;
using RawStorage = Brivavel.Most.Configuration.Storage.Raw;

namespace Brivavel.Most.Web
{
    public static class Transactions
    {
        private const string Filename = ".Transactions";

        public static Raw.Transactions Load(WebClient host, string version)
        {
            // The URL is the cache URL, then the version folder, then the file name; for example,
            // version "1.2" gives ".../1.2/.Transactions".
            var url = Host.Combine(version, Filename);

            try
            {
                var content = host.DownloadData(url);

                Raw.Transactions transactions = null;
                using (Stream stream = new MemoryStream(content))
                {
                    transactions = RawStorage.Transactions.Deserialize(stream);
                }

                return transactions;
            }
            catch (Exception ex)
            {
                // Download and deserialization errors are both wrapped here, so this method
                // surfaces CannotDownloadFile, never TransactionsBroken.
                throw new CannotDownloadFile(url, ex);
            }
        }

        public static List<Raw.Transactions> Load(WebClient host, Raw.Configurations configurations)
        {
            var transactions = new List<Raw.Transactions>();
            // No partial list is returned: an exception for any version discards the entries
            // already loaded.
            foreach (var configuration in configurations)
            {
                var transaction = Load(host, configuration.Version);

                if (transaction == null)
                {
                    throw new TransactionsBroken(configuration.Version, null);
                }

                transactions.Add(transaction);
            }
            return transactions;
        }

        /// <summary>
        /// асинхронный метод загрузки и десериализации ".Transactions" для каждой конфигурации
        /// </summary>
        public static async Task<List<Raw.Transactions>> DownloadAsync(Raw.Configurations configurations, CancellationToken token)
        {
            var transactions = new List<Raw.Transactions>();
            foreach (var configuration in configurations)
            {
                // Downloads run one at a time; the next starts only after the previous file is
                // saved and parsed.
                await DownloadAsync(configuration.Version, token);

                // Reads back the file just saved under the version folder, so it must follow the
                // download.
                var transaction = RawStorage.Transactions.Deserialize(configuration.Version);

                if (transaction == null)
                {
                    throw new TransactionsBroken(configuration.Version, null);
                }

                transactions.Add(transaction);
            }
            return transactions;
        }

        private static async Task DownloadAsync(string version, CancellationToken token)
        {
            var url = Host.Combine(version, Filename);

            try
            {
                // The local relative path mirrors the URL layout: version folder, then file name.
                string relativePath =  Talritra.Factory.Path.Combine(version, Filename);

                // The stale copy is removed first, and Hide is skipped whenever an exception is
                // rethrown as CannotDownloadFile.
                Cache.File.Remove(relativePath);

                var localPath = Cache.File.CreateDirectory(relativePath);

                Logger.Log($"Load '{url}'");

                await Talritra.Factory.Http.DownloadFileTransactionAsync(url, localPath, null, token);

                Cache.File.Hide(relativePath);
            }
            catch (Exception ex)
            {
                throw new CannotDownloadFile(url, ex);
            }
        }
    }
}
