/*
 * Fetches a remote text resource over HTTP and splits it into non-empty lines. Any failure is
 * logged and swallowed, so callers get null instead of an exception.
 */
using Talritra;
using System;
using Exception = System.Exception;
using System.Net;

namespace Brivavel.Most.Web
{
    public static class CDN
    {
        public static class Information
        {
            public const string Url = "http://iam.gcdn.co/info";

            public static string[] Load()
            {
                // Stays null when the body is empty or the request throws, so callers must check
                // for null as well as for an empty array.
                string[] data = null;

                try
                {
                    using (var client = new WebClient())
                    {
                        var content = client.DownloadString(Url);

                        if (!string.IsNullOrEmpty(content))
                        {
                            data = content.Split(Resources.BreakLines, StringSplitOptions.RemoveEmptyEntries);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                return data;
            }
        }
    }
}
