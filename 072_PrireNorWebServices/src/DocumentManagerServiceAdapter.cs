/*
 * Implements the cloud storage adapter by calling a document manager REST service over HTTP with
 * basic authentication. Interface calls combine the plain file id with the current environment id
 * into a FileId. They then block on an async HTTP call started with Task.Run. The environment id
 * is read once from a settings JSON, after first posting that environment to the service when it
 * lists zones, and is kept in static fields shared by all instances. Every request goes through
 * one retry policy, which retries failures other than 404 and 403, and thrown exceptions, up to
 * three times.
 */
namespace PrireNor.Web.Services
{
    using PrireNor.Web.Interfaces.CloudStorage;

    using Prirenor.Injection.Attributes;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Polly;
    using Polly.Retry;

    using Prirenor.Settings;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// ICloudStorageAdapter implementation for DM service storage system
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class DocumentManagerServiceAdapter : ICloudStorageAdapter
    {
        /// <summary>
        /// Cache of the document environment data
        /// </summary>
        private static string _curEnvironment;
        /// <summary>
        /// Null until BuildEnvironment parses idEnv. The field is static, so the first instance to
        /// need the id fills it for every later instance in the process.
        /// </summary>
        private static Guid? _curEnvironmentId;
        /// <summary>
        /// Built once per instance in the constructor and reused for every request that instance
        /// makes.
        /// </summary>
        private readonly AsyncPolicy<HttpResponseMessage> _policy;
        /// <summary>
        /// Filled lazily by AuthInfo from a settings JSON object with User and Password members.
        /// </summary>
        private AuthenticationInfo _authInfo;
        #region ICloudStorageAdapter

        public bool IsStorageAvailable()
        {
            // This implementation is not supported anymore.
            return false;
        }

        bool ICloudStorageAdapter.ExistsBlob(string fileId)
        {
            // Existence checks are not offered; callers get NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The workaround delegate is ignored. Deletion always goes to the service under the
        /// current environment and returns whether the service answered with a success status.
        /// </summary>
        bool ICloudStorageAdapter.DeleteBlob(string fileId, Func<bool> workaroundDeleteFunc) => this.DeleteBlob(new FileId { IdEnvironment = CurrentEnvironment, IdFile = fileId });

        /// <summary>
        /// Returns null when the service answers with a failure status; the workaround delegate is
        /// not used.
        /// </summary>
        MemoryStream ICloudStorageAdapter.DownloadBlob(string fileId, Func<byte[]> workaroundDownloadFunc) => this.DownloadBlob(new FileId { IdEnvironment = CurrentEnvironment, IdFile = fileId });

        /// <summary>
        /// A non-success response surfaces as a DocumentManagerException that carries the HTTP
        /// status code.
        /// </summary>
        void ICloudStorageAdapter.UploadBlob(Stream fileContents, string fileId, string filename) => this.UploadBlob(fileContents, new FileId { IdEnvironment = CurrentEnvironment, IdFile = fileId }, filename);

        #endregion

        private AuthenticationInfo AuthInfo
        {
            get
            {
                // The setting is read and parsed only the first time it is needed on this
                // instance.
                return _authInfo ?? (_authInfo = JsonConvert.DeserializeObject<AuthenticationInfo>(CSettingsFactory.Settings["Cloud_DM_DocumentManagerAuth"]));
            }
        }

        private Guid CurrentEnvironment
        {
            get
            {
                // The first access in the process triggers BuildEnvironment; later accesses return
                // the static id without reading settings again.
                if(!_curEnvironmentId.HasValue)
                {
                    this.BuildEnvironment();
                }

                return _curEnvironmentId.Value;
            }
        }

        public DocumentManagerServiceAdapter()
        {
            _policy = this.DefinePolicyDefinitionAsync();
        }

        /// <summary>
        /// Build the document environment object and save it in cache, also creates the environment if it is new
        /// </summary>      
        /// <remarks>Document environment is saved in cache to avoid to query the DM service on every operation</remarks>
        private void BuildEnvironment()
        {
            // The environment is configured as a JSON document, which must hold an idEnv GUID
            // string.
            var environmentAsJson = CSettingsFactory.Settings["Cloud_DM_CurrentDocumentEnvironment"];

            if (string.IsNullOrWhiteSpace(environmentAsJson))
            {
                // A missing or blank setting is reported with status 503 before any parsing.
                throw new DocumentManagerException(503, "DocumentManagerAdapter - Invalid Environment Configuration");
            }

            JObject environment = JObject.Parse(environmentAsJson);
            JToken zonesInfo;
            // Only an environment that lists zones is posted to the service for creation; one
            // without zones is used as configured.
            if (environment.TryGetValue("zones", out zonesInfo))
            {
                // Task.Run moves the async call off the calling thread before blocking on it, so
                // its continuations do not need the request's synchronization context.
                Task.Run(() => this.CreateEnvironmentAsync(environmentAsJson)).GetAwaiter().GetResult();
            }

            _curEnvironment = environmentAsJson;
            // Guid.Parse throws if idEnv is missing or is not a GUID. The cached id then stays
            // unset, and the next access tries BuildEnvironment again.
            _curEnvironmentId = Guid.Parse((string)environment["idEnv"]);
        }

        public long GetStoredFilesSize()
        {
            //This operation would not be supported in the DM REST service.
            throw new NotSupportedException();
        }

        public string GetLargestFile()
        {
            //This operation would not be supported in the DM REST service.
            throw new NotSupportedException();
        }

        public System.Collections.Generic.IEnumerable<string> ListStoredFiles(int fileAmount = -1)
        {
            //This operation would not be supported in the DM REST service.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes  the blob that has the given fileId value
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        private bool DeleteBlob(FileId fileId)
        {
            // Blocks until the policy finishes. With all three retries that means 2 + 4 + 8 = 14
            // seconds of waiting plus the time of the four requests.
            return Task.Run(() => this.DeleteFileAsync(fileId)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Download the blob that has the given fileId value
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns>Memorystream containing file</returns>
        private MemoryStream DownloadBlob(FileId fileId)
        {
            // Null means the final response carried a failure status.
            var response = Task.Run(() => this.GetFileAsync(fileId)).GetAwaiter().GetResult();

            if (response != null && response.Stream != null)
            {
                var file = new MemoryStream();
                // The content is copied into memory, so the caller gets a seekable stream that
                // does not depend on the HTTP response. Position is reset so reading starts at the
                // first byte.
                response.Stream.CopyTo(file);
                file.Position = 0;

                return file;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Upload a blob with contents stored in fileContents, and fileId as the identifier for the file
        /// </summary>
        /// <param name="fileContents">File data</param>
        /// <param name="fileId">File Identifier</param>
        /// <param name="filename">Original filename</param>
        /// <remarks>Method stores file in Document Manager Service</remarks>        
        private void UploadBlob(Stream fileContents, FileId fileId, string filename)
        {
            var createFileResponse = Task.Run(() => this.CreateFileAsync(fileContents, fileId, filename)).GetAwaiter().GetResult();
            if(!createFileResponse.IsSuccessStatusCode)
            {
                // The exception carries the status code and reason phrase of the last attempt.
                throw new DocumentManagerException((int)createFileResponse.StatusCode, createFileResponse.ReasonPhrase);
            }
        }

        private async Task<HttpResponseMessage> CreateFileAsync(Stream stream, FileId fileId, string filename)
        {
            // The stream is read once into a byte array before the policy runs. Each retry then
            // builds its content from these bytes, not from a stream that was already consumed.
            var fileData = ReadFully(stream);
            var result = await this._policy.ExecuteAsync(async () =>
            {
                // A new client is created and disposed for each attempt, so every retry gets fresh
                // headers.
                using (HttpClient client = this.GetHttpClient())
                {
                    using (ByteArrayContent fileContent = new ByteArrayContent(fileData))
                    {
                        fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                        {
                            FileName = filename,
                            Name = filename,
                            Size = stream.Length
                        };

                        // The environment id and file id travel as a URL-encoded form part next to
                        // the file part, in one multipart body.
                        var dict = new Dictionary<string, string>();
                        dict.Add("idEnv", fileId.IdEnvironment.ToString());
                        dict.Add("idFile", fileId.IdFile);

                        using (FormUrlEncodedContent formData = new FormUrlEncodedContent(dict))
                        {
                            using (MultipartFormDataContent content = new MultipartFormDataContent())
                            {
                                content.Add(formData);
                                content.Add(fileContent);
                                return await client.PostAsync("api/files", content);
                            }
                        }
                    }
                }
            });
            return result;
        }

        private static byte[] ReadFully(Stream input)
        {
            using(var stream = new MemoryStream())
            {
                input.CopyTo(stream);
                return stream.ToArray();
            }
        }

        private async Task<FileInf> GetFileAsync(FileId fileId)
        {
            var response = await _policy.ExecuteAsync(async () =>
            {
                using (HttpClient client = GetHttpClient())
                {
                    // The file is addressed by environment id and then file id in the path.
                    return await client.GetAsync($"api/files/{fileId.IdEnvironment}/{fileId.IdFile}");
                }
            });
            if (response.IsSuccessStatusCode)
            {
                var result = new FileInf();
                // A success response must carry a Content-Disposition header; without one, this
                // line throws.
                result.FileName = response.Content.Headers.ContentDisposition.FileName.ToString();
                Stream stream = await response.Content.ReadAsStreamAsync();
                // The stream is handed out unread; DownloadBlob copies it before returning.
                result.Stream = stream;
                return result;
            }
            else
            {
                return null;
            }
        }

        private async Task<bool> DeleteFileAsync(FileId fileId)
        {
            var response = await _policy.ExecuteAsync(async () =>
            {
                using (HttpClient client = GetHttpClient())
                {
                   return await client.DeleteAsync($"api/files/{fileId.IdEnvironment}/{fileId.IdFile}");
                }
            });
            // 403 and 404 come back at once without retries, so deleting a missing file reports
            // false quickly.
            return response.IsSuccessStatusCode;
        }

        private HttpClient GetHttpClient()
        {
            // The base address is read from settings on every call, and relative paths such as
            // api/files resolve against it.
            var httpClient = new HttpClient
            {
                BaseAddress = new Uri(CSettingsFactory.Settings["Cloud_DM_DocumentManagerService"])
            };
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Every request carries basic authentication built from AuthInfo.
            httpClient.DefaultRequestHeaders.Authorization = CreateBasicAuthorizationHeader(this.AuthInfo.User, this.AuthInfo.Password);

            return httpClient;
        }

        /// <summary>
        /// Create a new document environment in Document Manager Service using the given json data
        /// </summary>
        /// <param name="environmentAsJson">data of the environment as json</param>
        /// <returns>async task awaiting for response</returns>
        private async Task<HttpResponseMessage> CreateEnvironmentAsync(string environmentAsJson)
        {
            return await _policy.ExecuteAsync(async () =>
            {
                using (HttpClient client = GetHttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // The whole environment JSON is sent in one form field named environment.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("environment", environmentAsJson)
                    });

                    return await client.PostAsync("api/environment", formContent);
                }
            });
        }

        /// <summary>
        /// Create the Authorization Header with the given credentials
        /// </summary>
        /// <param name="clientId">User id with application API permissions</param>
        /// <param name="clientSecret">User Secret with appropriate API privileges</param>
        /// <returns>AuthenticationHeaderValue used to add credentials to the Http Headers in each API call</returns>
        private AuthenticationHeaderValue CreateBasicAuthorizationHeader(string clientId, string clientSecret)
        {
            string scheme = "Basic";
            // The token is the ASCII text "user:password" encoded as base64, as basic
            // authentication requires.
            string token = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{clientId}:{clientSecret}"));

            return new AuthenticationHeaderValue(scheme, token);
        }

        /// <summary>
        /// Http exception code, the following codes shouldn't go to 503 because are user's errors
        /// </summary>
        private HttpStatusCode[] _breakerStatusCodes = new[]
        {
            HttpStatusCode.NotFound,
            HttpStatusCode.Forbidden
        };

        /// <summary>
        /// Define the Async policy definition to be able to retry in case of error
        /// </summary>              
        private AsyncPolicy<HttpResponseMessage> DefinePolicyDefinitionAsync()
        {
            // A response counts as failed when it is not 2xx and not 404 or 403; thrown exceptions
            // are also retried. Attempts 1, 2 and 3 wait 2, 4 and 8 seconds. After the third
            // retry, the last response is returned or the last exception is rethrown.
            var retryPolicy = Policy.HandleResult<HttpResponseMessage>(r => !r.IsSuccessStatusCode && !_breakerStatusCodes.Any(bc => bc == r.StatusCode)).Or<Exception>()
                 .WaitAndRetryAsync(retryCount: 3, sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
            return retryPolicy;
        }

        /// <summary>
        /// Holds the file name from the response headers and the still-open response stream.
        /// </summary>
        private class FileInf
        {
            public string FileName;
            public Stream Stream;
        }

        /// <summary>
        /// Matches the shape of the JSON authentication setting.
        /// </summary>
        private class AuthenticationInfo
        {
            public string User;
            public string Password;
        }
    }
}
