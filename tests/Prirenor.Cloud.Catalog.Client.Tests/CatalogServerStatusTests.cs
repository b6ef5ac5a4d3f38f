/*
 * Tests CatalogServer against a loopback HttpListener that answers exactly one request. Each test
 * picks a free port and starts the listener. It queues a canned reply with ServeOnce, then points
 * a CatalogClientConfiguration at the same address and makes one call. The reply's status and body
 * decide whether the call returns the body or throws. The path that ServeOnce records shows which
 * URL the client built.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Prirenor.Cloud.Catalog.Client.Proxy;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Xunit;

namespace Prirenor.Cloud.Catalog.Client.Tests
{
    // How the client's server proxy turns HTTP answers into results and exceptions.
    public class CatalogServerStatusTests
    {
        /// <summary>
        /// 200 returns the body unchanged and 401 becomes the unauthorized exception. A 500 with a
        /// plain body becomes CatalogServerException. A 500 whose body is a JSON error with code,
        /// message and data becomes CatalogClientHttpException, as do 403 and 404.
        /// </summary>
        [Theory]
        [InlineData(200, "done", null)]
        [InlineData(401, "", typeof(CatalogServerUnauthorizedException))]
        [InlineData(403, "", typeof(CatalogClientHttpException))]
        [InlineData(500, "boom", typeof(CatalogServerException))]
        [InlineData(500, "{\"code\":\"E42\",\"message\":\"bad\",\"data\":{}}", typeof(CatalogClientHttpException))]
        [InlineData(404, "", typeof(CatalogClientHttpException))]
        public async Task StatusCodes_MapToResultOrException(int status, string body, Type expected)
        {
            var port = FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                var serve = ServeOnce(listener, status, body);

                var config = new CatalogClientConfiguration("http://127.0.0.1:" + port + "/", null) { RegisterExceptionEndPoint = "exception", ServerTimeout = 10000 };
                var server = new CatalogServer(config, new ObjectDefinitionManager("[]", DateTime.Now));

                if (expected == null)
                {
                    Assert.Equal(body, await server.RegisterException("{}"));
                }
                else
                {
                    // ThrowsAnyAsync also accepts subclasses, so IsType then pins the exact
                    // runtime type.
                    var ex = await Assert.ThrowsAnyAsync<Exception>(() => server.RegisterException("{}"));
                    Assert.IsType(expected, ex);
                }
                // Waiting on the serving task shows that the request reached the listener before
                // it is disposed.
                Assert.True(serve.Wait(10000));
            }
        }

        // A package asked for without a page but with type filters: the filters and the deleted
        // objects flag go in the query string.
        [Fact]
        public async Task GetPackageSendsItsFiltersInTheQueryString()
        {
            var port = FreePort();
            var root = Guid.NewGuid();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                var serve = ServeOnce(listener, 200, "{}");

                var config = new CatalogClientConfiguration("http://127.0.0.1:" + port + "/", null) { ServerTimeout = 10000 };
                var server = new CatalogServer(config, new ObjectDefinitionManager("[]", DateTime.Now));

                await server.GetPackage(root, 5, false, null, new List<int> { 8, 487 });

                Assert.True(serve.Wait(10000));
                // The null page is left out of the path. The false flag is written as False by
                // bool formatting, and the type ids are joined with commas.
                Assert.Equal("/api/getPackage/" + root + "/5?includeDeletedObjects=False&includeObjectTypes=8,487", serve.Result);
            }
        }

        // Answers the listener's one request with the status and body; the task gives the path and
        // query asked for.
        private static Task<string> ServeOnce(HttpListener listener, int status, string body)
        {
            // Task.Run lets the client call go ahead while this task waits for the single request;
            // a second request would get no answer.
            return Task.Run(async () =>
            {
                var ctx = await listener.GetContextAsync();
                ctx.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                return ctx.Request.RawUrl;
            });
        }

        /// <summary>
        /// Port 0 makes the OS choose an unused loopback port. The port is read back and released
        /// for HttpListener to bind.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
