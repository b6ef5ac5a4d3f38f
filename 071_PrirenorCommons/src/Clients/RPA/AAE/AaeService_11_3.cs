/*
 * Implements the version-specific operations for the 11.x style API. Each public method blocks on
 * a private async request, which sets the token header, builds a URL from BaseAddress, sends the
 * request and wraps the reply with SetResponse; the base ValidateResponse then checks it before
 * deserialization. Methods that use v2 routes cut the last three characters from BaseAddress and
 * add a "v2/..." path. Operations this version does not offer throw NotSupportedException. Two
 * helpers reshape payloads between plain dictionaries and the typed-variable form {"string":
 * value} or {"list": value}.
 */
using Prirenor.Commons.Clients.RPA.AAE.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.Commons.Clients.RPA.AAE
{
	public class AaeService_11_3 : AaeService
	{
		#region Constructors

		public AaeService_11_3(string baseAddress, string version, string token = "", WebProxy webProxy = null)
			: base(baseAddress, version, token, webProxy)
		{
		}

		/// <summary>
		/// No token is passed on, so the base Token stays an empty string.
		/// </summary>
		public AaeService_11_3(HttpClient httpClient, string baseAddress, string version)
			: base(httpClient, baseAddress, version)
		{
		}

		#endregion Constructors

		/// <summary>
		/// A directory of 0 or below, including the default -1, lists the top-level directories.
		/// </summary>
		public override Directory[] GetDirectories(string token, int directory = -1)
		{
			var response = Task.Run(() => GetDirectoriesAsync(token, directory)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<Directory[]>(response.Content);
		}

		public override Directory GetDirectory(string token, int directory)
		{
			var response = Task.Run(() => GetDirectoryAsync(token, directory)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<Directory>(response.Content);
		}

		public override File[] GetFiles(string token, int directory)
		{
			var response = Task.Run(() => GetFilesAsync(token, directory)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<File[]>(response.Content);
		}

		public override File GetFile(string token, int file)
		{
			var response = Task.Run(() => GetFileAsync(token, file)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<File>(response.Content);
		}
		public override FileContent GetFileContent(string token, int file)
		{

			// Unavailable in this implementation; callers get NotSupportedException, as with the
			// other throwing overrides.
			throw new NotSupportedException();
		}

		public override Dictionary<string, object> GetFileInputsAndOutputs(string token, int file)
		{
			throw new NotSupportedException();
		}

		public override Queue[] GetQueues(string token)
		{
			var response = Task.Run(() => GetQueuesAsync(token)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<Queue[]>(response.Content);
		}

		public override Queue GetQueue(string token, int queue)
		{
			var response = Task.Run(() => GetQueueAsync(token, queue)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<Queue>(response.Content);
		}

		public override BotDetail[] GetBotsFromRepository(string token)
		{
			var response = Task.Run(() => GetBotsFromRepositoryAsync(token)).GetAwaiter().GetResult();
			ValidateResponse(response);
			// The v2 file-list reply wraps the bots in a List property.
			return JsonConvert.DeserializeObject<ApiV2Response<BotDetail[]>>(response.Content).List;
		}

		public override Queue GetQueueByName(string token, string queueName)
		{
			var response = Task.Run(() => GetQueueByNameAsync(token, queueName)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<Queue>(response.Content);
		}

		public override WorkItemModel GetWorkItemModel(string token, int model)
		{
			var response = Task.Run(() => GetWorkItemModelAsync(token, model)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<WorkItemModel>(response.Content);
		}

		public override QueueWorkItem GetQueueWorkItem(string token, int queue, int workItem)
		{
			var response = Task.Run(() => GetQueueWorkItemAsync(token, queue, workItem)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<QueueWorkItem>(response.Content);
		}

		public override WorkItemResult[] AddWorkItemToQueue(string token, Dictionary<string, object> model, int queue)
		{
			var response = Task.Run(() => AddWorkItemToQueueAsync(token, model, queue)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<WorkItemResult[]>(response.Content);
		}

		public override string DeployBot(string token, Dictionary<string, object> model)
		{
			var response = Task.Run(() => DeployBotAsync(token, model)).GetAwaiter().GetResult();
			ValidateResponse(response);
			// Returns the "automationId" field of the deploy reply and throws KeyNotFoundException
			// if it is absent.
			return JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content)["automationId"];
		}

		public override PoolDeviceDetail[] GetPoolDevices(string token)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Turns a job callback into plain output variables. It returns null unless the job
		/// completed, and an empty dictionary when it completed without outputs.
		/// </summary>
		public override Dictionary<string, object> ProcessCallbackResponse(Dictionary<string, object> payload)
		{
			Dictionary<string, object> outputVariables = null;
			// The status is compared after ToLower, so "Completed" and "COMPLETED" both count.
			if (payload.ContainsKey("jobExecutionStatus") && payload["jobExecutionStatus"].ToString().ToLower().Equals("completed"))
			{
				outputVariables = new Dictionary<string, object>();
				// When the job completed, the "outputVariables" key must exist, or the indexer
				// throws KeyNotFoundException; a present but null value just yields no outputs.
				if (payload["outputVariables"] != null)
				{
					var nrVariables = ((JObject)payload["outputVariables"]).ToObject<Dictionary<string, object>>();
					foreach (var item in nrVariables)
					{
						// Each variable must be a JSON object, for example
						// {"total":{"string":"5"}}, which becomes total = "5".
						var value = ((JObject)item.Value).ToObject<Dictionary<string, object>>();
						// A "string" entry wins over "list". A variable with neither is left out
						// of the result.
						if (value.ContainsKey("string"))
						{
							outputVariables.Add(item.Key, value["string"]);
						}
						else if (value.ContainsKey("list"))
						{
							outputVariables.Add(item.Key, value["list"]);
						}
					}
				}
			}

			return outputVariables;
		}

		public override Dictionary<string, object> ProcessQueueinputs(IDictionary<string, JToken> jToken)
		{
			// Each value becomes its JToken text: {"a":1,"b":"x"} gives "1" and "x", while nested
			// objects become formatted JSON text.
			return jToken.ToDictionary(pair => pair.Key, pair => (object)pair.Value.ToString());
		}

		/// <summary>
		/// Builds the deploy body in the same typed shape that ProcessCallbackResponse unwraps. For
		/// example, {"name":"x","items":[1,2]} becomes
		/// {"botVariables":{"name":{"string":"x"},"items":{"list":[1,2]}}}.
		/// </summary>
		public override Dictionary<string, object> ProcessInputBotDeploy(Dictionary<string, object> inputs, string token, int file)
		{
			var retVal = new Dictionary<string, object>();
			var botVariables = new Dictionary<string, object>();
			foreach (var item in inputs)
			{
				var botVariable = new Dictionary<string, object>();
				// Only a JArray is sent as a list; any other value, including other collection
				// types, is wrapped as "string".
				if (item.Value is JArray)
				{
					botVariable.Add("list", item.Value);
				}
				else
				{
					botVariable.Add("string", item.Value);
				}

				botVariables.Add(item.Key, botVariable);
			}
			retVal.Add("botVariables", botVariables);

			return retVal;
		}

		public override UserDetail[] GetUserDetails(string token, LicenseFeature license= LicenseFeature.ALL)
		{
			throw new NotSupportedException();
		}

		public override UserDetail[] GetRunnerUsers(string toke)
		{
			throw new NotSupportedException();
		}

		public override AutomationDetail[] GetAutomation(string token, string automationId)
		{
			var response = Task.Run(() => GetAutomationAsync(token, automationId)).GetAwaiter().GetResult();
			ValidateResponse(response);
			return JsonConvert.DeserializeObject<ApiV2Response<AutomationDetail[]>>(response.Content).List;
		}

		/// <summary>
		/// Posts the credentials as JSON to BaseAddress plus "authentication" and wraps the reply.
		/// </summary>
		private async Task<Response> AuthenticateAsync(string username, string password)
		{
			var data = new Credential
			{
				Username = username,
				Password = password
			};
			string json = JsonConvert.SerializeObject(data);

			HttpResponseMessage response = await HttpClient.PostAsync(new Uri(BaseAddress + "authentication"), new StringContent(json, Encoding.Default, "application/json"));
			return await SetResponse(response);
		}

		private async Task<Response> GetDirectoriesAsync(string token, int directory)
		{
			SetDefaultRequestHeaders(token);
			// Directory 5 gives "repository/directories/5/directories"; any value of 0 or below
			// gives "repository/directories".
			var feature = directory > 0 ? string.Format("/{0}/directories", directory) : string.Empty;
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(BaseAddress + "repository/directories" + feature));
			return await SetResponse(response);
		}

		private async Task<Response> GetDirectoryAsync(string token, int directory)
		{
			SetDefaultRequestHeaders(token);
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(string.Format("{0}repository/directories/{1}", BaseAddress, directory)));
			return await SetResponse(response);
		}

		private async Task<Response> GetFilesAsync(string token, int directory)
		{
			SetDefaultRequestHeaders(token);
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(string.Format("{0}repository/directories/{1}/files", BaseAddress, directory)));
			return await SetResponse(response);
		}

		private async Task<Response> GetFileAsync(string token, int file)
		{
			SetDefaultRequestHeaders(token);
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(string.Format("{0}repository/files/{1}", BaseAddress, file)));
			return await SetResponse(response);
		}

		private async Task<Response> GetQueuesAsync(string token)
		{
			SetDefaultRequestHeaders(token);
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(BaseAddress + "wlm/queues"));
			return await SetResponse(response);
		}

		private async Task<Response> GetQueueAsync(string token, int queue)
		{
			SetDefaultRequestHeaders(token);
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(string.Format("{0}wlm/queues/{1}", BaseAddress, queue)));
			return await SetResponse(response);
		}

		private async Task<Response> GetBotsFromRepositoryAsync(string token)
		{
			SetDefaultRequestHeaders(token);
			// Same three-character trim as in GetDevicesAsync; the POST body is an empty JSON
			// object.
			var url = BaseAddress.Substring(0, BaseAddress.Length - 3);
			var data = JsonConvert.SerializeObject(new Dictionary<string, object>());
			HttpResponseMessage response = await HttpClient.PostAsync(new Uri(url + "v2/repository/file/list"), new StringContent(data));
			return await SetResponse(response);
		}

		private async Task<Response> GetQueueByNameAsync(string token, string queueName)
		{
			SetDefaultRequestHeaders(token);
			// The queue name is appended as the "name" query value without escaping.
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(BaseAddress + "wlm/queues?name=" + queueName));
			return await SetResponse(response);
		}

		private async Task<Response> GetWorkItemModelAsync(string token, int model)
		{
			SetDefaultRequestHeaders(token);
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(string.Format("{0}wlm/workitemmodels/{1}", BaseAddress, model)));
			return await SetResponse(response);
		}

		private async Task<Response> AddWorkItemToQueueAsync(string token, Dictionary<string, object> model, int queue)
		{
			SetDefaultRequestHeaders(token);
			var data = JsonConvert.SerializeObject(model);
			// The caller's model dictionary is serialized as the whole work item request body.
			HttpResponseMessage response = await HttpClient.PostAsync(new Uri(BaseAddress + string.Format("wlm/queues/{0}/workitems", queue)), new StringContent(data));
			return await SetResponse(response);
		}

		private async Task<Response> GetQueueWorkItemAsync(string token, int queue, int workItem)
		{
			SetDefaultRequestHeaders(token);
			HttpResponseMessage response = await HttpClient.GetAsync(new Uri(BaseAddress + string.Format("wlm/queues/{0}/workitems/{1}", queue, workItem)));
			return await SetResponse(response);
		}

		private async Task<Response> DeployBotAsync(string token, Dictionary<string, object> model)
		{
			SetDefaultRequestHeaders(token);
			// The deploy model is serialized as is; ProcessInputBotDeploy builds its
			// "botVariables" part.
			var url = BaseAddress.Substring(0, BaseAddress.Length - 3);
			var data = JsonConvert.SerializeObject(model);
			HttpResponseMessage response = await HttpClient.PostAsync(new Uri(url + "v2/automations/deploy"), new StringContent(data));
			return await SetResponse(response);
		}

		private async Task<Response> GetAutomationAsync(string token, string automationId)
		{
			SetDefaultRequestHeaders(token);
			// The request body takes the form
			// {"filter":{"operator":"eq","field":"automationId","value":automationId}}, which
			// limits the activity list to one automation.
			var url = BaseAddress.Substring(0, BaseAddress.Length - 3);
			var filterAutomation = new Dictionary<string, object>();
			filterAutomation.Add("filter", new Dictionary<string, object>());
			((Dictionary<string, object>)filterAutomation["filter"]).Add("operator", "eq");
			((Dictionary<string, object>)filterAutomation["filter"]).Add("field", "automationId");
			((Dictionary<string, object>)filterAutomation["filter"]).Add("value", automationId);
			HttpResponseMessage response = await HttpClient.PostAsync(new Uri(url + "v2/activity/list"), new StringContent(JsonConvert.SerializeObject(filterAutomation)));
			return await SetResponse(response);
		}
	}
}
