/*
 * Plays the catalog REST service in tests. The constructor finds a free loopback port, starts an
 * HttpListener on it, and begins a background loop. That loop records each request in Requests and
 * answers every request with the same status and a JSON body. A one-shot timer calls Dispose after
 * 60000 ms, in case a test never disposes the service. Closing the listener ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Prirenor.Catalog.Client.CatalogQL.Tests
{
    /// <summary>One request as the fake catalog service received it.</summary>
    public class Received
    {
        /// <summary>
        /// Notify and Authorization hold those headers' values as received, or null when the header
        /// is missing.
        /// </summary>
        public string Method, Path, Body, ContentType, Authorization, Notify;
    }

    /// <summary>
    /// Stands in for the catalog REST service: an HttpListener on 127.0.0.1 (free port) that records
    /// each request and answers with a fixed status and body. It stops on Dispose or after 60 s.
    /// </summary>
    public sealed class FakeCatalogService : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Timer _deadline;
        private readonly int _status;
        private readonly string _body;
        /// <summary>
        /// Requests is a concurrent queue because the loop thread adds to it while the test thread
        /// reads it.
        /// </summary>
        public readonly ConcurrentQueue<Received> Requests = new ConcurrentQueue<Received>();
        public readonly string BaseUrl;

        public FakeCatalogService(int status, string body)
        {
            _status = status;
            _body = body;
            // Binding port 0 lets the system pick a free port; the probe is stopped so that the
            // listener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            // The timer fires once and never repeats.
            _deadline = new Timer(_ => Dispose(), null, 60000, Timeout.Infinite);
            // The thread is marked as background, so it does not keep the test process alive.
            new Thread(Loop) { IsBackground = true }.Start();
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once the listener is closed, which ends the loop.
                try { ctx = _listener.GetContext(); }
                catch { return; }
                // The body is read in full before answering, so each recorded request holds its
                // whole body.
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    Requests.Enqueue(new Received
                    {
                        Method = ctx.Request.HttpMethod,
                        Path = ctx.Request.Url.AbsolutePath,
                        Body = reader.ReadToEnd(),
                        ContentType = ctx.Request.ContentType,
                        Authorization = ctx.Request.Headers["Authorization"],
                        Notify = ctx.Request.Headers["Notify"]
                    });
                }
                // Every request gets the same status and body, whatever its path or method.
                var bytes = Encoding.UTF8.GetBytes(_body);
                ctx.Response.StatusCode = _status;
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Dispose can run twice, from the timer and from a using block, so closing the listener is
        /// wrapped against a second failure.
        /// </summary>
        public void Dispose()
        {
            _deadline.Dispose();
            try { _listener.Close(); } catch { }
        }
    }
}
