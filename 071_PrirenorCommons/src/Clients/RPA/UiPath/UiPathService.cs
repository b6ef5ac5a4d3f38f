/*
 * Wraps a remote orchestration REST API in blocking calls that sign in, read processes, releases,
 * robots, queues and jobs, start jobs and add or read queue items. A token from Authenticate or
 * CloudAuthentication is passed as the first argument of the other public methods. Each public
 * method runs a private async builder on the thread pool and waits for it; the builder forms a URL
 * from BaseAddress plus an OData path, with a JSON body for posts, and hands it to SendAsync.
 * SendAsync puts the bearer token into the shared Headers dictionary, sends the request and
 * returns status and body as a Response. The public method then either throws
 * UiPathServiceException from an Error body or deserializes the expected model.
 */
using Prirenor.Commons.Clients.RPA.UiPath.Model;
using Prirenor.Commons.Clients.RPA.UiPath.Models;
using Prirenor.Commons.Util.Helper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.Commons.Clients.RPA.UiPath
{
    public class UiPathService
    {
        /// <summary>
        /// Sends every built request; the first two constructors create it from the optional proxy,
        /// the third takes it from the caller.
        /// </summary>
        private readonly IHttpClientHelper _httpClientHelper;
        /// <summary>
        /// Headers sent with every request. The tenant entry set by the second constructor stays
        /// for the object's life, while SendAsync swaps the Authorization entry on each call, so
        /// all calls on one instance share this dictionary.
        /// </summary>
        private Dictionary<string, string> Headers { get; }

        /// <summary>
        /// Prefix of every request URL except the cloud token request; Authenticate(Connection)
        /// overwrites it, so later calls on the instance go to the connection's server.
        /// </summary>
        private string BaseAddress { get; set; }

        /// <summary>
        /// Uses the given base address as is and sends no extra headers.
        /// </summary>
        public UiPathService(string baseAddress = "https://platform.uipath.com/api/", WebProxy webProxy = null)
        {
            BaseAddress = baseAddress;
            _httpClientHelper = new HttpClientHelper(webProxy);
            Headers = new Dictionary<string, string>();
        }

        public UiPathService(string baseAddress, string accountLogicalName, string tenantLogicalName,  WebProxy webProxy = null)
        {
            // With a null or empty base address the account and tenant names are ignored and a
            // fixed default host is used; otherwise the three parts are joined, so base B, account
            // acc and tenant ten give B/acc/ten/.
            BaseAddress = string.IsNullOrEmpty(baseAddress)? "https://platform.uipath.com/" : baseAddress + "/" + accountLogicalName + "/" + tenantLogicalName + "/";
            _httpClientHelper = new HttpClientHelper(webProxy);
            // The tenant header is added in both branches, even when the default host was chosen.
            Headers = new Dictionary<string, string>() { { "X-UIPATH-TenantName", tenantLogicalName } };
        }

        /// <summary>
        /// Takes the caller's HTTP helper as is; no proxy or default headers are set up.
        /// </summary>
        public UiPathService(string baseAddress, IHttpClientHelper httpClientHelper)
        {
            BaseAddress = baseAddress;
            _httpClientHelper = httpClientHelper;
            Headers = new Dictionary<string, string>();
        }

        public string Authenticate(Connection connection)
        {
            // Changes BaseAddress for this sign-in and for every later call on the instance.
            BaseAddress = connection.Server;
            return Authenticate(connection.TenancyName, connection.UsernameOrEmailAddress, connection.Password);
        }

        /// <summary>
        /// Posts the credentials with no Authorization header and returns the Result field of the
        /// Token body.
        /// </summary>
        public string Authenticate(string tenant, string username, string password)
        {
            // Task.Run starts the async call on the thread pool, so its continuations don't need
            // the caller's synchronization context that GetResult blocks; GetResult rethrows the
            // original exception rather than an AggregateException. Every public method below uses
            // this pattern.
            var response = Task.Run(() =>
            {
                return this.AuthenticateAsync(tenant, username, password);

            }).GetAwaiter().GetResult();

            // A failed status becomes UiPathServiceException with the Error body's message and the
            // HTTP status; every public method handles failure the same way.
            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var obj = JsonConvert.DeserializeObject<Token>(response.Content);
            return obj.Result;
        }

        /// <summary>
        /// Trades userKey as a refresh token for an access token at a fixed endpoint that does not
        /// depend on BaseAddress, and returns only access_token.
        /// </summary>
        public string CloudAuthentication(string userKey, string clientId)
        {
            var response = Task.Run(() =>
            {
                return this.CloudAuthenticationAsync(userKey, clientId);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            // CloudAuthentication marks id_token as required, so a success body without it makes
            // this deserialization throw.
            var result = JsonConvert.DeserializeObject<CloudAuthentication>(response.Content);
            return result.AccessToken;
        }

        /// <summary>
        /// Returns the versions that the process-versions OData function lists for processId.
        /// </summary>
        public Process[] GetProcessVersions(string token, string processId)
        {
            Response response= Task.Run(() =>
            {
                return this.GetProcessVersionsAsync(token,processId);
                
            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            // The function result comes in an OData envelope whose value array is returned.
            var process = JsonConvert.DeserializeObject<ODataResponse<Process[]>>(response.Content);
            return process.Value;

        }

        /// <summary>
        /// Returns every process the endpoint lists, unfiltered.
        /// </summary>
        public Process[] GetProcesses(string token)
        {
            Response response = Task.Run(() =>
            {
                return this.GetProcessesAsync(token);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var processes = JsonConvert.DeserializeObject<ODataResponse<Process[]>>(response.Content);
            return processes.Value;

        }

        /// <summary>
        /// Looks one process up by Id through a filter query rather than a by-key URL.
        /// </summary>
        public Process GetProcess(string token, string processId)
        {
            Response response = Task.Run(() =>
            {
                return this.GetProcessAsync(token, processId);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            // The filter query answers with an OData list; only its first entry is returned, and
            // an empty list makes the index throw.
            var process = JsonConvert.DeserializeObject<ODataResponse<Process[]>>(response.Content);
            return process.Value[0];

        }


        /// <summary>
        /// Reads the queue definitions, not the items inside them.
        /// </summary>
        public Queue[] GetQueues(string token)
        {
            Response response = Task.Run(() =>
            {
                return this.GetQueuesAsync(token);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var processes = JsonConvert.DeserializeObject<ODataResponse<Queue[]>>(response.Content);
            return processes.Value;

        }

        public Release[] GetReleases(string token)
        {
            Response response = Task.Run(() =>
            {
                return this.GetReleasesAsync(token);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var processes = JsonConvert.DeserializeObject<ODataResponse<Release[]>>(response.Content);
            return processes.Value;

        }

        /// <summary>
        /// Fetches all robots, then returns only the enabled ones.
        /// </summary>
        public Model.Robots[] GetRobots(string token)
        {
            Response response = Task.Run(() =>
            {
                return this.GetRobotsAsync(token);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var robots = JsonConvert.DeserializeObject<ODataResponse<Model.Robots[]>>(response.Content);

            var enableRobots = new List<Model.Robots>();

            // Only robots whose Enabled equals true are kept; an empty or all-disabled list gives
            // an empty array.
            foreach (var item in robots.Value)
            {
                if (item.Enabled == true)
                {
                    enableRobots.Add(item);
                }
            }
            return enableRobots.ToArray();

        }

        /// <summary>
        /// Starts one job for the release with the RobotCount strategy, one robot, no specific
        /// robot ids and no input arguments.
        /// </summary>
        public Job StartJob(string token, string releaseKey)
        {
            Response response = Task.Run(() =>
            {
                return this.StartJobAsync(token, releaseKey);
            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var job = JsonConvert.DeserializeObject<ODataResponse<Job[]>>(response.Content);
            // The start call answers with a list of jobs; only the first is returned, and an empty
            // list makes the index throw.
            return job.Value[0];

        }

        /// <summary>
        /// Lists releases whose ProcessKey equals processKey; GetReleasesByKey filters on the
        /// release Key instead.
        /// </summary>
        public Release[] GetReleasesByProcessKey(string token, string processKey)

        {
            Response response = Task.Run(() =>
            {
                return this.GetReleasesByProcessKeyAsync(token, processKey);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var processes = JsonConvert.DeserializeObject<ODataResponse<Release[]>>(response.Content);
            return processes.Value;

        }

        /// <summary>
        /// Returns an array even though a single key is matched; an unknown key gives an empty
        /// array.
        /// </summary>
        public Release[] GetReleasesByKey(string token, string releaseKey)
        {
            Response response = Task.Run(() =>
            {
                return this.GetReleasesByKeyAsync(token, releaseKey);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var processes = JsonConvert.DeserializeObject<ODataResponse<Release[]>>(response.Content);
            return processes.Value;

        }


        /// <summary>
        /// Reads one job by its id.
        /// </summary>
        public Job GetJob(string token, string jobId)
        {
            Response response = Task.Run(() =>
            {
                return this.GetJobAsync(token, jobId);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }


            // A by-key URL returns a single entity, so the body is read as Job rather than an
            // OData list.
            var job = JsonConvert.DeserializeObject<Job>(response.Content);
            return job;

        }

        /// <summary>
        /// Returns the job list as the endpoint sends it, with no filter.
        /// </summary>
        public Job[] GetJobs(string token)
        {
            Response response = Task.Run(() =>
            {
                return this.GetJobsAsync(token);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var jobs = JsonConvert.DeserializeObject<ODataResponse<Job[]>>(response.Content);
            return jobs.Value;

        }

        /// <summary>
        /// Adds content as the item's specific content with Normal priority and no dates or
        /// reference, and returns the created item.
        /// </summary>
        public QueueItemResponse<T> AddQueueItem<T>(string token, string queueName, T content)
        {
            Response response = Task.Run(() =>
            {
                return this.AddQueueItemAsync(token, queueName, content);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var result = JsonConvert.DeserializeObject<QueueItemResponse<T>>(response.Content);
            return result;

        }

        /// <summary>
        /// Like AddQueueItem but reads the optional keys priority, dueDate, deferDate and reference
        /// from systemParameters.
        /// </summary>
        public QueueItemResponse<T> AddQueueItemWithSystemParameters<T>(string token, string queueName, T content, Dictionary<string, string> systemParameters)
        {
            Response response = Task.Run(() =>
            {
                // A missing priority becomes Normal; missing dates or reference become null. Dates
                // go through DateTime.Parse with the current culture, so a value it can't parse
                // throws FormatException from inside the task, and the parsed value is formatted
                // with no time-zone conversion and a literal Z, so 14:30 on some day becomes
                // yyyy-MM-ddT14:30:00.000Z.
                return this.AddQueueItemAsyncWithSystemParameters(token, queueName, content, systemParameters.ContainsKey("priority") ? systemParameters["priority"]: "Normal", systemParameters.ContainsKey("dueDate") ? DateTime.Parse(systemParameters["dueDate"]).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'") : null, systemParameters.ContainsKey("deferDate") ? DateTime.Parse(systemParameters["deferDate"]).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'") : null, systemParameters.ContainsKey("reference") ? systemParameters["reference"] : null);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var result = JsonConvert.DeserializeObject<QueueItemResponse<T>>(response.Content);
            return result;

        }

        /// <summary>
        /// Starts jobs with the All strategy, no robot ids or robot count, and the caller's input
        /// arguments; only the first returned job comes back.
        /// </summary>
        public Job StartJobWithParameters(string token, string releaseKey, string inputArguments)
        {
            Response response = Task.Run(() =>
            {
                return this.StartJobWithParametersAsync(token, releaseKey, inputArguments);
            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var job = JsonConvert.DeserializeObject<ODataResponse<Job[]>>(response.Content);
            return job.Value[0];

        }

        /// <summary>
        /// Passes the caller's strategy, robot ids, robot count and input arguments through
        /// unchanged, with JobsCount 0.
        /// </summary>
        public Job StartJobWithStrategyArguments(string token, string releaseKey, string inputArguments, string strategy, int[] robotIds, int numberOfRobots)
        {
            Response response = Task.Run(() =>
            {
                return this.StartJobWithStrategyArgumentsAsync(token, releaseKey, inputArguments, strategy, robotIds, numberOfRobots);
            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var job = JsonConvert.DeserializeObject<ODataResponse<Job[]>>(response.Content);
            return job.Value[0];

        }

        /// <summary>
        /// Same as StartJobWithStrategyArguments but sends no input arguments and leaves JobsCount
        /// at its default.
        /// </summary>
        public Job StartJobWithStrategy(string token, string releaseKey, string strategy, int[] robotIds,  int numberOfRobots)
        {
            Response response = Task.Run(() =>
            {
                return this.StartJobWithStrategyAsync(token, releaseKey, strategy, robotIds, numberOfRobots);
            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var job = JsonConvert.DeserializeObject<ODataResponse<Job[]>>(response.Content);
            return job.Value[0];

        }

        /// <summary>
        /// Reads one queue item by id with its Robot expanded, and returns its specific content as
        /// a string-to-object dictionary.
        /// </summary>
        public QueueItemResponse<Dictionary<string, object>> GetQueueItemResponse(string token, string queueItemId)
        {
            Response response = Task.Run(() =>
            {
                return this.GetQueueItemResponseAsync(token, queueItemId );

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var result = JsonConvert.DeserializeObject<QueueItemResponse<Dictionary<string, object>>>(response.Content);
            return result;

        }

        /// <summary>
        /// Returns the processing history of one queue item, newest page only as the request limits
        /// it.
        /// </summary>
        public QueueitemHistory[] GetQueueitemHistory(string token, string queueitemId)
        {
            Response response = Task.Run(() =>
            {
                return this.GetItemProcessingHistory(token, queueitemId);

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var processes = JsonConvert.DeserializeObject<ODataResponse<QueueitemHistory[]>>(response.Content);
            return processes.Value;
        }



        /// <summary>
        /// Lists the robots that the robots-for-process OData function returns for processId.
        /// </summary>
        public Robot[] GetRobotForProcess(string token, string processId)
        {
            Response response = Task.Run(() =>
            {
                return this.GetRobotsForProcessAync(token, processId );

            }).GetAwaiter().GetResult();

            if (!response.Ok)
            {
                var error = JsonConvert.DeserializeObject<Error>(response.Content);
                throw new UiPathServiceException(error.Message, response.StatusCode);
            }

            var processes = JsonConvert.DeserializeObject<ODataResponse<Robot[]>>(response.Content);
            return processes.Value;

        }
        #region private

        private async Task<Response> GetProcessesAsync(string token)
        {
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Processes"), HttpMethod.Get, null, "Bearer "+token);
        }

        private async Task<Response> GetRobotsAsync(string token)
        {
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Robots"), HttpMethod.Get, null, "Bearer "+token);
        }

        private async Task<Response> AuthenticateAsync(string tenant, string username, string password)
        {
            var content = JsonConvert.SerializeObject(new Credential { TenancyName = tenant, UsernameOrEmailAddress = username, Password = password });
            
            // The empty authentication header makes SendAsync drop any Authorization entry, so
            // sign-in goes out without a bearer token.
            return await this.SendAsync(new Uri(this.BaseAddress + "/api/Account/Authenticate"), HttpMethod.Post, new StringContent(content, Encoding.UTF8, "application/json"), "");
        }

        private async Task<Response> CloudAuthenticationAsync(string userKey, string clientId)
        {
            const string baseAddress = "https://account.uipath.com/oauth/token";
            // The grant type is fixed to refresh_token and userKey fills the refresh_token field;
            // CloudCredential requires client_id, so a null clientId makes serialization throw.
            var content = JsonConvert.SerializeObject(new CloudCredential { GrantType = "refresh_token", ClientId = clientId, RefreshToken = userKey });
            return await this.SendAsync(new Uri(baseAddress), HttpMethod.Post, new StringContent(content, Encoding.UTF8, "application/json"), "");
        }
        private async Task<Response> GetProcessVersionsAsync(string token, string processId)
        {
            // processId is placed in single quotes as the OData function parameter.
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Processes/UiPath.Server.Configuration.OData.GetProcessVersions(processId='"+processId+"')"), HttpMethod.Get, null, "Bearer " + token);
        }

        private async Task<Response> GetProcessAsync(string token, string processId)
        {
            // The id is compared as a quoted string inside the $filter expression.
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Processes?$filter=Id eq '" + processId + "'"), HttpMethod.Get, null, "Bearer " + token);
        }
        private async Task<Response> GetQueuesAsync(string token)
        {
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/QueueDefinitions"), HttpMethod.Get, null, "Bearer " + token);
        }

        private async Task<Response> GetReleasesAsync(string token)
        {
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Releases"), HttpMethod.Get, null, "Bearer " + token);
        }

        private async Task<Response> GetReleasesByProcessKeyAsync(string token, string processKey)
        {
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Releases?$filter=ProcessKey eq '" + processKey + "'"), HttpMethod.Get, null, "Bearer " + token);
        }

        private async Task<Response> GetJobAsync(string token, string jobId)
        {
            // jobId goes inside the key parentheses unquoted, as the caller gave it.
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Jobs(" + jobId + ")"), HttpMethod.Get, null, "Bearer " + token);
        }

        private async Task<Response> GetJobsAsync(string token)
        {
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Jobs"), HttpMethod.Get, null, "Bearer " + token);
        }

        private async Task<Response> StartJobAsync(string token, string releaseKey)
        {
            // Fixed start info: one robot, RobotCount strategy, empty robot id list and Manual
            // source.
            var content = JsonConvert.SerializeObject(new StartJobInfo
            {
                StartInfo = new StartInfo
                {
                    NoOfRobots = 1,
                    ReleaseKey = releaseKey,
                    RobotIds = new int[0],
                    Source = "Manual",
                    Strategy = "RobotCount"
                }
            });

            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Jobs/UiPath.Server.Configuration.OData.StartJobs"), HttpMethod.Post, new StringContent(content, Encoding.UTF8, "application/json"), "Bearer " + token);
        }

        private async Task<Response> StartJobWithParametersAsync(string token, string releaseKey, string inputArguments)
        {
            // All strategy with NoOfRobots and JobsCount 0 and an empty robot id list;
            // inputArguments is sent as the raw string the caller built.
            var content = JsonConvert.SerializeObject(new StartJobInfo
            {
                StartInfo = new StartInfo
                {
                    ReleaseKey = releaseKey,
                    RobotIds = new int[0],
                    NoOfRobots = 0,
                    JobsCount = 0,
                    Strategy = "All",
                    Source = "Manual",
                    InputArguments = inputArguments
                }
            });

            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Jobs/UiPath.Server.Configuration.OData.StartJobs"), HttpMethod.Post, new StringContent(content, Encoding.UTF8, "application/json"), "Bearer " + token);
        }

        private async Task<Response> StartJobWithStrategyArgumentsAsync(string token, string releaseKey, string inputArguments, string strategy, int[] robotIds, int numberOfRobots)
        {
            var content = JsonConvert.SerializeObject(new StartJobInfo
            {
                StartInfo = new StartInfo
                {
                    ReleaseKey = releaseKey,
                    RobotIds = robotIds,
                    NoOfRobots = numberOfRobots,
                    JobsCount = 0,
                    Strategy = strategy,
                    Source = "Manual",
                    InputArguments = inputArguments
                }
            });

            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Jobs/UiPath.Server.Configuration.OData.StartJobs"), HttpMethod.Post, new StringContent(content, Encoding.UTF8, "application/json"), "Bearer " + token);
        }

        private async Task<Response> StartJobWithStrategyAsync(string token, string releaseKey, string strategy, int[] robotIds, int numberOfRobots)
        {
            // JobsCount and InputArguments are not set here, so they keep StartInfo's defaults.
            var content = JsonConvert.SerializeObject(new StartJobInfo
            {
                StartInfo = new StartInfo
                {
                    ReleaseKey = releaseKey,
                    RobotIds = robotIds,
                    NoOfRobots = numberOfRobots,
                    Strategy = strategy,
                    Source = "Manual",
                }
            });

            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Jobs/UiPath.Server.Configuration.OData.StartJobs"), HttpMethod.Post, new StringContent(content, Encoding.UTF8, "application/json"), "Bearer " + token);
        }

        private async Task<Response> AddQueueItemAsync<T>(string token, string queueName, T content)
        {
            // Priority is always Normal here; DueDate, DeferDate and Reference are left unset.
            var jsonContent = JsonConvert.SerializeObject(new QueueItem<T>
            {
                ItemData = new ItemData<T>
                {
                    Name = queueName,
                    Priority = "Normal",
                    SpecificContent = content
                }
            });

            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Queues/UiPathODataSvc.AddQueueItem"), HttpMethod.Post, new StringContent(jsonContent, Encoding.UTF8, "application/json"), "Bearer " + token);
        }

        private async Task<Response> AddQueueItemAsyncWithSystemParameters<T>(string token, string queueName, T content, string priority, string dueDate, string deferDate, string reference)
        {
            // Priority, dates and reference arrive already defaulted and formatted by
            // AddQueueItemWithSystemParameters.
            var jsonContent = JsonConvert.SerializeObject(new QueueItem<T>
            {
                ItemData = new ItemData<T>
                {
                    Name = queueName,
                    Priority = priority,
                    DueDate = dueDate,
                    DeferDate = deferDate,
                    Reference = reference,
                    SpecificContent = content
                }
            });

            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Queues/UiPathODataSvc.AddQueueItem"), HttpMethod.Post, new StringContent(jsonContent, Encoding.UTF8, "application/json"), "Bearer " + token);
        }

        private async Task<Response> GetQueueItemResponseAsync(string token, string queueItemId)
        {
            // $expand=Robot asks for the processing robot to be included in the item.
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/QueueItems(" + queueItemId + ")?$expand=Robot"), HttpMethod.Get, null, "Bearer " + token);
        }

        private async Task<Response> GetReleasesByKeyAsync(string token, string releaseKey)
        {
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Releases?$filter=Key eq '" + releaseKey + "'"), HttpMethod.Get, null, "Bearer " + token);
        }

        private async Task<Response> GetItemProcessingHistory(string token, string queueitemId)
        {
            // $top=10 caps the history at ten entries per call, and $expand=Robot includes each
            // entry's robot.
            return await this.SendAsync(
                new Uri(this.BaseAddress +
                "/odata/QueueItems(" + queueitemId +
                ")/UiPathODataSvc.GetItemProcessingHistory?$top=10&$expand=Robot"),
                HttpMethod.Get,
                null,
                "Bearer " + token);
        }

        private async Task<Response> GetRobotsForProcessAync(string token, string processId)
        {
            return await this.SendAsync(new Uri(this.BaseAddress + "/odata/Robots/UiPath.Server.Configuration.OData.GetRobotsForProcess(processId='" + processId + "')"), HttpMethod.Get, null, "Bearer " + token);
        }

        /// <summary>
        /// Builds, sends and reads one request; a failed status does not throw here, callers check
        /// Ok.
        /// </summary>
        private async Task<Response> SendAsync(Uri uri, HttpMethod method, StringContent content, string authenticationHeader)
        {
            // The previous call's Authorization entry is removed first, so a token never carries
            // over to a call that passes an empty header.
            if (Headers.ContainsKey("Authorization"))
            {
                Headers.Remove("Authorization");
            }
            if (!String.IsNullOrEmpty(authenticationHeader))
            {
                Headers.Add("Authorization", authenticationHeader);
            }

            // Content is null for the GET calls.
            var request = new HttpRequestMessage
            {
                RequestUri = uri,
                Method = method,
                Content = content
            };

            // Each request gets a three-minute timeout and the shared Headers; the body is read
            // into a string before the using block disposes the HTTP response.
            using (var response = await this._httpClientHelper.ExecuteBatch(request, TimeSpan.FromMinutes(3), Headers))
            {
                
                return new Response { Ok = response.IsSuccessStatusCode, Content = await response.Content.ReadAsStringAsync(), StatusCode = response.StatusCode };
            }
        }
        #endregion
    }
}
