/*
 * Provides a blocking client for a control room REST API. Each public call runs a private async
 * request on the thread pool, waits for it, checks the reply with ValidateResponse and then
 * deserializes the JSON body. All requests share one HttpClient. SetDefaultRequestHeaders replaces
 * that client's X-Authorization header before each authenticated request. URLs are built by
 * appending relative paths to BaseAddress, which Authenticate(ControlRoom) overwrites, so later
 * calls go to the connection's address. Operations whose shape depends on the server version are
 * abstract and left to subclasses.
 */
using Prirenor.Commons.Clients.RPA.AAE.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.Commons.Clients.RPA.AAE
{
	public abstract class AaeService
	{
		#region Properties

		protected HttpClient HttpClient { get; }
		public string BaseAddress { get; set; }
		public string Version { get; }
		public string Token { get; }

		#endregion Properties

		#region Constructors

		public AaeService(string baseAddress, string version, string token = "", WebProxy webProxy = null)
		{
			// With a proxy, a handler carrying it is created; otherwise the default handler is
			// used. Either way the client asks for JSON replies.
			HttpClient = webProxy != null ?
											new HttpClient(new HttpClientHandler() { Proxy = webProxy }) :
											new HttpClient();
			HttpClient.DefaultRequestHeaders.Accept.Clear();
			HttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			BaseAddress = baseAddress;
			Version = version;
			Token = token;
		}

		/// <summary>
		/// Uses the supplied client as it is; no Accept header is added here, so the caller's
		/// configuration of that client applies.
		/// </summary>
		public AaeService(HttpClient httpClient, string baseAddress, string version, string token = "")
		{
			HttpClient = httpClient;
			BaseAddress = baseAddress;
			Version = version;
			Token = token;
		}

		#endregion Constructors

		#region Public methods

		public string Authenticate(ControlRoom connection)
		{
			// This is set before the request so the authentication POST, and every later call,
			// targets the connection's address.
			BaseAddress = connection.BaseAddress;
			return Authenticate(connection.Username, connection.Password);
		}

		public string Authenticate(string username, string password)
		{
			// Task.Run plus GetResult blocks the caller until the POST finishes and rethrows the
			// task's own exception rather than an AggregateException.
			var response = Task.Run(() => AuthenticateAsync(username, password)).GetAwaiter().GetResult();
			ValidateResponse(response);
			// The token is the value of the first property of the reply object, whatever that
			// property is named; for example, {"token":"abc","user":{}} yields "abc".
			return ((JProperty)((JObject)JsonConvert.DeserializeObject(response.Content)).First).First.Value<string>();
		}

		public void LogOut(string token)
		{
			var response = Task.Run(() => LogOutAsync(token)).GetAwaiter().GetResult();
			ValidateResponse(response);
		}

		public bool ValidateToken(string token)
		{
			var response = Task.Run(() => ValidateTokenAsync(token)).GetAwaiter().GetResult();
			ValidateResponse(response);
			// Throws KeyNotFoundException if the reply has no "valid" key.
			return JsonConvert.DeserializeObject<Dictionary<string, bool>>(response.Content)["valid"];
		}

		public string QueryVersion(string token)
		{
			var response = Task.Run(() => QueryVersionAsync(token)).GetAwaiter().GetResult();
			ValidateResponse(response);
			// The "versionNumber" string is what AutomationFactory compares against "A2019" to
			// pick a subclass.
			return JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content)["versionNumber"];
		}

		public DeviceDetail[] GetDevices(string token)
		{
			var response = Task.Run(() => GetDevicesAsync(token)).GetAwaiter().GetResult();
			ValidateResponse(response);
			// List holds the array carried inside the v2 reply wrapper.
			return JsonConvert.DeserializeObject<ApiV2Response<DeviceDetail[]>>(response.Content).List;
		}

		/// <summary>
		/// The members below vary by server version; a subclass may throw NotSupportedException for
		/// operations its version does not offer.
		/// </summary>
		public abstract Directory[] GetDirectories(string token, int directory = -1);

		public abstract Directory GetDirectory(string token, int directory);

		public abstract File[] GetFiles(string token, int directory);

		public abstract File GetFile(string token, int file);

		public abstract FileContent GetFileContent(string token, int file);

		public abstract Dictionary<string, object> GetFileInputsAndOutputs(string token, int file);

		public abstract Queue[] GetQueues(string token);

		public abstract Queue GetQueue(string token, int queue);

		public abstract Queue GetQueueByName(string token, string queueName);

		public abstract WorkItemModel GetWorkItemModel(string token, int model);

		public abstract QueueWorkItem GetQueueWorkItem(string token, int queue, int workItem);

		public abstract BotDetail[] GetBotsFromRepository(string token);

		public abstract WorkItemResult[] AddWorkItemToQueue(string token, Dictionary<string, object> model, int queue);

		public abstract string DeployBot(string token, Dictionary<string, object> model);

		public abstract PoolDeviceDetail[] GetPoolDevices(string token);

		public abstract Dictionary<string, object> ProcessCallbackResponse(Dictionary<string, object> payload);

		public abstract Dictionary<string, object> ProcessQueueinputs(IDictionary<string, JToken> jToken);

		public abstract Dictionary<string, object> ProcessInputBotDeploy(Dictionary<string, object> inputs, string token, int file);

		public abstract UserDetail[] GetUserDetails(string token, LicenseFeature license = LicenseFeature.ALL);

		public abstract UserDetail[] GetRunnerUsers(string token);

		public abstract AutomationDetail[] GetAutomation(string token, string automationId);

		#endregion Public methods

		#region Private methods

		private async Task<Response> AuthenticateAsync(string username, string password)
		{
			var data = new Credential
			{
				Username = username,
				Password = password
			};
			string json = JsonConvert.SerializeObject(data);

			// No X-Authorization header is set here, because the token does not exist yet; the
			// JSON is encoded with Encoding.Default.
			HttpResponseMessage response = await HttpClient.PostAsync(new Uri(BaseAddress + "authentication"), new StringContent(json, Encoding.Default, "application/json"));
			return await SetResponse(response);
		}

		private async Task<Response> LogOutAsync(string token)
		{
			SetDefaultRequestHeaders(token);
			// The logout POST carries an empty JSON object, {}, as its body.
			var data = JsonConvert.SerializeObject(new Dictionary<string, string>());
			HttpResponseMessage response = await HttpClient.PostAsync(new Uri(BaseAddress + "authentication/logout"), new StringContent(data));
			return await SetResponse(response);
		}

		private async Task<Response> ValidateTokenAsync(string token)
		{
			SetDefaultRequestHeaders(token);
			// The token goes both in the header and, unescaped, in the query string.
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(BaseAddress + "authentication/token?token=" + token));
			return await SetResponse(response);
		}

		private async Task<Response> QueryVersionAsync(string token)
		{
			SetDefaultRequestHeaders(token);
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(BaseAddress + "settings/version/details"));
			return await SetResponse(response);
		}

		private async Task<Response> GetDevicesAsync(string token)
		{
			SetDefaultRequestHeaders(token);
			// Drops the last three characters of BaseAddress so the v2 path takes their place; a
			// base ending in "v1/" becomes its prefix plus "v2/devices/list". BaseAddress must be
			// at least three characters long, or Substring throws.
			var url = BaseAddress.Substring(0, BaseAddress.Length - 3);
			var data = JsonConvert.SerializeObject(new Dictionary<string, string>());
			HttpResponseMessage response = await HttpClient.PostAsync(new Uri(url + "v2/devices/list"), new StringContent(data));
			return await SetResponse(response);
		}

		protected async Task<Response> SetResponse(HttpResponseMessage responseMessage)
		{
			// The body is read even when the status is a failure, so ValidateResponse can report
			// the server's message.
			return new Response()
			{
				Ok = responseMessage.IsSuccessStatusCode,
				Content = await responseMessage.Content.ReadAsStringAsync(),
				StatusCode = responseMessage.StatusCode
			};
		}

		protected void ValidateResponse(Response response)
		{
			if (!response.Ok)
			{
				try
				{
					// The throw inside the try escapes because the filter below excludes
					// AaeServiceException. A body that is not JSON, or an empty body that leaves
					// error null, lands in the fallback instead.
					var error = JsonConvert.DeserializeObject<Error>(response.Content);
					throw new AaeServiceException(error.Message, response.StatusCode);
				}
				catch (Exception ex) when (!(ex is AaeServiceException))
				{
					// For example, a 500 with a plain-text body gives "InternalServerError - "
					// followed by that body.
					throw new AaeServiceException(response.StatusCode + " - " + response.Content, response.StatusCode);
				}
			}
		}

		protected void SetDefaultRequestHeaders(string token)
		{
			// The old value is removed first because Add would otherwise append a second value to
			// the existing header. The header stays on the shared client for every later request
			// until it is replaced.
			if (HttpClient.DefaultRequestHeaders.Contains("X-Authorization"))
			{
				HttpClient.DefaultRequestHeaders.Remove("X-Authorization");
			}
			HttpClient.DefaultRequestHeaders.Add("X-Authorization", token);
		}

		#endregion Private methods
	}
}
