/*
 * Provides an in-process HTTP server for client tests. The constructor finds a free loopback port,
 * starts an HttpListener on it and runs Serve on a pool thread. Serve takes one request per queued
 * reply, in order, records it in Requests and then writes the reply as JSON. When the replies run
 * out, the 20-second deadline passes or the test disposes the server, the listener stops. Tests
 * read Requests after their client calls return, and the order of Requests matches the order of
 * the replies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.Commons.Clients.Tests
{
    /// <summary>
    /// A local HTTP server on 127.0.0.1 that answers the given replies in order, records each
    /// request, and stops after the last reply or after 20 seconds, whichever comes first.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        internal sealed class Request
        {
            public string Method;
            public string PathAndQuery;
            public WebHeaderCollection Headers;
            public string Body;
        }

        private readonly HttpListener listener = new HttpListener();
        public readonly List<Request> Requests = new List<Request>();
        public string Address { get; }

        public LocalServer(params (int status, string body)[] replies)
        {
            // Binding to port 0 lets the operating system pick a free port; stopping the probe
            // frees it for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(() => Serve(replies));
        }

        private async Task Serve((int status, string body)[] replies)
        {
            // One deadline covers the whole run, not each request; after 20 seconds the loop
            // breaks even if replies are left.
            var deadline = Task.Delay(TimeSpan.FromSeconds(20));
            try
            {
                foreach (var reply in replies)
                {
                    var next = listener.GetContextAsync();
                    if (await Task.WhenAny(next, deadline) == deadline)
                        break;
                    // WhenAny returned next here, so it has completed and Result does not block.
                    var context = next.Result;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        // A lock guards the list because Serve runs on another thread than the
                        // test that reads Requests.
                        lock (Requests)
                            Requests.Add(new Request { Method = context.Request.HttpMethod, PathAndQuery = context.Request.Url.PathAndQuery, Headers = (WebHeaderCollection)context.Request.Headers, Body = reader.ReadToEnd() });
                    }
                    var bytes = Encoding.UTF8.GetBytes(reply.body);
                    context.Response.StatusCode = reply.status;
                    context.Response.ContentType = "application/json";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // The request is recorded before the reply is sent, so a client that has its
                    // response always finds its request in Requests.
                    context.Response.Close();
                }
            }
            catch (Exception) when (!listener.IsListening)
            {
            }
            finally
            {
                // The catch above swallows exceptions only once the listener has stopped, as when
                // the test disposes the server while GetContextAsync is pending. Any other
                // exception still passes through after this Dispose.
                Dispose();
            }
        }

        public void Dispose()
        {
            // Dispose can run twice, from the test's using block and from Serve's finally; the
            // IsListening check makes the second call do nothing.
            if (listener.IsListening)
                listener.Stop();
        }
    }
}
