using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Prirenor.UtilCommon.Logger.CloudLog.Models;
using Prirenor.UtilCommon.Logger.CloudLog.Util;

namespace Prirenor.UtilCommon.Logger.CloudLog.Providers
{
    /// <summary>
    /// Account name, key and endpoint suffix belong to each instance; BatchCollector URLs use the
    /// account and suffix of the last handler created.
    /// </summary>
    public class AzureTableStorageAPIHandler : IAzureTableStorageApiHandler
    {
        private string _apiKey;
        private string _accountName;
        private string _suffix;
        private static string _lastAccountName;
        private static string _lastSuffix;

        /// <summary>
        /// Collects insert and delete operations for PerformEntityGroupTransaction; URLs use
        /// whatever account and suffix the handler last set.
        /// </summary>
        public class BatchCollector
        {
            private readonly List<BatchElement> _batchElements;

            public BatchCollector()
            {
                _batchElements = new List<BatchElement>();
            }

            public void AddDeleteOperation(IEntityTable entityTable)
            {
                // The entity address is Table(PartitionKey='p',RowKey='r'); key values are
                // concatenated as they are, with no quoting or escaping.
                var tableStorageName = entityTable.GetTableStorageName() + "(PartitionKey='" + entityTable.GetPartitionKey() + "',RowKey='" + entityTable.GetRowKey() + "')";
                _batchElements.Add(new BatchElement()
                {
                    Method = HttpMethod.Delete,
                    Url = string.Format("https://{0}.table.{1}/{2}", AzureTableStorageAPIHandler._lastAccountName, AzureTableStorageAPIHandler._lastSuffix, tableStorageName),
                    ContentType = "http"
                });
            }

            public void AddInsertOperation(IEntityTable entityTable)
            {
                _batchElements.Add(new BatchElement()
                {
                    Method = HttpMethod.Post,
                    Url = string.Format("https://{0}.table.{1}/{2}", AzureTableStorageAPIHandler._lastAccountName, AzureTableStorageAPIHandler._lastSuffix, entityTable.GetTableStorageName()),
                    Content = entityTable.GetJsonStruct().ToString(),
                    ContentType = "json",
                });
            }

            public List<BatchElement> GetBatchElements()
            {
                return _batchElements;
            }
        }

        /// <param name="accountName">Cuenta de almacenamiento</param>
        /// <param name="apiKey">Clave de la cuenta</param>
        /// <param name="suffix">sufijo</param>
        public AzureTableStorageAPIHandler(String accountName, String apiKey, string suffix)
        {
            _accountName = accountName;
            _apiKey = apiKey;
            _suffix = suffix ?? "core.windows.net";
            _lastAccountName = _accountName;
            _lastSuffix = _suffix;
        }

        /// <param name="xMsDate">The x-ms-data.</param>
        /// <param name="tableResource">The pertinent table resource, specified in full, Table can have querystring.</param>
        private String GenerateSignatureKey(string xMsDate, string tableResource = null)
        {
            // The string to sign is the date, a newline and "/account/resource", which is the
            // SharedKeyLite form for the table service.
            string canonicalizedResource = "";
            if (!string.IsNullOrEmpty(tableResource))
            {
                canonicalizedResource = tableResource;
            }                                   
            // Retiramos parámetros querystring si ya se han generado
            int posQs = canonicalizedResource.IndexOf("?");
            // The query string is cut before signing, so "T()?$filter=x" is signed as "T()". A '?'
            // at index 0 is left in place.
            if (posQs>0)
            {
                canonicalizedResource = canonicalizedResource.Substring(0,posQs );
            }                                                                
            var stringToSign = xMsDate + "\n" +  "/" + _accountName + "/" + canonicalizedResource;
            // The key is expected as Base64; any other text makes Convert.FromBase64String throw
            // before a request is sent.
            var hmacSha256 = new HMACSHA256(Convert.FromBase64String(_apiKey));
            String sSig = Convert.ToBase64String(hmacSha256.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
            return "SharedKeyLite " + _accountName + ":" + sSig;                      
        }   
                    
        /// <summary>
        /// Create a md5 hash from a string
        /// </summary>
        /// <param name="md5Hash">Creator of the hash</param>
        /// <param name="input">The input to process</param>
        /// <returns>The hash string</returns>
        private string GetMd5Hash(MD5 md5Hash, string input)
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            var sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            foreach (byte t in data)
            {
                sBuilder.Append(t.ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        public string ConfigurationString
        {
            get
            {
                return string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, "Tables"); 
            }
        }

        public async Task<RequestHandlerResponse> Tables()
        {
            // Build request endpoint
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, "Tables");

            // DataServiceVersion identifies the minimum data service protocol version that is required to process the request.
            var xMsDate = GetXMsDate();
            // The same xMsDate goes into both the header and the signature; if they differ, the
            // service rejects the request.
            var requestHeaders = GetRequestHeaders(xMsDate);

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, "Tables");

            var request = new RequestHandler(serviceUrl, HttpMethod.Get, requestHeaders);
            request.AddAuthorization(authKey);
            request.SetAcceptHeader("application/json");
            return await request.Execute();
        }

