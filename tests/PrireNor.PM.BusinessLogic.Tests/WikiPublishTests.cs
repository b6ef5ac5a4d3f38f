/*
 * Publishes a one-diagram model as wiki documentation to an in-process HTTP fake of api.php, then
 * checks what arrived there: the uploaded PNG, the index page text that names it, and the
 * diagram's own page. Each test first swaps the wiki template resource for a fixed text, then
 * starts a FakeWiki, builds a generator pointed at its URL and calls generate. The fake keeps the
 * session rules a wiki has. The login token returned by the token query earns a session cookie,
 * and every edit and upload needs that cookie together with the edit token. A refused login must
 * surface as an ApplicationException that carries the wiki's reason, with no page written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessLogic.Documentation;
using Xunit;

namespace PrireNor.PM.BusinessLogic.Tests
{
    /// <summary>
    /// Wiki documentation published through the MediaWiki client (006 Wiki.Site/Page) to a small
    /// api.php on 127.0.0.1 that answers the login, token, read, edit and upload calls.
    /// </summary>
    public class WikiPublishTests
    {
        [Fact]
        public void WikiDocumentation_SavesTheIndexAndDiagramPagesAndUploadsTheDiagramImage()
        {
            // This must run before generate, so that the generator reads the index template from
            // the mosaic manager.
            InstallMosaicTemplate();
            using (var wiki = new FakeWiki(refuseLogin: false))
            {
                var model = new DiagramModel { Name = "Orders" };
                var diagram = new Collaboration { DisplayName = "Order intake" };
                diagram.Participants.Add(new Participant { IsMainParticipant = true, Process = new Process() });
                model.Diagrams.Add(diagram);
                // The image table is keyed by the diagram Id as a string, and this 40×30 bitmap is
                // the image whose upload is checked below.
                var images = new Hashtable { { diagram.Id.ToString(), new Bitmap(40, 30) } };

                DocumentationGenerator generator = Wiki(wiki.Url);
                generator.generate(model, null, images, new Dictionary<string, RectangleF>(), false);

                // Single takes the one multipart upload, and it fails if the generator uploaded
                // none or more than one.
                string upload = wiki.Uploads.Single();
                string fileName = Field(upload, "filename");
                Assert.EndsWith(".png", fileName);
                // The upload was read as Latin-1, so each byte is one character and the PNG file
                // signature can be found as text in the body.
                Assert.Contains("\x89PNG", upload);

                // The index page (with the namespace) holds the gallery entry of the uploaded image.
                Assert.Contains("File:" + fileName, wiki.Edits["Docs:Orders"]);
                // The diagram's own page is published too.
                Assert.Contains("Docs:Orders-Order intake", wiki.Edits.Keys);
            }
        }

        [Fact]
        public void WikiDocumentation_RefusedLoginFailsWithTheWikisReason()
        {
            InstallMosaicTemplate();
            using (var wiki = new FakeWiki(refuseLogin: true))
            {
                var model = new DiagramModel { Name = "Orders" };
                DocumentationGenerator generator = Wiki(wiki.Url);

                // The login reply has result Failed with a reason; the generator must turn it into
                // this exception instead of going on to edit pages.
                var error = Assert.Throws<ApplicationException>(() =>
                    generator.generate(model, null, new Hashtable(), new Dictionary<string, RectangleF>(), false));
                Assert.Contains("Incorrect username or password", error.Message);
                // No page reached the fake's store after the failed login.
                Assert.Empty(wiki.Edits);
            }
        }

        private static DocumentationGenerator Wiki(string url)
        {
            // Server is the fake's base URL ending in /w/, and Namespace prefixes every page
            // title, so the index page of model Orders becomes Docs:Orders.
            DocumentationGenerator generator = new DocumentationGeneratorFactory()
                .createDocumentationGenerator(DocumentationGenerationType.Wiki, null, false);
            generator.Server = url;
            generator.User = "modeler";
            generator.Password = "secret";
            generator.Namespace = "Docs";
            return generator;
        }

        private static string Field(string multipart, string name)
        {
            // In a multipart body a part's value follows its name header and a blank line, and it
            // ends at the next CRLF; for example name="filename", CRLF, CRLF, x.png, CRLF gives
            // x.png.
            string head = "name=\"" + name + "\"\r\n\r\n";
            int start = multipart.IndexOf(head, StringComparison.Ordinal) + head.Length;
            return multipart.Substring(start, multipart.IndexOf("\r\n", start, StringComparison.Ordinal) - start);
        }

        /// <summary>
        /// The wiki index template (no .resx in the tree) as a title and the gallery, so the page text
        /// shows what the generator put in; every other resource answers its key.
        /// </summary>
        private static void InstallMosaicTemplate()
        {
            // The field is static, so the swap holds for every later test in the process; each
            // test installs it again, so the tests do not depend on their order.
            typeof(PrireNor.PM.Resources.Wiki.Templates)
                .GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, new MosaicResourceManager());
        }

        private sealed class MosaicResourceManager : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture)
            {
                // Only the mosaic key gets a real template, with the model title as heading and
                // the mosaic content inside a gallery; every other key returns the key itself, so
                // the page text shows exactly what the generator filled in.
                return name == "mosaic" ? "= |#bpm_model_title#| =\r\n<gallery>\r\n|#bpm_mosaic_content#|</gallery>\r\n" : name;
            }
        }

        /// <summary>
        /// api.php on a free local port. The login sets the session cookie, and edits and uploads
        /// without it or without the edit token are refused as a wiki would.
        /// </summary>
        private sealed class FakeWiki : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// When true, every login is answered as failed whatever token is sent.
            /// </summary>
            private readonly bool refuseLogin;
            private readonly Thread thread;

            /// <summary>
            /// Edits maps each page title to its last saved text, and Uploads keeps the raw
            /// multipart bodies in arrival order; both are filled on the serving thread and read by
            /// the test after generate returns.
            /// </summary>
            public readonly Dictionary<string, string> Edits = new Dictionary<string, string>();
            public readonly List<string> Uploads = new List<string>();
            public readonly string Url;

            public FakeWiki(bool refuseLogin)
            {
                this.refuseLogin = refuseLogin;
                // Binding to port 0 lets the OS choose a free loopback port, and the probe is
                // stopped at once so the HttpListener can take the same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // HttpListener prefixes must end with a slash, and only requests under /w/ are
                // served.
                Url = "http://127.0.0.1:" + port + "/w/";
                listener.Prefixes.Add(Url);
                listener.Start();
                // This is a background thread, so a listener that is still running cannot keep the
                // test process alive.
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            private void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose stops the listener, which ends the loop and
                    // the thread.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }

                    byte[] body;
                    using (var buffer = new MemoryStream())
                    {
                        // The whole body is read before answering, because Answer needs it as
                        // bytes for both the multipart branch and the form branch.
                        context.Request.InputStream.CopyTo(buffer);
                        body = buffer.ToArray();
                    }
                    string answer = Answer(context.Request, body, context.Response);
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Close sends the reply and ends the exchange; requests are handled one at a
                    // time on this thread.
                    context.Response.Close();
                }
            }

            private string Answer(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
            {
                // A client counts as logged in when it sends back the cookie set at login; the
                // fake keeps no session table.
                bool loggedIn = request.Cookies["wikisession"] != null;
                if ((request.ContentType ?? "").StartsWith("multipart/form-data"))
                {
                    // Latin-1 maps binary file bytes one-to-one onto characters, so the token
                    // field can still be read as text next to the image bytes.
                    string upload = Encoding.GetEncoding(28591).GetString(body);
                    // An upload is refused with badtoken unless both the session cookie and the
                    // edit token match.
                    if (!loggedIn || Field(upload, "token") != "C+\\") return Error("badtoken");
                    lock (Uploads) Uploads.Add(upload);
                    return "{\"upload\":{\"result\":\"Success\"}}";
                }

                var form = new Dictionary<string, string>();
                // POST bodies are URL-encoded forms, while GET carries the same pairs in the query
                // string without its leading question mark.
                string query = request.HttpMethod == "POST" ? Encoding.UTF8.GetString(body) : request.Url.Query.TrimStart('?');
                foreach (string pair in query.Split('&'))
                {
                    string[] parts = pair.Split('=');
                    // Keys and values are URL-decoded, so a token posted with its plus sign
                    // unencoded would come back with a space and fail the comparisons below; a
                    // pair without '=' maps to an empty string.
                    form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
                }

                switch (form["action"])
                {
                    case "login":
                        // The login token must be the one the token query handed out, and the JSON
                        // there escapes the backslash, so a client that parses the reply holds
                        // exactly the text compared here.
                        if (refuseLogin || form["lgtoken"] != "L+\\")
                            return "{\"login\":{\"result\":\"Failed\",\"reason\":\"Incorrect username or password entered.\"}}";
                        // Path "/" makes the client send the cookie on every later call to this
                        // host.
                        response.SetCookie(new Cookie("wikisession", "s1", "/"));
                        return "{\"login\":{\"result\":\"Success\",\"lgusername\":\"" + form["lgname"] + "\"}}";
                    case "edit":
                        if (!loggedIn || form["token"] != "C+\\") return Error("badtoken");
                        // A later edit of the same title replaces the earlier text.
                        lock (Edits) Edits[form["title"]] = form["text"];
                        return "{\"edit\":{\"result\":\"Success\"}}";
                    default:
                        // A page read, marked by a prop field, always answers that the page is
                        // missing, so the generator treats every page as new.
                        if (form.ContainsKey("prop"))
                            return "{\"query\":{\"pages\":[{\"title\":\"" + form["titles"] + "\",\"missing\":true}]}}";
                        // With a type field the reply is the login token, and without one it is
                        // the csrf token; the doubled backslash in the source is JSON's escape for
                        // a single backslash.
                        return form.ContainsKey("type")
                            ? "{\"query\":{\"tokens\":{\"logintoken\":\"L+\\\\\"}}}"
                            : "{\"query\":{\"tokens\":{\"csrftoken\":\"C+\\\\\"}}}";
                }
            }

            private static string Error(string code)
            {
                // Error replies carry the code both as code and as info inside an error object.
                return "{\"error\":{\"code\":\"" + code + "\",\"info\":\"" + code + "\"}}";
            }

            public void Dispose()
            {
                // Stop makes the pending GetContext throw, which ends Serve, and Close then frees
                // the listener.
                listener.Stop();
                listener.Close();
            }
        }
    }
}
