/*
 * Checks the Web layer's downloads against a local HostFolder reached through host.Url. One test
 * reads the manifest at Most.xml, then the configurations list and its single transaction list,
 * and checks every listed size against the bytes actually downloaded. Another test checks that a
 * version the host lacks fails with CannotDownloadFile, which names the URL and wraps the
 * WebException.
 */
using System;
using System.Linq;
using System.Net;
using Brivavel.Most.Tests.Engine;
using Brivavel.Most.Web;
using Talritra;
using Xunit;

namespace Brivavel.Most.Tests.Web
{
    /// <summary>
    /// The modifications host's stand-in (stubs/host, as shipped), served on this machine.
    /// </summary>
    [Collection("Global state")]
    public class HostTests : IDisposable
    {
        private readonly HostFolder host = new HostFolder();

        public HostTests()
        {
            // Host.Cache.Url is static, so each test clears it before running.
            Host.Cache.Url = string.Empty;
        }

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void ManifestConfigurationsAndTransactionsComeFromTheHost()
        {
            // The first Initialize gives only the manifest URL and a version; the second gives
            // only the base URL, for loading configurations and transactions.
            Host.Initialize(null, host.Url + "/Most.xml", "1.0.0.0");
            using (WebClient client = new WebClient())
            {
                var configuration = Host.Select(Host.Root.Load(client), Host.Root.PreferredVersion);
                Host.Initialize(host.Url, null, null);
                var configurations = Brivavel.Most.Web.Configurations.Load(client);
                var transactions = Assert.Single(Brivavel.Most.Web.Transactions.Load(client, configurations));

                Assert.Equal("1.0.0.0", configuration.Version);
                Assert.Equal("1.0.0.0", Assert.Single(configurations).Version);
                Assert.Contains("hud.zip", transactions.Select(transaction => transaction.Path));
                // Every listed Size must equal the length of the bytes downloaded from the version
                // folder.
                Assert.All(transactions, transaction => Assert.Equal(client.DownloadData(Host.Combine("1.0.0.0", transaction.Path)).Length, transaction.Size));
            }
        }

        [Fact]
        public void FileTheHostLacksFailsWithItsAddress()
        {
            Host.Initialize(host.Url, null, null);
            using (WebClient client = new WebClient())
            {
                // Version 2.0.0 is not hosted, so loading it must fail.
                var error = Assert.Throws<CannotDownloadFile>(() => Brivavel.Most.Web.Transactions.Load(client, "2.0.0"));

                Assert.Contains(host.Url, error.Message);
                Assert.IsType<WebException>(error.InnerException);
            }
        }
    }
}
