/*
 * Calls the Azure Table Storage REST API directly over HTTP. Each call builds a URL from the
 * account name, endpoint suffix and resource path, adds the same fixed x-ms and OData headers, and
 * signs the request with SharedKeyLite using the base64 account key. The request is then sent
 * through RequestHandler. Table creation and entity inserts return the response status; table
 * listing, queries and row checks return the raw JSON body. Every call stamps its own x-ms-date,
 * which is sent in the header and also signed, so the two always match.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Net.Http;

using Newtonsoft.Json;
using System.Globalization;
using System.Web;
using Newtonsoft.Json.Linq;

namespace Prirenor.Diagnostics.Collector.Storages.AzureTableStorage
{
    public class AzureTableStorageService
    {
        /// <summary>
        /// The account name appears both in the host name and in the signed canonical resource.
        /// </summary>
        private readonly string _accountName;
        /// <summary>
        /// Base64-encoded account key. It is decoded on every request, so a malformed key throws
        /// FormatException when a call is made, not in the constructor.
        /// </summary>
        private readonly string _apiKey;
        /// <summary>
        /// Endpoint domain placed after "table." in the host.
        /// </summary>
        private readonly string _suffix;

        public const string DateFormat = "yyyy-MM-dd";
        /// <summary>
        /// "HH" is the 24-hour clock, so 01:00 and 13:00 format differently.
        /// </summary>
        public const string TimeFormat = "HH:mm:ss";
        public const string DateTimeFormat = DateFormat + " " + TimeFormat;
        /// <summary>
        /// The placeholders are filled with the account name, the endpoint suffix, and the resource
        /// path or query that follows the slash.
        /// </summary>
        public const string UrlBase = "https://{0}.table.{1}/{2}";
        public const string BatchPath = "$batch";
        public const string TablesPath = "Tables";
        private const string CommercialEndpointSuffix = "core.windows.net";

        public const string BatchResourceName = "$batch";
        public const int DelayTimerProcessQueue = 10000;
        public const int DelayQueueTooManyItems = 500;
        public const int CountProcessBlock = 100;

        /// <summary>
        /// Returns the Tables collection URL, which is the same address CreateTable and GetTables
        /// call.
        /// </summary>
        public string ConfigurationString
        {
            get
            {
                return string.Format(UrlBase, _accountName, _suffix, TablesPath);
            }
        }
        /// <summary>
        /// Creates a new AzureStorageService to consume an Azure Table Storage Service
        /// </summary>
        /// <param name="accountName">Name of Azure Account Storage</param> 
        /// <param name="apiKey">Key for authentication</param>
        /// <param name="suffix">CloudProvider suffix endpoint</param>
        public AzureTableStorageService(string accountName, string apiKey, string suffix = null)
        {
            _accountName = accountName;
            _apiKey = apiKey;
            // Only null selects the public "core.windows.net" endpoint. An empty string is kept
            // and yields a host ending in "table.".
            _suffix = suffix ?? CommercialEndpointSuffix;
        }

        #region Table methods
        /// <summary>
        /// Creates a new table
        /// </summary>
        /// <param name="name">Table's name</param>
        /// <returns>
        /// Status code for the table creation request.
        /// 201 for created, 
        /// 409 for confict
        /// </returns>
        public string CreateTable(string name)
        {
            string resource = string.Format(UrlBase, _accountName, _suffix, TablesPath);

            // RFC 1123 ("R") format in UTC with the invariant culture, as the x-ms-date header
            // expects. The same string is signed below.
            var xMsDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);

            var headers = new Dictionary<string, string>
                {
                    {"x-ms-date", xMsDate},
                    {"x-ms-version", "2013-08-15"},
                    {"Accept-Charset", "UTF-8"},
                    {"MaxDataServiceVersion", "3.0;NetFx"},
                    {"DataServiceVersion", "1.0;NetFx"}
                };

            var requestHandler = new RequestHandler(resource, HttpMethod.Post, headers);
            // The signed resource is "Tables", so the string to sign is the date, a newline and
            // "/<account>/Tables".
            var signature = GenerateSignatureKey(xMsDate, TablesPath);
            // The request body is a JSON object with a single TableName property.
            dynamic jsonObject = new JObject();
            jsonObject.TableName = name;
            requestHandler.AddAuthorization(signature);
            requestHandler.SetRequestContent(jsonObject.ToString(), "application/json");
            return requestHandler.Execute().Status;
        }
        /// <summary>
        /// Gets all the tables in the current account storage
        /// </summary>
        /// <returns>
        /// JSON request response is a String
        /// </returns>
        public string GetTables()
        {
            string resource = string.Format(UrlBase, _accountName, _suffix, TablesPath);

            var xMsDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);

            var headers = new Dictionary<string, string>
                {
                    {"x-ms-date", xMsDate},
                    {"x-ms-version", "2013-08-15"},
                    {"Accept-Charset", "UTF-8"},
                    {"MaxDataServiceVersion", "3.0;NetFx"},
                    {"DataServiceVersion", "1.0;NetFx"}
                };

            var signature = GenerateSignatureKey(xMsDate, TablesPath);
            var requestHandler = new RequestHandler(resource, HttpMethod.Get, headers);
            requestHandler.AddAuthorization(signature);
            // Requests JSON so that Content holds the table list as JSON text.
            requestHandler.SetAcceptHeader("application/json");

            return requestHandler.Execute().Content;
        }
        /// <summary>
        /// Inserts an Entity into an specific Table
        /// </summary>
        /// <param name="tableName"> Table's name </param>
        /// <param name="entity"> The object that represents the table's entity </param>
        /// <returns>
        /// Status code for the insert request.
        /// 201 for created
        /// </returns>
        public string SaveEntity(string tableName, TableEntity entity)
        {
            // The table name is used as the path, so the insert is a POST to that table's own
            // collection.
            string resource = string.Format(UrlBase, _accountName, _suffix, tableName);

            var xMsDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);

            var headers = new Dictionary<string, string>
                {
                    {"x-ms-date", xMsDate},
                    {"x-ms-version", "2013-08-15"},
                    {"Accept-Charset", "UTF-8"},
                    {"MaxDataServiceVersion", "3.0;NetFx"},
                    {"DataServiceVersion", "1.0;NetFx"}
                };

            var signature = GenerateSignatureKey(xMsDate, tableName);
            // JsonConvert writes every public property of the concrete entity. Because
            // PartitionKey and RowKey are JsonRequired, serialization throws if either one is
            // null.
            string postData = JsonConvert.SerializeObject(entity);
            var requestHandler = new RequestHandler(resource, HttpMethod.Post, headers);
            requestHandler.AddAuthorization(signature);
            requestHandler.SetRequestContent(postData, "application/json");
            return requestHandler.Execute().Status;
        }
        /// <summary>
        /// Perform an OData query in a Table
        /// </summary>
        /// <param name="tableName"> Table's name </param>
        /// <param name="query"> OData query </param>
        /// <returns>
        /// JSON request response is a String
        /// </returns>
        public string Query(string tableName, string query)
        {
            // An empty query lists the whole table as "<table>()". Otherwise the text is appended
            // after "?$filter=" exactly as given, without any encoding.
            string resourceQuery = (string.IsNullOrEmpty(query)) ? tableName + "()" : tableName + "()?$filter=" + query;
            string resource = string.Format(UrlBase, _accountName, _suffix, resourceQuery);

            var xMsDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);

            var headers = new Dictionary<string, string>
                {
                    {"x-ms-date", xMsDate},
                    {"x-ms-version", "2013-08-15"},
                    {"Accept-Charset", "UTF-8"},
                    {"MaxDataServiceVersion", "3.0;NetFx"},
                    {"DataServiceVersion", "1.0;NetFx"}
                };

            // The query is passed in, but GenerateSignatureKey cuts everything from "?" onward, so
            // only "<table>()" is signed.
            var signature = GenerateSignatureKey(xMsDate, resourceQuery);
            var requestHandler = new RequestHandler(resource, HttpMethod.Get, headers);
            requestHandler.AddAuthorization(signature);
            requestHandler.SetAcceptHeader("application/json");

            return requestHandler.Execute().Content;

        }
        /// <summary>
        /// Checks if an item exists in an specific Table
        /// </summary>
        /// <param name="tableName">Table Name</param>
        /// <param name="entity">The object that represents the table's entity</param>
        public string ItemExists(string tableName, TableEntity entity)
        {
            // Single quotes in RowKey are doubled as OData string literals require, so a'b becomes
            // 'a''b'. UrlPathEncode then encodes the spaces. A null RowKey produces the filter
            // (RowKey eq '').
            string resourceQuery = HttpUtility.UrlPathEncode("(RowKey eq '" + entity.RowKey?.Replace("'", "''") + "')");
            string query = tableName + "()?$filter=" + resourceQuery;
            string resource = string.Format(UrlBase, _accountName, _suffix, query);

            var xMsDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);

            var headers = new Dictionary<string, string>
                {
                    {"x-ms-date", xMsDate},
                    {"x-ms-version", "2013-08-15"},
                    {"Accept-Charset", "UTF-8"},
                    {"MaxDataServiceVersion", "3.0;NetFx"},
                    {"DataServiceVersion", "1.0;NetFx"}
                };

            var signature = GenerateSignatureKey(xMsDate, query);
            var requestHandler = new RequestHandler(resource, HttpMethod.Get, headers);
            requestHandler.AddAuthorization(signature);
            requestHandler.SetAcceptHeader("application/json");

            // Returns the query body. The caller has to decide from this JSON whether the row
            // exists, because no boolean is produced here.
            return requestHandler.Execute().Content;
        }
        #endregion

        #region Util methods

        /// <summary>
        /// Builds the Authorization value: an HMAC-SHA256 over
        /// "date\n/&lt;account&gt;/&lt;resource&gt;" with the decoded key, base64-encoded and
        /// prefixed with "SharedKeyLite &lt;account&gt;:". The resource is cut at the first "?" so
        /// query options are not signed. A "?" at index 0 stays, because the check is &gt; 0, and a
        /// null or empty resource signs "/&lt;account&gt;/".
        /// </summary>
        private string GenerateSignatureKey(string xMsDate, string tableResource = null)
        {

            string resource = "";
            if (!string.IsNullOrEmpty(tableResource))
            {
                resource = tableResource;
            }
            int queryStringStart = resource.IndexOf("?");
            if (queryStringStart > 0)
            {
                resource = resource.Substring(0, queryStringStart);
            }

            string stringToSign = xMsDate + "\n" + "/" + _accountName + "/" + resource;

            var hmac = new HMACSHA256(Convert.FromBase64String(_apiKey));
            return "SharedKeyLite " + _accountName + ":" +
                   Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 input as lowercase hex, two digits per byte.
        /// </summary>
        [Obsolete]
        private string GetMd5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            var sBuilder = new StringBuilder();

            for (var i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
        #endregion

    }

    /// <summary>
    /// Base type for rows sent to SaveEntity; subclass properties are serialized alongside the two
    /// keys.
    /// </summary>
    public abstract class TableEntity
    {
        [JsonRequired]
        public string PartitionKey { get; set; }
        [JsonRequired]
        public string RowKey { get; set; }

        /// <summary>
        /// Get-only and never assigned here, so it is serialized with its default value.
        /// </summary>
        public DateTime Timestamp { get; }

        /// <summary>
        /// Leaves both keys null, so they must be set before SaveEntity or serialization throws.
        /// </summary>
        public TableEntity()
        {
        }

        public TableEntity(string partitionKey, string rowKey)
        {
            PartitionKey = partitionKey;
            RowKey = rowKey;
        }
    }
    
  /// <summary>
  /// Outcome returned by RequestHandler.Execute: the status text, the body text, a success flag and
  /// the raw HttpResponseMessage.
  /// </summary>
  public class RequestHandlerResponse
  {
    public string Status;
    public string Content;
    public bool IsSuccessStatusCode;
    public HttpResponseMessage Response;
  }
}
