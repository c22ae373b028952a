/*
 * Serves the files under the stubs/host folder over HTTP on a free loopback port, for the tests
 * that download from the host. The constructor picks the port, starts the listener and leaves
 * Serve running in the background until Dispose closes the listener. Setting Missing makes every
 * request for that file name fail with 404 from then on.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Brivavel.Most.Tests.Engine
{
    /// <summary>
    /// Serves the modifications host's stand-in (stubs/host) on 127.0.0.1, leaving out the files
    /// named in Missing.
    /// </summary>
    public sealed class HostFolder : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;

        public HostFolder([CallerFilePath] string source = null)
        {
            // CallerFilePath fills in this source file's path at compile time, so the stub folder
            // is found relative to the source tree rather than the build output.
            root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "..", "stubs", "host"));
            // Port 0 asks the OS for a free port, which is read and released so the HttpListener
            // can bind to it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; }

        public string Missing { get; set; }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                string file = Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/'));
                // A path ending in "/" followed by Missing is answered like an absent file.
                if (File.Exists(file) && !file.EndsWith("/" + Missing))
                {
                    byte[] content = File.ReadAllBytes(file);
                    context.Response.OutputStream.Write(content, 0, content.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                // Closing the response sends it, whether it carries content or the 404.
                context.Response.Close();
            }
        }
    }
}
