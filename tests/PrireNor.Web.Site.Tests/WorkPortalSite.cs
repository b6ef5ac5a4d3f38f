/*
 * The constructor copies web/ into a fresh temp folder and picks a free loopback port. It runs
 * start.sh with the work tree, the port and the address in its environment, collects stdout and
 * stderr into one log, and blocks until the port accepts connections. Send then issues plain HTTP
 * requests and returns error statuses as answers rather than throwing. Dispose kills the server
 * and deletes the copy. Log is read under the same lock the output handlers use, and it goes into
 * every startup failure message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PrireNor.Web.Site.Tests
{
    /// <summary>
    /// The work portal started as web/start.sh starts it: a copy of web/ under the temp folder (so the
    /// work tree gets no bin), the build outputs of this work tree, xsp4 on a free port of 127.0.0.1.
    /// </summary>
    public sealed class WorkPortalSite : IDisposable
    {
        private readonly Process _xsp;
        private readonly string _site;
        /// <summary>
        /// The output and error events arrive on separate threads, so every write and the read in
        /// Log take a lock on this writer.
        /// </summary>
        private readonly StringWriter _log = new StringWriter();

        public int Port { get; }

        public WorkPortalSite()
        {
            var root = FindWorkTree();
            _site = Path.Combine(Path.GetTempPath(), "prirenor-web-" + Guid.NewGuid().ToString("N"));
            // The skip names apply only to the direct subfolders of web/, so the copy starts
            // without a top-level bin or .xsp4.
            CopyDirectory(Path.Combine(root, "web"), _site, "bin", ".xsp4");

            // The port is chosen before start so it can be passed to start.sh through PORT.
            Port = FreePort();
            var start = new ProcessStartInfo("sh", "\"" + Path.Combine(_site, "start.sh") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["PRIRENOR_ROOT"] = root;
            start.EnvironmentVariables["PORT"] = Port.ToString();
            start.EnvironmentVariables["ADDRESS"] = "127.0.0.1";
            _xsp = Process.Start(start);
            _xsp.OutputDataReceived += (s, e) => { lock (_log) _log.WriteLine(e.Data); };
            _xsp.ErrorDataReceived += (s, e) => { lock (_log) _log.WriteLine(e.Data); };
            // Asynchronous reading starts only after both handlers are attached; draining both
            // pipes keeps the server from blocking on a full pipe.
            _xsp.BeginOutputReadLine();
            _xsp.BeginErrorReadLine();
            // The constructor does not return until the server listens, or it throws with the log.
            WaitForPort(TimeSpan.FromSeconds(25));
        }

        public string Log { get { lock (_log) return _log.ToString(); } }

        /// <summary>Sends a request and returns the status and the body, error answers included.</summary>
        public (int Status, string Body, WebHeaderCollection Headers) Send(string method, string path)
        {
            // The path is appended right after the port, so it must start with "/".
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + path);
            request.Method = method;
            request.Timeout = 30000;
            // Without a proxy, loopback requests go straight to the server, never through a system
            // proxy.
            request.Proxy = null;
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                // A WebException with a response is a 4xx or 5xx answer, which is returned like
                // any other. One without a response, such as a timeout or a refused connection,
                // propagates.
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return ((int)response.StatusCode, reader.ReadToEnd(), response.Headers);
            }
        }

        public void Dispose()
        {
            // start.sh ends by exec'ing mono, so the process started is xsp4 itself.
            try { if (!_xsp.HasExited) { _xsp.Kill(); _xsp.WaitForExit(10000); } } catch (InvalidOperationException) { }
            _xsp.Dispose();
            // A copy that cannot be deleted is left behind rather than failing the dispose.
            try { Directory.Delete(_site, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        private void WaitForPort(TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < until)
            {
                // Checking for exit first makes a failed start throw at once, with its exit code
                // and log, instead of waiting out the whole timeout.
                if (_xsp.HasExited)
                {
                    throw new InvalidOperationException("start.sh ended (" + _xsp.ExitCode + "):\n" + Log);
                }
                try
                {
                    using (var client = new TcpClient())
                    {
                        // A successful connect means the server listens; each refusal is retried
                        // after 250 ms until the deadline.
                        client.Connect(IPAddress.Loopback, Port);
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(250);
                }
            }
            throw new TimeoutException("xsp4 did not listen on port " + Port + ":\n" + Log);
        }

        private static int FreePort()
        {
            // Port 0 makes the system pick a free port. The listener is stopped right away so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static string FindWorkTree()
        {
            // A PRIRENOR_ROOT set in the environment is used as given, with no check for
            // web/start.sh.
            var given = Environment.GetEnvironmentVariable("PRIRENOR_ROOT");
            if (!string.IsNullOrEmpty(given))
            {
                return given;
            }
            // The test assembly's folder (the console runner's -noappdomain keeps its own base directory).
            var here = Path.GetDirectoryName(typeof(WorkPortalSite).Assembly.Location);
            var dir = new DirectoryInfo(here);
            // The search climbs from the assembly's folder through its parents until one holds
            // web/start.sh.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "web", "start.sh")))
            {
                dir = dir.Parent;
            }
            if (dir == null)
            {
                throw new DirectoryNotFoundException("web/start.sh not found above " + here);
            }
            return dir.FullName;
        }

        internal static void CopyDirectory(string from, string to, params string[] skip)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
            {
                // File.Copy does not overwrite, which works here because each target folder has
                // just been created.
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (var dir in Directory.GetDirectories(from))
            {
                if (Array.IndexOf(skip, Path.GetFileName(dir)) < 0)
                {
                    // The recursive call passes no skip list, so deeper folders named bin or .xsp4
                    // are copied.
                    CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
                }
            }
        }
    }
}
