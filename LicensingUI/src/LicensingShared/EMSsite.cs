/*
 * Sends single blocking XML requests to the license server. HttpGet, HttpPost and HttpPatch each
 * create a new HttpClient, set it up through InitializeClient, run the request on a thread-pool
 * task and wait for the result. A successful body is parsed into an XDocument, an empty one gives
 * null, and a failure status throws HttpEx with the status code and the server's text. The calls
 * share nothing but the fixed timeout, so they can be made in any order.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace LicensingShared {
    internal class EMSsite {
        public XDocument HttpPost(UriBuilder url, string pkid, string postBody = "") {
            using (var httpClient = new HttpClient()) {
                InitializeClient(pkid, httpClient);
                // A null or empty postBody sends the POST with no content at all, not an empty
                // text/xml body.
                StringContent httpContent = string.IsNullOrEmpty(postBody) ? null : new StringContent(postBody, Encoding.UTF8, "text/xml");
                // The request runs inside Task.Run so its inner .Result waits block a pool thread,
                // not the caller's context. GetAwaiter().GetResult() lets HttpEx surface
                // unwrapped, while timeouts or connection failures from the inner .Result calls
                // arrive as AggregateException.
                return Task<XDocument>.Run(delegate {
                    using (var response = httpClient.PostAsync(url.ToString(), httpContent).Result) {
                        // The body is read before the status check so a failure message can
                        // include the server's own explanation.
                        string msg = response.Content.ReadAsStringAsync().Result;   // Needed as the response will dispose after leaving this scope!
                        if (response.IsSuccessStatusCode) {
                            using (var content = response.Content) {
                                string doc = content.ReadAsStringAsync().Result;
                                // A success with no body, such as a 204, returns null, so callers
                                // must check for null before using the document.
                                if (string.IsNullOrEmpty(doc))
                                    return null;
                                return XDocument.Parse(doc);
                            }
                        } else {
                            // With a 404 and body "bad key", the message reads "Unable to POST to
                            // license server due to (NotFound): Not Found, bad key".
                            throw new HttpEx("Unable to POST to license server due to ("
                                + response.StatusCode.ToString() + "): " + response.ReasonPhrase
                                + ", " + msg, response.StatusCode);
                        }
                    }
                }).GetAwaiter().GetResult();
            }
        }

        public XDocument HttpGet(UriBuilder url, string pkid) {
            // docs for HttpClient class: https://docs.microsoft.com/en-us/dotnet/api/system.net.http.httpclient
            using (var httpClient = new HttpClient()) {
                InitializeClient(pkid, httpClient);
                return Task<XDocument>.Run(delegate {
                    using (var response = httpClient.GetAsync(url.ToString()).Result) {
                        string msg = response.Content.ReadAsStringAsync().Result;  // Needed as the response will dispose after leaving this scope!
                        if (response.IsSuccessStatusCode) {
                            using (var content = response.Content) {
                                string doc = content.ReadAsStringAsync().Result;
                                if (string.IsNullOrEmpty(doc))
                                    return null;
                                return XDocument.Parse(doc);
                            }
                        } else {
                            throw new HttpEx("Unable to GET from license server due to ("
                                + response.StatusCode.ToString() + "): " + response.ReasonPhrase + ", " + msg, response.StatusCode);
                        }
                    }
                }).GetAwaiter().GetResult();
            }
        }

        public XDocument HttpPatch(UriBuilder url, string pkid, string postBody = "") {
            using (var httpClient = new HttpClient()) {
                InitializeClient(pkid, httpClient);
                StringContent httpContent = string.IsNullOrEmpty(postBody) ? null : new StringContent(postBody, Encoding.UTF8, "text/xml");
                return Task<XDocument>.Run(delegate {
                    // PATCH is sent through SendAsync with a request built by hand, and its
                    // content may be null as with POST.
                    HttpRequestMessage patchRequest = new HttpRequestMessage(new HttpMethod("PATCH"), url.ToString()) { Content = httpContent };
                    using (var response = httpClient.SendAsync(patchRequest).Result) {
                        string msg = response.Content.ReadAsStringAsync().Result; // Needed as the response will dispose after leaving this scope!
                        if (response.IsSuccessStatusCode) {
                            using (var content = response.Content) {
                                string doc = content.ReadAsStringAsync().Result;
                                if (string.IsNullOrEmpty(doc))
                                    return null;
                                return XDocument.Parse(doc);
                            }
                        } else {
                            throw new HttpEx("Unable to PATCH to license server due to ("
                                + response.StatusCode.ToString() + "): " + response.ReasonPhrase + ", " + msg, response.StatusCode);
                        }
                    }
                }).GetAwaiter().GetResult();
            }
        }

        [Serializable]
        public class HttpEx : Exception {
            public HttpStatusCode ExceptionCode { get; private set; }
            public HttpEx() { }
            /// <summary>
            /// Only this constructor sets ExceptionCode; the parameterless one leaves it at 0.
            /// </summary>
            public HttpEx(string message, HttpStatusCode statusCode) : base(message) { ExceptionCode = statusCode; }
            protected HttpEx(SerializationInfo info, StreamingContext context) : base(info, context) { }
            public override void GetObjectData(SerializationInfo info, StreamingContext context) { base.GetObjectData(info, context); }
        }

        /// <summary>
        /// Shared by all three request methods through InitializeClient.
        /// </summary>
        private static readonly TimeSpan tenSeconds = TimeSpan.FromSeconds(10);

        private static void InitializeClient(string pkid, HttpClient httpClient) {
            httpClient.Timeout = tenSeconds;
            // Every successful body goes through XDocument.Parse, which throws if the text is not
            // XML, so the server is asked for XML.
            httpClient.DefaultRequestHeaders.Add("Accept", "application/xml");
            // With no pkid the request is sent without an Authorization header.
            if (!string.IsNullOrEmpty(pkid)) {
                // Basic credentials take "pkId" as the user name and the product key as the
                // password: for a pkid of abc, the text "pkId:abc" is Base64-encoded.
                string encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("pkId:{0}", pkid)));
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", encoded);
            }
        }
    }
}