        private static Dictionary<string, string> GetRequestHeaders(string xMsDate)
        {
            return new Dictionary<string, string>
            {
                  {"x-ms-date", xMsDate}, {"x-ms-version", "2013-08-15"},
                  {"Accept-Charset", "UTF-8"}, {"MaxDataServiceVersion", "3.0;NetFx"},
                  {"DataServiceVersion", "1.0;NetFx"}
            };
        }

        private static string GetXMsDate()
        {
            // "R" gives RFC 1123 format in GMT, e.g. "Sun, 06 Nov 1994 08:49:37 GMT", which is the
            // form x-ms-date requires.
            return DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Saves a entity on the table
        /// </summary>
        /// <param name="entity">Entity to save</param>
        /// <returns>Status created</returns>
        public async Task<string> SaveItem(IEntityTable entity)
        {
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, entity.GetTableStorageName());

            var xMsDate = GetXMsDate();
            var requestHeaders = GetRequestHeaders(xMsDate);

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, entity.GetTableStorageName());

            var request = new RequestHandler(serviceUrl, HttpMethod.Post, requestHeaders);
            request.AddAuthorization(authKey);
            request.SetRequestContent(entity.GetJsonStruct().ToString(), "application/json");

            return (await request.Execute()).Status;
        }

        /// <summary>
        ///     Insert or reemplaces a entity on the table
        /// </summary>
        /// <param name="entity">Entity to save</param>
        /// <returns>Status created</returns>
        public async Task<string> InsertOrReplaceItem(IEntityTable entity)
        {
            var tableStorageName = entity.GetTableStorageName()+"(PartitionKey='" + entity.GetPartitionKey() + "',RowKey='" + entity.GetRowKey() + "')";
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, tableStorageName);

