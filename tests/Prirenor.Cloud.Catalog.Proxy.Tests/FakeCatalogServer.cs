/*
 * Runs a throwaway HTTP server on the loopback address for proxy tests. The constructor finds a
 * free port, starts an HttpListener on it and starts a background thread. For each request, Loop
 * records the method, path, body and two headers in Requests, asks the test's function for the
 * reply, and writes that reply back as JSON. Tests read what arrived through Requests or All().
 * Dispose, or the timer after 60 seconds, closes the listener; GetContext then throws and the loop
 * ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Prirenor.Cloud.Catalog.Proxy.Tests
{
    /// <summary>One request as the fake catalog server received it.</summary>
    public class Received
    {
        public string Method;
        public string PathAndQuery;
        public string Body;
        public string TransactionGuid;
        public string Authorization;
    }

    /// <summary>
    /// Stands in for the catalog server: an HttpListener on 127.0.0.1 (free port) that records each
    /// request and answers with what the test's function returns. It stops on Dispose or after 60 s.
    /// </summary>
    public sealed class FakeCatalogServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Called on the listener thread once per request, after the request has been queued: Item1
        /// is the status, Item2 the body (null sends an empty body) and Item3 the CodeError header
        /// value, or null to leave the header out.
        /// </summary>
        private readonly Func<Received, Tuple<int, string, string>> _answer;
        private readonly Timer _deadline;
        /// <summary>
        /// A concurrent queue because the listener thread adds to it while the test thread reads
        /// it; entries are in arrival order.
        /// </summary>
        public readonly ConcurrentQueue<Received> Requests = new ConcurrentQueue<Received>();
        public readonly string BaseUrl;

        /// <param name="answer">status, body and an optional CodeError header for a request</param>
        public FakeCatalogServer(Func<Received, Tuple<int, string, string>> answer)
        {
            _answer = answer;
            // Binding to port 0 lets the operating system choose a free port; the probe is stopped
            // at once so the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash.
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            // Due after 60000 ms with an infinite period, so it fires once and disposes the server
            // if the test never does.
            _deadline = new Timer(_ => Dispose(), null, 60000, Timeout.Infinite);
            // A background thread, so a server that is still listening does not keep the test
            // process alive.
            new Thread(Loop) { IsBackground = true }.Start();
        }

        /// <summary>
        /// A 200 reply with the given body and no CodeError header.
        /// </summary>
        public static Tuple<int, string, string> Ok(string body) => Tuple.Create(200, body, (string)null);

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext blocks until a request arrives; once Dispose closes the listener it
                // throws, and returning here is how the loop ends.
                try { ctx = _listener.GetContext(); }
                catch { return; }
                string body;
                // The whole body is read as UTF-8 before the request is recorded, so Received.Body
                // always holds the complete text.
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var received = new Received
                {
                    Method = ctx.Request.HttpMethod,
                    PathAndQuery = ctx.Request.Url.PathAndQuery,
                    Body = body,
                    TransactionGuid = ctx.Request.Headers["transactionGuid"],
                    Authorization = ctx.Request.Headers["Authorization"]
                };
                // Queued before the answer function runs, so the function, and any test polling
                // Requests, already sees this request.
                Requests.Enqueue(received);
                var answer = _answer(received);
                ctx.Response.StatusCode = answer.Item1;
                if (answer.Item3 != null)
                {
                    ctx.Response.Headers.Add("CodeError", answer.Item3);
                }
                var bytes = Encoding.UTF8.GetBytes(answer.Item2 ?? "");
                ctx.Response.ContentType = "application/json";
                // The length is set before writing, so the response goes out with a fixed
                // Content-Length.
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Closing the response sends it and frees the context for the next GetContext.
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Returns a copy, so the caller can read it while new requests keep arriving.
        /// </summary>
        public List<Received> All() => new List<Received>(Requests);

        public void Dispose()
        {
            // The timer is disposed first so it cannot fire afterwards; the catch lets Dispose run
            // a second time, once from the timer and once from the test, without throwing.
            _deadline.Dispose();
            try { _listener.Close(); } catch { }
        }
    }
}
