/*
 * Reports whether a URL can be opened for reading, through a WebClient whose requests get a
 * timeout and optionally a proxy; any failure while opening yields false.
 */
using System;
using System.Net;
using System.Net.Cache;

namespace Utility
{
    public static class Connectivity
    {
        public static bool CheckForActiveInternetConnection(string url, bool proxyEnabled, string proxyAddress, ushort? proxyPort, int timeout = 10)
        {
            // Checked before the try block, so this exception reaches the caller instead of
            // becoming false.
            if ((proxyPort == null) && proxyEnabled)
            {
                throw new ArgumentException(Strings.ProxyNullWhileUserDemandsProxy);
            }

            try
            {
                // The timeout is in seconds: the default 10 becomes 10000 ms, set on each request
                // by GetWebRequest.
                using (var webClient = new CustomWebClient(timeout * 1000))
                {
                    if (proxyEnabled)
                    {
                        var proxy = new WebProxy(proxyAddress, proxyPort.Value);
                        webClient.Proxy = proxy;
                    }

                    // Bypassing the cache keeps a cached response from counting as a live
                    // connection.
                    webClient.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
                    using (webClient.OpenRead(url))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    internal class CustomWebClient : WebClient
    {
        private readonly int _timeout;

        internal CustomWebClient(int timeout)
        {
            _timeout = timeout;
        }

        /// <summary>
        /// Applies the stored timeout to every request this client creates.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);

            if (request != null)
            {
                request.Timeout = _timeout;
            }

            return request;
        }
    }
}
