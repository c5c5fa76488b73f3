/*
 * Wraps one HttpClient and its cookie-enabled handler so callers can fetch text or bytes
 * synchronously while changing the default request headers sent with every request. A
 * reader-writer lock guards those headers and the two backing fields. Downloads and header reads
 * take the read lock; Referer, User-Agent and bulk header changes take the write lock. Cookies set
 * by responses stay in the handler's container and go out with later requests. Each download
 * blocks the calling thread until the response arrives.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AltScript {
    class CHttpClient : IDisposable {
        private HttpClientHandler clientHandler = new HttpClientHandler() { UseCookies = true };
        private HttpClient client;
        /// <summary>
        /// Downloads hold the read lock only while the request is being started, so a header change
        /// waits for that start but not for the transfer to finish.
        /// </summary>
        private ReaderWriterLockSlim lockClient = new ReaderWriterLockSlim();
        /// <summary>
        /// DownloadString decodes with this encoding only when the body has no byte order mark,
        /// because BOM detection is turned on.
        /// </summary>
        public Encoding Encoding = Encoding.UTF8;

        private string FReferer = "";
        private string FUserAgent = "";

        public string Referer {
            get {
                try {
                    lockClient.EnterReadLock();
                    return FReferer;
                } finally {
                    lockClient.ExitReadLock();
                }
            }
            set {
                try {
                    lockClient.EnterWriteLock();
                    FReferer = value;
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Referer", FReferer);
                    // A value that is not an absolute URI makes the Uri constructor throw. The
                    // empty catch swallows that, so FReferer and the header added just above stay
                    // as set.
                    client.DefaultRequestHeaders.Referrer = new Uri(FReferer);
                } catch {
                } finally {
                    lockClient.ExitWriteLock();
                }
            }
        }

        public string UserAgent {
            get {
                try {
                    lockClient.EnterReadLock();
                    return FUserAgent;
                } finally {
                    lockClient.ExitReadLock();
                }
            }
            set {
                try {
                    lockClient.EnterWriteLock();
                    FUserAgent = value;
                    // There is no catch here, so an exception reaches the caller; the finally
                    // still releases the write lock.
                    client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", FUserAgent);
                } finally {
                    lockClient.ExitWriteLock();
                }
            }
        }

        public CookieContainer Cookie {
            get {
                // This container belongs to the handler that every request goes through, so
                // cookies collected by one download are sent with the next.
                return clientHandler.CookieContainer;
            }
        }

        public CHttpClient() {
            client = new HttpClient(clientHandler);
        }

        public void Dispose() {
            // After Dispose, every property and download would fail, because each one enters this
            // lock.
            lockClient.Dispose();
            client.Dispose();
        }

        public string DownloadString(Uri url) {
            Task<HttpResponseMessage> t;
            try {
                lockClient.EnterReadLock();
                t = client.GetAsync(url);
            } finally {
                lockClient.ExitReadLock();
            }
            // The wait runs outside the lock, so a slow response does not hold up header writers.
            // GetResult rethrows the original exception rather than an AggregateException. The
            // status code is not checked, so the body of an error response is returned as text.
            var result = t.GetAwaiter().GetResult();
            using (var stream = result.Content.ReadAsStreamAsync().GetAwaiter().GetResult()) {
                using (StreamReader reader = new StreamReader(stream, Encoding, true)) {
                    return reader.ReadToEnd();
                }
            }
        }

        public byte[] DownloadData(Uri url) {
            Task<Byte[]> t;
            try {
                lockClient.EnterReadLock();
                t = client.GetByteArrayAsync(url);
            } finally {
                lockClient.ExitReadLock();
            }
            // GetByteArrayAsync throws HttpRequestException for a non-success status, and
            // GetResult rethrows it here.
            return t.GetAwaiter().GetResult();
        }

        public Hashtable GetRequestHeaders() {
            Hashtable result = new Hashtable();
            try {
                lockClient.EnterReadLock();
                foreach (var header in client.DefaultRequestHeaders) {
                    // Each entry maps a header name to the enumerable of its values, not to a
                    // single string.
                    result.Add(header.Key, header.Value);
                }
            }
            finally {
                lockClient.ExitReadLock();
            }
            return result;
        }

        /// <summary>
        /// For each key, the existing header is removed first and then re-added only for a
        /// non-empty string or a string array. For example, {"Referer": ""} just deletes Referer. A
        /// null value throws at GetType, leaving earlier keys applied, and the finally releases the
        /// lock.
        /// </summary>
        public void SetRequestHeaders(Hashtable headers) {
            try {
                lockClient.EnterWriteLock();
                foreach (var key in headers.Keys) {
                    if (client.DefaultRequestHeaders.Contains((string)key)) {
                        client.DefaultRequestHeaders.Remove((string)key);
                    }
                    if (headers[key].GetType() == typeof(string) && ((string)headers[key]).Length > 0) {
                        client.DefaultRequestHeaders.TryAddWithoutValidation((string)key, ((string)headers[key]));
                    } else if (headers[key].GetType() == typeof(string[])) {
                        client.DefaultRequestHeaders.TryAddWithoutValidation((string)key, ((string[])headers[key]));
                    }
                }
            }
            finally {
                lockClient.ExitWriteLock();
            }
        }
    }
}