            var xMsDate  = GetXMsDate();
            var requestHeaders = GetRequestHeaders(xMsDate);

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, tableStorageName);

            // A PUT to the entity address with no If-Match header is what makes this an
            // insert-or-replace instead of an update.
            var request = new RequestHandler(serviceUrl, HttpMethod.Put, requestHeaders);
            request.AddAuthorization(authKey);            
            request.SetRequestContent(entity.GetJsonStruct().ToString(), "application/json");
            
            return (await request.Execute()).Status;            
        }

        /// <summary>
        ///     Deletes a Entity
        /// </summary>
        public async Task<string> DeleteItem(IEntityTable entity)
        {
            var tableStorageName = entity.GetTableStorageName()+"(PartitionKey='" + entity.GetPartitionKey() + "',RowKey='" + entity.GetRowKey() + "')";
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, tableStorageName);

            var xMsDate = GetXMsDate();
            var requestHeaders = GetRequestHeaders(xMsDate);
            // A wildcard If-Match deletes the entity whatever its current ETag.
            requestHeaders["If-Match"] = "*";

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, tableStorageName);

            var request = new RequestHandler(serviceUrl, HttpMethod.Delete, requestHeaders);
            request.AddAuthorization(authKey);

            return (await request.Execute()).Status;
        }

        public async Task<RequestHandlerResponse> QueryEntity(IEntityTable entity)
        {
            var tableStorageName = entity.GetTableStorageName()+"(PartitionKey='" + entity.GetPartitionKey() + "',RowKey='" + entity.GetRowKey() + "')";
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, tableStorageName);

            var xMsDate = GetXMsDate();
            var requestHeaders = GetRequestHeaders(xMsDate);

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, tableStorageName);

            var request = new RequestHandler(serviceUrl, HttpMethod.Get, requestHeaders);
            request.AddAuthorization(authKey);
            request.SetAcceptHeader("application/json");

            return await request.Execute();
        }
    
        public async Task<RequestHandlerResponse> Filter(IEntityTable entity, string filter)
        {
            // 4° One Filter (http://msdn.microsoft.com/en-us/library/azure/dd894031.aspx)
            var tableStorageName = entity.GetTableStorageName() + "()?$filter=" + HttpUtility.UrlPathEncode(filter);
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, tableStorageName);

            // These headers repeat GetRequestHeaders field by field; a change to one set must also
            // be made to the other.
            var xMsDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);
            var requestHeaders = new Dictionary<string, string>
            {
                {"x-ms-date", xMsDate}, {"x-ms-version", "2013-08-15"}, {"Accept-Charset", "UTF-8"},
                {"MaxDataServiceVersion", "3.0;NetFx"}, {"DataServiceVersion", "1.0;NetFx"}
            };

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, tableStorageName);

            var request = new RequestHandler(serviceUrl, HttpMethod.Get, requestHeaders);
            request.AddAuthorization(authKey);
            request.SetAcceptHeader("application/json");

            return await request.Execute();
        }

        public async Task<RequestHandlerResponse> ExistItemByRowKey(IEntityTable entity)

        {
            // 3° One Filter (http://msdn.microsoft.com/en-us/library/azure/dd894031.aspx)
            var tableStorageName = entity.GetTableStorageName()+"()?$filter="  + HttpUtility.UrlPathEncode("(RowKey eq '" + entity.GetRowKey () +"')"); 
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, tableStorageName);

            var xMsDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);
            var requestHeaders = new Dictionary<string, string>() 
                  {{"x-ms-date", xMsDate }, {"x-ms-version", "2013-08-15"},
                  {"Accept-Charset", "UTF-8"}, {"MaxDataServiceVersion", "3.0;NetFx"},
                  {"DataServiceVersion", "1.0;NetFx"}
            };

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, tableStorageName);

            var request = new RequestHandler(serviceUrl, HttpMethod.Get, requestHeaders);
            request.AddAuthorization(authKey);
            request.SetAcceptHeader("application/json");

            return await request.Execute();           
        }

        public async Task<BatchHandlerResponse> SaveItems(System.Collections.Generic.List<IEntityTable> entities){
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, "$batch");

            // DataServiceVersion identifies the minimum data service protocol version that is required to process the request.
            var xMsDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);
            var requestHeaders = new Dictionary<string, string>() 
                  {{"x-ms-date", xMsDate }, {"x-ms-version", "2013-08-15"},
                  {"Accept-Charset", "UTF-8"}, {"MaxDataServiceVersion", "3.0;NetFx"},
                  {"DataServiceVersion", "1.0;NetFx"}
            };

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, "$batch");

            var request = new BatchHandler(serviceUrl, requestHeaders);
            request.AddAuthorization(authKey);

            List<BatchElement> batchElements = new List<BatchElement>(entities.Count);

            int numTransaction = 0;
            var rowKeyCounts = new Dictionary<string, int>();
            foreach (IEntityTable entity in entities)
            {
                // Añadimos secuencia al row key (el numTransaction unicamente evita que se encuentren dos elementos en el mismo batch con el mismo row key)
                var entityTable = entity as EntityTable;
                // The sequence is counted per RowKey, so equal keys get distinct suffixes wherever
                // they appear in the list.
                rowKeyCounts.TryGetValue(entityTable.RowKey ?? "", out numTransaction);
                numTransaction++;
                rowKeyCounts[entityTable.RowKey ?? ""] = numTransaction;
                // This changes the caller's entity. A RowKey "abc" becomes "abc00001", then
                // "abc00002" for the next equal key. A non-EntityTable item makes entityTable null
                // and throws.
                entityTable.RowKey = entityTable.RowKey + numTransaction.ToString().PadLeft(5, '0');
                batchElements.Add(new BatchElement
                {
                    // Insert                    
                    Method = HttpMethod.Post,
                    
                    Url = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, entity.GetTableStorageName()),
                    Content = entity.GetJsonStruct().ToString(),
                    ContentType = "json"
                });
            }

            // Every element goes into one changeset, so the service applies them all together or
            // none of them.
            request.AddContents("changetset:sendrequest", batchElements);

            return (await request.Execute());
        }

        /// <summary>
        ///     Performs a batch operation
        /// </summary>
        /// <param name="batchElements">List of batch elements</param>
        /// <returns></returns>
        public async Task<BatchHandlerResponse> PerformEntityGroupTransaction(List<BatchElement> batchElements)
        {
            // Generate service url
            var serviceUrl = string.Format("https://{0}.table.{1}/{2}", _accountName, _suffix, "$batch");

            // Operation header
            // DataServiceVersion identifies the minimum data service protocol version that is required to process the request.
            var xMsDate = GetXMsDate();
            var requestHeaders = GetRequestHeaders(xMsDate);

            // Create the authorization signature
            var authKey = GenerateSignatureKey(xMsDate, "$batch");

            var request = new BatchHandler(serviceUrl, requestHeaders);
            request.AddAuthorization(authKey);
            
            request.AddContents("changetset:sendrequest", batchElements);

            return await request.Execute();
        }
    }
}
