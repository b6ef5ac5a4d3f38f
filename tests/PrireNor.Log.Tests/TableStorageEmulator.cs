/*
 * Serves a small table-storage REST endpoint on a loopback HttpListener, handling one request at a
 * time on a background thread. Each table is kept as a list of JSON entities, under a lock shared
 * with the test thread. Handle sends batches to Batch and every other write to Insert; reads are
 * sorted, filtered by FilterParser and cut by $top. Tests point the loggers at Client or Table and
 * read back with Rows or WaitForRows. Dispose stops the listener, which ends the serving thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json.Linq;

namespace PrireNor.Log.Tests
{
    /// <summary>
    /// Test helper: an in-process table store on localhost that answers the table-storage REST
    /// calls the loggers make (insert, query with simple $filter/$top, and entity batches), so the
    /// part's table-storage loggers can write entries and read them back without a network.
    /// </summary>
    public sealed class TableStorageEmulator : IDisposable
    {
        private const string Account = "devstoreaccount1";
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Table names compare case-insensitively, so "Logs" and "logs" share one list; locking
        /// this dictionary also guards every list inside it.
        /// </summary>
        private readonly Dictionary<string, List<JObject>> tables = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly Thread loop;
        public readonly CloudTableClient Client;

        public TableStorageEmulator()
        {
            // Binding port 0 lets the system pick a free port; the probe is stopped at once so
            // HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            loop = new Thread(Serve) { IsBackground = true };
            loop.Start();
            // The account is the first path segment of every request, and Handle cuts it off to
            // find the table; the key only lets the client sign its requests, and Handle never
            // reads it.
            Client = new CloudTableClient(new Uri($"http://localhost:{port}/{Account}"),
                new StorageCredentials(Account, Convert.ToBase64String(Encoding.UTF8.GetBytes("test-key-for-local-emulator"))));
        }

        public CloudTable Table(string name) => Client.GetTableReference(name);

        public List<JObject> Rows(string table)
        {
            // Returns a copy of the list taken under the lock, so the caller can enumerate while
            // Serve keeps adding; the JObjects themselves are shared, and an unknown table gives
            // an empty list.
            lock (tables) return tables.TryGetValue(table, out var rows) ? rows.ToList() : new List<JObject>();
        }

        /// <summary>Waits until the table holds at least count rows (the loggers insert without waiting).</summary>
        public List<JObject> WaitForRows(string table, int count)
        {
            // Polls every 50 ms for at most 100 rounds, about five seconds, then returns whatever
            // is there even if it is short of count, so the caller's assert reports the shortfall.
            for (int i = 0; i < 100 && Rows(table).Count < count; i++) Thread.Sleep(50);
            return Rows(table);
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose stops the listener, and that is how the thread
                // ends; any exception from Handle is answered as a 500 carrying its message.
                try { ctx = listener.GetContext(); } catch { return; }
                try { Handle(ctx); }
                catch (Exception e) { Reply(ctx.Response, 500, "text/plain", e.Message); }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            // Example: "/devstoreaccount1/logs(PartitionKey='a',RowKey='b')" gives target
            // "logs(PartitionKey='a',RowKey='b')" once the account segment is dropped.
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
            string target = path.Substring(path.IndexOf('/') + 1);
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            if (ctx.Request.HttpMethod == "POST" && target == "$batch")
            {
                Batch(ctx, body);
            }
            else if (ctx.Request.HttpMethod != "GET")
            {
                // POST, PUT and MERGE all arrive here; a refused insert is answered 409 with an
                // EntityAlreadyExists error body, and a success is answered 204 with a weak ETag.
                if (!Insert(target, JObject.Parse(body)))
                {
                    Reply(ctx.Response, 409, "application/json", "{\"odata.error\":{\"code\":\"EntityAlreadyExists\",\"message\":{\"lang\":\"en-US\",\"value\":\"The specified entity already exists.\"}}}");
                    return;
                }
                ctx.Response.AddHeader("ETag", "W/\"datetime'" + DateTime.UtcNow.ToString("o") + "'\"");
                Reply(ctx.Response, 204, null, null);
            }
            else
            {
                var query = ParseQuery(ctx.Request.Url.Query);
                // Rows are ordered by PartitionKey then RowKey with ordinal comparison, the order
                // table storage returns; the filter runs before $top, so $top=1 gives the first
                // matching row in that order.
                IEnumerable<JObject> rows = Rows(TableName(target))
                    .OrderBy(r => (string)r["PartitionKey"], StringComparer.Ordinal)
                    .ThenBy(r => (string)r["RowKey"], StringComparer.Ordinal);
                // A new FilterParser is made for each row, which resets its token position; a
                // non-numeric $top makes int.Parse throw, and Serve turns that into a 500.
                if (query.TryGetValue("$filter", out var filter)) rows = rows.Where(r => new FilterParser(filter).Matches(r));
                if (query.TryGetValue("$top", out var top)) rows = rows.Take(int.Parse(top));
                var result = new JObject { ["value"] = new JArray(rows) };
                Reply(ctx.Response, 200, "application/json;odata=minimalmetadata;streaming=true;charset=utf-8", result.ToString());
            }
        }

        /// <summary>
        /// Adds the entity. A target naming the keys, Table(PartitionKey='p',RowKey='r'), is an
        /// insert-or-merge; a plain insert is refused (false) when its keys are already taken.
        /// </summary>
        private bool Insert(string target, JObject entity)
        {
            string table = TableName(target);
            var keys = Regex.Match(target, @"PartitionKey='((?:[^']|'')*)',RowKey='((?:[^']|'')*)'");
            if (keys.Success)
            {
                // Keys inside a URL write a single quote as two, so "O''Brien" in the target is
                // stored as "O'Brien".
                entity["PartitionKey"] = keys.Groups[1].Value.Replace("''", "'");
                entity["RowKey"] = keys.Groups[2].Value.Replace("''", "'");
            }
            // Client-sent "odata." properties are dropped before the server's own Timestamp and
            // odata.etag are set, so a stored row never keeps a client-supplied etag.
            foreach (var p in entity.Properties().Where(p => p.Name.StartsWith("odata.")).ToList()) p.Remove();
            entity["Timestamp"] = DateTime.UtcNow.ToString("o");
            entity["odata.etag"] = "W/\"datetime'" + DateTime.UtcNow.ToString("o") + "'\"";
            lock (tables)
            {
                if (!tables.TryGetValue(table, out var rows)) tables[table] = rows = new List<JObject>();
                // With no keys in the target, the entity's own PartitionKey and RowKey decide the
                // match. Example: posting ("a","1") twice gives true, then false; with the keys in
                // the target, the second body's properties are merged onto the stored row.
                var existing = rows.FirstOrDefault(r => (string)r["PartitionKey"] == (string)entity["PartitionKey"] && (string)r["RowKey"] == (string)entity["RowKey"]);
                if (existing != null && !keys.Success) return false;
                if (existing != null) existing.Merge(entity);
                else rows.Add(entity);
                return true;
            }
        }

        private void Batch(HttpListenerContext ctx, string body)
        {
            // Each match is one operation of the multipart body: its method, its absolute URL, the
            // header lines up to a blank line, and an optional flat JSON body.
            var requests = Regex.Matches(body, @"(POST|PUT|MERGE|DELETE) (\S+) HTTP/1\.1\r?\n(?:[^\r\n]+\r?\n)*\r?\n(\{.*?\})?", RegexOptions.Singleline);
            var response = new StringBuilder();
            // Random boundary names for the outer batch and the inner changeset; the response
            // repeats the batch name in its Content-Type so the client can split the parts.
            string batch = "batchresponse_" + Guid.NewGuid(), changeset = "changesetresponse_" + Guid.NewGuid();
            response.Append("--").Append(batch).Append("\r\nContent-Type: multipart/mixed; boundary=").Append(changeset).Append("\r\n\r\n");
            foreach (Match request in requests)
            {
                // Only the URL's last segment is kept, the table with its key part, e.g.
                // "logs(PartitionKey='a',RowKey='b')".
                string target = Uri.UnescapeDataString(new Uri(request.Groups[2].Value).AbsolutePath.Split('/').Last());
                if (request.Groups[1].Value != "DELETE")
                    Insert(target, JObject.Parse(request.Groups[3].Value));
                else
                    Delete(target);
                // Each operation gets a 204 part, in request order, whatever Insert returned.
                response.Append("--").Append(changeset).Append("\r\nContent-Type: application/http\r\nContent-Transfer-Encoding: binary\r\n\r\n")
                        .Append("HTTP/1.1 204 No Content\r\nX-Content-Type-Options: nosniff\r\nCache-Control: no-cache\r\nDataServiceVersion: 1.0;\r\n")
                        .Append("ETag: W/\"datetime'").Append(DateTime.UtcNow.ToString("o")).Append("'\"\r\n\r\n");
            }
            // The closing markers end the changeset and then the batch; 202 is the status of the
            // batch as a whole.
            response.Append("--").Append(changeset).Append("--\r\n--").Append(batch).Append("--\r\n");
            Reply(ctx.Response, 202, "multipart/mixed; boundary=" + batch, response.ToString());
        }

        /// <summary>Removes the entity a target names, Table(PartitionKey='p',RowKey='r').</summary>
        private void Delete(string target)
        {
            var keys = Regex.Match(target, @"PartitionKey='((?:[^']|'')*)',RowKey='((?:[^']|'')*)'");
            // Example: "logs(PartitionKey='a',RowKey='b')" removes every row of "logs" with
            // partition "a" and row "b"; an unknown table changes nothing.
            string partition = keys.Groups[1].Value.Replace("''", "'"), row = keys.Groups[2].Value.Replace("''", "'");
            lock (tables)
                if (tables.TryGetValue(TableName(target), out var rows))
                    rows.RemoveAll(r => (string)r["PartitionKey"] == partition && (string)r["RowKey"] == row);
        }

        /// <summary>
        /// Strips a trailing parenthesised part: "logs(PartitionKey='a',RowKey='b')" gives "logs",
        /// and a plain "logs" stays as it is.
        /// </summary>
        private static string TableName(string target) => Regex.Replace(target, @"\(.*\)$", "");

        private static Dictionary<string, string> ParseQuery(string query)
        {
            // Splits on '&', then each pair on its first '=' only, so an '=' inside a filter value
            // survives; '+' becomes a space before unescaping, and a name with no value maps to
            // "". A repeated name makes ToDictionary throw.
            return query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
        }

        private static void Reply(HttpListenerResponse response, int status, string contentType, string body)
        {
            response.StatusCode = status;
            // Every response carries a service version header; Close sends the response and
            // completes the request, so nothing may be written after Reply.
            response.AddHeader("x-ms-version", "2017-04-17");
            if (contentType != null) response.ContentType = contentType;
            var bytes = Encoding.UTF8.GetBytes(body ?? "");
            response.ContentLength64 = bytes.Length;
            if (bytes.Length > 0) response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public void Dispose()
        {
            // Stop makes the blocked GetContext throw, which ends Serve.
            listener.Stop();
            listener.Close();
        }

        /// <summary>$filter evaluation: parenthesised comparisons joined with and/or, left to right.</summary>
        private sealed class FilterParser
        {
            private readonly List<string> tokens;
            /// <summary>
            /// Index of the next token to read; Expression and Term both advance it, and Matches
            /// resets it to 0.
            /// </summary>
            private int pos;

            public FilterParser(string filter)
            {
                // Tokens are parentheses, quoted strings (with doubled quotes kept inside), typed
                // literals such as datetime'...' and guid'...', and any other run without spaces
                // or parentheses. Example: "(PartitionKey eq 'a') and (RowKey ge 'b')" gives (
                // PartitionKey eq 'a' ) and ( RowKey ge 'b' ).
                tokens = Regex.Matches(filter, @"\(|\)|'(?:[^']|'')*'|(?:datetime|guid|X)'[^']*'|[^\s()]+")
                              .Cast<Match>().Select(m => m.Value).ToList();
            }

            public bool Matches(JObject row)
            {
                pos = 0;
                return Expression(row);
            }

            private bool Expression(JObject row)
            {
                bool value = Term(row);
                // and and or carry equal weight and fold left to right, so "a or b and c" is read
                // as "(a or b) and c".
                while (pos < tokens.Count && (tokens[pos] == "and" || tokens[pos] == "or"))
                {
                    string op = tokens[pos++];
                    bool right = Term(row);
                    value = op == "and" ? value && right : value || right;
                }
                return value;
            }

            private bool Term(JObject row)
            {
                // A parenthesis opens a nested expression; the second pos++ skips its closing
                // parenthesis.
                if (tokens[pos] == "(")
                {
                    pos++;
                    bool inner = Expression(row);
                    pos++;
                    return inner;
                }
                // Otherwise a comparison is three tokens: property, operator, literal. A property
                // the row lacks gives a null token.
                string property = tokens[pos++], op = tokens[pos++], literal = tokens[pos++];
                int cmp = Compare(row[property], literal);
                switch (op)
                {
                    case "eq": return cmp == 0;
                    case "ne": return cmp != 0;
                    case "gt": return cmp > 0;
                    case "ge": return cmp >= 0;
                    case "lt": return cmp < 0;
                    // Any operator not listed above, which in a well-formed filter is le, is read
                    // as <=.
                    default: return cmp <= 0;
                }
            }

            private static int Compare(JToken value, string literal)
            {
                // Quoted strings are unquoted and compared ordinally, so "B" sorts before "a"; a
                // missing property counts as "".
                if (literal.StartsWith("'"))
                    return string.CompareOrdinal((string)value ?? "", literal.Substring(1, literal.Length - 2).Replace("''", "'"));
                // For typed literals only the text between the quotes is compared, ignoring case,
                // so guid'ABC' equals a stored "abc".
                if (literal.StartsWith("guid'") || literal.StartsWith("datetime'"))
                    return string.Compare((string)value ?? "", literal.Substring(literal.IndexOf('\'') + 1).TrimEnd('\''), StringComparison.OrdinalIgnoreCase);
                if (literal == "true" || literal == "false")
                    return value != null && (bool)value == (literal == "true") ? 0 : 1;
                // A missing or null value gives -2, so eq, gt and ge fail while ne, lt and le
                // hold.
                if (value == null || value.Type == JTokenType.Null) return -2;
                // Numbers compare as decimals after a trailing L is dropped: a stored 7 against 5L
                // gives 1, so gt holds.
                return decimal.Parse((string)value).CompareTo(decimal.Parse(literal.TrimEnd('L')));
            }
        }
    }
}
