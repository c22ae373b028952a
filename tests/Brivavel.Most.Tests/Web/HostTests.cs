using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Brivavel.Most.Web;
using Talritra;
using Xunit;

namespace Brivavel.Most.Tests.Web
{
    /// <summary>
    /// The modifications host, served by an HttpListener on this machine.
    /// </summary>
    [Collection("Global state")]
    public class HostTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> files = new Dictionary<string, string>();
        private readonly string url;

        public HostTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(Serve);

            files["/Most.xml"] = "<Most><Configurations>"
                + "<Configuration Version=\"0.9.0\"><Setup Url=\"" + url + "old/Setup.exe\" Size=\"1\" /><Cache Url=\"" + url + "old\" /></Configuration>"
                + "<Configuration Available=\"false\" Version=\"1.0.0\"><Setup Version=\"1.0.1\" Url=\"" + url + "setup/Setup.exe\" Size=\"4\" /><Cache Url=\"" + url + "cache\" /></Configuration>"
                + "</Configurations></Most>";
            files["/cache/.Configurations"] = "<Configurations><Configuration Version=\"1.0.0\" Transactions=\"1\"><Releases /></Configuration></Configurations>";
            files["/cache/1.0.0/.Transactions"] = "<Configuration Version=\"1.0.0\"><Transactions><Load Timestamp=\"2024-01-01T00:00:00\" Size=\"20\">mods/a.zip</Load></Transactions></Configuration>";

            Host.Cache.Url = string.Empty;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                if (files.TryGetValue(context.Request.Url.AbsolutePath, out string text))
                {
                    byte[] content = Encoding.UTF8.GetBytes(text);
                    context.Response.OutputStream.Write(content, 0, content.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        [Fact]
        public void ManifestConfigurationsAndTransactionsComeFromTheHost()
        {
            Host.Initialize(null, url + "Most.xml", "1.0.0");
            using (WebClient client = new WebClient())
            {
                var manifest = Host.Root.Load(client);
                Host.Cache.Url = Host.Select(manifest, Host.Root.PreferredVersion).Cache.Url;
                var configurations = Brivavel.Most.Web.Configurations.Load(client);
                var transactions = Brivavel.Most.Web.Transactions.Load(client, configurations);

                Assert.Equal(url + "cache", Host.Cache.Url);
                Assert.Equal("1.0.0", Assert.Single(configurations).Version);
                Assert.Equal("mods/a.zip", Assert.Single(Assert.Single(transactions)).Path);
            }
        }

        [Fact]
        public void FileTheHostLacksFailsWithItsAddress()
        {
            Host.Initialize(url + "cache", null, null);
            using (WebClient client = new WebClient())
            {
                var error = Assert.Throws<CannotDownloadFile>(() => Brivavel.Most.Web.Transactions.Load(client, "2.0.0"));

                Assert.Contains(url + "cache", error.Message);
                Assert.IsType<WebException>(error.InnerException);
            }
        }
    }
}
