/*
 * Probes each URL with a bare request and records its response headers in a Files map keyed by
 * URL. The default list comes from Factory.
 */
using Brivavel.Most.Web.Model;
using Talritra;
using System;
using Exception = System.Exception;
using System.Collections.Specialized;
using System.Net;

namespace Brivavel.Most.Web
{
    public static class WGET
    {
        public static Files Load() => Load(Factory.WGET.Default.Generate());

        public static Files Load(string[] urls)
        {
            var files = new Files();

            // A failed URL is logged and left out; the others are still read.
            foreach (var url in urls)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        // The body is opened and closed unread, because only the headers are
                        // needed, and they are available once OpenRead returns.
                        using (var stream = client.OpenRead(url))
                        { }

                        // Copies the headers into a new collection so they stay readable after the
                        // client is disposed.
                        files[url] = new NameValueCollection(client.ResponseHeaders);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }

            return files;
        }
    }
}
