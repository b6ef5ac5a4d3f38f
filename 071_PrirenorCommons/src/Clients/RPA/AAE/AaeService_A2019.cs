/*
 * Talks to an automation control room over HTTP for queues, work items, repository folders and
 * files, bot deployment, device pools, users and activity, turning each JSON reply into model
 * objects. Every public method blocks on a private async method that sets the request headers from
 * the token, sends one GET or POST and wraps the reply in a Response. The public method then
 * checks that Response with ValidateResponse and deserializes its Content. Bot variables travel in
 * a typed form: ProcessInputBotDeploy reads the file's declared inputs through GetFileContent and
 * wraps caller values with FormtaInputAA, while ProcessCallbackResponse unwraps a finished run's
 * outputs with ProcessOutputAA. DeployBot returns a deployment id that GetAutomation can take as
 * its filter value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Commons.Clients.RPA.AAE;
using Prirenor.Commons.Clients.RPA.AAE.Model;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Prirenor.Commons.Clients.RPA.AAE
{
    /// <summary>
    /// Overrides the AaeService operations; most requests go to v2 or v3 paths built on BaseAddress
    /// with its last three characters cut off, while user listing uses BaseAddress unchanged.
    /// </summary>
    public class AaeService_a2019 : AaeService
    {


        #region .Constructors.

        public AaeService_a2019(string baseAddress, string version, string token = "", System.Net.WebProxy webProxy = null) : base(baseAddress, version, token, webProxy) { }

        /// <summary>
        /// Uses the given HttpClient and passes an empty token to the base; each method here takes
        /// its own token argument.
        /// </summary>
        public AaeService_a2019(HttpClient httpClient, string baseAddress, string version) : base(httpClient, baseAddress, version, "") { }

        #endregion

        #region .Sync Methods.
        public override Queue[] GetQueues(string token)
        {
            // Task.Run moves the async call to the thread pool, so blocking with
            // GetAwaiter().GetResult() does not wait on the caller's synchronization context, and
            // a failure surfaces as its own exception rather than an AggregateException; every
            // sync method below follows this pattern.
            var result = Task.Run(() => GetQueuesAsync(token)).GetAwaiter().GetResult();
            ValidateResponse(result);
            return JsonConvert.DeserializeObject<Queue[]>(result.Content);
        }

        public override Queue GetQueue(string token, int queue)
        {
            var result = Task.Run(() => GetQueueAsync(token, queue)).GetAwaiter().GetResult();
            ValidateResponse(result);
            return JsonConvert.DeserializeObject<Queue>(result.Content);
        }
        public override Queue GetQueueByName(string token, string queueName)
        {
            var result = Task.Run(() => GetQueueByNameAsync(token, queueName)).GetAwaiter().GetResult();
            ValidateResponse(result);
            return JsonConvert.DeserializeObject<Queue>(result.Content);
        }
        public override WorkItemModel GetWorkItemModel(string token, int model)
        {
            var result = Task.Run(() => GetWorkItemModelAsync(token, model)).GetAwaiter().GetResult();
            ValidateResponse(result);
            return JsonConvert.DeserializeObject<WorkItemModel>(result.Content);
        }

        public override BotDetail[] GetBotsFromRepository(string token)
        {
            var result = Task.Run(() => GetBotsFromRepositoryAsync(token)).GetAwaiter().GetResult();
            ValidateResponse(result);
            // The v2 list reply is wrapped, so only its List part is taken.
            var bots =  JsonConvert.DeserializeObject<ApiV2Response<BotDetail[]>>(result.Content).List;
            List<BotDetail> botFiltered = new List<BotDetail>();
            foreach (BotDetail botDetail in bots)
            {
                // Bots whose path holds a \System\ segment are dropped: "Bots\System\Init" is left
                // out while "Bots\Systems\Init" stays, because the match needs both backslashes.
                if (!botDetail.Path.Contains(@"\System\"))
                    botFiltered.Add(botDetail);
            }
            return botFiltered.ToArray();
        }

        public override QueueWorkItem GetQueueWorkItem(string token, int queue, int workItem)
        {
            var result = Task.Run(() => GetQueueWorkItemAsync(token, queue, workItem)).GetAwaiter().GetResult();
            ValidateResponse(result);
            return JsonConvert.DeserializeObject<QueueWorkItem>(result.Content);
        }

        public override WorkItemResult[] AddWorkItemToQueue(string token, Dictionary<string, object> model, int queue)
        {
            var result = Task.Run(() => AddWorkItemToQueueAsync(token, model, queue)).GetAwaiter().GetResult();
            ValidateResponse(result);
            // Only the list part of the reply is returned.
            return JsonConvert.DeserializeObject<WorkItemListResult>(result.Content).list;
        }

        public override string DeployBot(string token, Dictionary<string, object> model)
        {
            var result = Task.Run(() => DeployBotAsync(token, model)).GetAwaiter().GetResult();
            ValidateResponse(result);
            // The reply is read as a flat string map, and a missing deploymentId key throws
            // KeyNotFoundException; the id can later be passed to GetAutomation.
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(result.Content)["deploymentId"];
        }

        public override FileContent GetFileContent(string token, int file)
        {
            var result = Task.Run(() => GetFileContentAsync(token, file)).GetAwaiter().GetResult();
            ValidateResponse(result);
            return JsonConvert.DeserializeObject<FileContent>(result.Content);
        }

        /// <summary>
        /// The folders of the public workspace (directory 0 or less) or of that folder, through the
        /// v2 repository list with a "folder" filter, as the bot list is read.
        /// </summary>
        public override Directory[] GetDirectories(string token, int directory = -1)
        {
            var path = directory > 0 ? $"v2/repository/folders/{directory}/list" : "v2/repository/workspaces/public/files/list";
            return ListRepository<Directory>(token, path, "folder", "true");
        }

        /// <summary>
        /// The folder with that id (null when the workspace has none).
        /// </summary>
        public override Directory GetDirectory(string token, int directory)
        {
            // The id goes into the filter as text, so 42 becomes "42", and only the first match is
            // kept.
            return ListRepository<Directory>(token, "v2/repository/workspaces/public/files/list", "id", directory.ToString()).FirstOrDefault();
        }

        /// <summary>
        /// The files (not folders) of that folder.
        /// </summary>
        public override File[] GetFiles(string token, int directory)
        {
            return ListRepository<File>(token, $"v2/repository/folders/{directory}/list", "folder", "false");
        }

        /// <summary>
        /// The file with that id (null when the workspace has none).
        /// </summary>
        public override File GetFile(string token, int file)
        {
            return ListRepository<File>(token, "v2/repository/workspaces/public/files/list", "id", file.ToString()).FirstOrDefault();
        }

        private T[] ListRepository<T>(string token, string path, string field, string value)
        {
            var result = Task.Run(() => ListRepositoryAsync(token, path, field, value)).GetAwaiter().GetResult();
            ValidateResponse(result);
            // A reply whose List is null gives an empty array, so callers can enumerate without a
            // null check, and FirstOrDefault in GetDirectory and GetFile then yields null.
            return JsonConvert.DeserializeObject<ApiV2Response<T[]>>(result.Content).List ?? new T[0];
        }

        public override Dictionary<string, object> GetFileInputsAndOutputs(string token, int file)
        {

            // Reads the file's declared variables; each variable that maps to a known type is
            // listed under inputs, outputs or both, paired with a fixed value of its type.
            var fileContent = GetFileContent(token, file);
            Dictionary<string, object> inputs = new Dictionary<string, object>();
            Dictionary<string, object> outputs = new Dictionary<string, object>();
            if (fileContent != null && fileContent.Variables != null)
            {
                foreach (Variable variable in fileContent.Variables)
                {
                    var variableObj = FormatForPrirenor(variable,variable.Type);
                    // Variables whose type FormatForPrirenor does not know give null and are left
                    // out of both maps.
                    if (variableObj != null)
                    {
                        // A variable flagged as both Input and Output lands in both maps; two
                        // variables with the same name make Dictionary.Add throw
                        // ArgumentException.
                        if (variable.Input)
                            inputs.Add(variable.Name, variableObj);
                        if (variable.Output)
                            outputs.Add(variable.Name, variableObj);
                    }
                }
            }
            // The result always has both keys, even when the file has no variables, e.g.
            // {"inputs":{},"outputs":{}}.
            return new Dictionary<string, object> { { "inputs", inputs }, { "outputs", outputs } };
        }

        /// <summary>
        /// Maps a type name to a fixed value of matching JSON kind: text for STRING, DATETIME and
        /// DICTIONARY, 123 for NUMBER and true for BOOLEAN. LIST recurses on the variable's Subtype
        /// and wraps the result in a one-item list, so a LIST of NUMBER gives [123] and an unknown
        /// Subtype gives [null]. Any other type gives null.
        /// </summary>
        private object FormatForPrirenor(Variable variable, string typeIn)
        {
            object result = null;
            switch (typeIn)
            {
                case "STRING":
                    result = "string";
                    break;
                case "NUMBER":
                    result = 123;
                    break;
                case "BOOLEAN":
                    result = true;
                    break;
                case "DATETIME":
                    result = "01/12/9999";
                    break;
                case "LIST":
                    result = new List<object>(){ FormatForPrirenor(variable, variable.Subtype)};
                    break;
                case "DICTIONARY":
                    result = "this property must edit by user";
                    break;
            }
            return result;
        }

        public override PoolDeviceDetail[] GetPoolDevices(string token)
        {
            var result = Task.Run(() => GetPoolDevicesAsync(token)).GetAwaiter().GetResult();
            ValidateResponse(result);
            return JsonConvert.DeserializeObject<ApiV2Response<PoolDeviceDetail[]>>(result.Content).List;
        }

        public override Dictionary<string, object> ProcessCallbackResponse(Dictionary<string, object> payload)
        {
            Dictionary<string, object> result = null;
            // Only a RUN_COMPLETED status produces a map; any other status, or a payload with no
            // status, returns null, which callers can tell apart from the empty map of a completed
            // run with no outputs.
            if (payload.ContainsKey("status") && payload["status"].ToString().Equals("RUN_COMPLETED"))
            {
                result = new Dictionary<string, object>();
                if (payload["botOutput"] != null)
                {
                    // botOutput must be a JObject, which is what Json.NET yields for a nested
                    // object when the payload is read into Dictionary<string, object>; its entries
                    // are unwrapped one by one, and those that ProcessOutputAA turns into null are
                    // skipped.
                    foreach (var item in ((JObject)payload["botOutput"]).ToObject<Dictionary<string, object>>())
                    {
                        var value = ProcessOutputAA(item);
                        if (value != null)
                            result.Add(item.Key, value);
                    }
                }
            }

            return result;
        }

        public override Dictionary<string, object> ProcessQueueinputs(IDictionary<string, JToken> jToken)
        {
            // Each value is flattened to its text, so {"qty":5} becomes
            // {"workItems":[{"json":{"qty":"5"}}]}, a single work item.
            var input = jToken.ToDictionary(pair => pair.Key, pair => (object)pair.Value.ToString());
            var workItem = new Dictionary<string, object>() { { "json", input } };
            var workItems = new Dictionary<string, object>() { { "workItems", new Dictionary<string, object>[] { workItem } } };
            return workItems;
        }

        public override Dictionary<string, object> ProcessInputBotDeploy(Dictionary<string, object> inputs, string token, int file)
        {

            var resultInputs = new Dictionary<string, object>();
            // Returns null when the file has no variables, which is treated as no declared inputs.
            var inputsInfo = GetFileInputsForDeployAA(token, file) ?? new Dictionary<string, Variable>();
            Dictionary<string, object > inputsForBot = new Dictionary<string, object>();
            // Only names declared as inputs of the file are sent: extra caller keys are dropped,
            // and declared inputs the caller omits are not sent at all.
            foreach (var item in inputsInfo)
            {
                if (inputs.ContainsKey(item.Key))
                {
                    var value = inputs[item.Key];
                    // The declared Type and Subtype decide the wrapped form, e.g. a NUMBER input
                    // given 7 becomes {"type":"NUMBER","number":"7"}.
                    inputsForBot.Add(item.Key, FormtaInputAA(item.Value.Type, item.Value.Subtype, value));
                }
            }
            resultInputs.Add("botInput", inputsForBot);
            return resultInputs;
        }

        private Dictionary<string, Variable> GetFileInputsForDeployAA(string token, int file)
        {
            var fileContent = GetFileContent(token, file);
            if (fileContent != null && fileContent.Variables != null)
            {
                // Input variables are keyed by name, and a repeated name makes ToDictionary throw
                // ArgumentException.
                return fileContent.Variables.Where((Variable variable) => variable.Input).ToDictionary(vari => vari.Name, vari => vari);
            }
            return null;
        }

        /// <summary>
        /// Validate Type Input With Current Value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ValidateTypeByValue(object value)
        {
            var type = "STRING";
            bool outBool;
            // Order matters: text that parses as a number is NUMBER before a date is tried, so
            // "12" is NUMBER; "true" fails both the number and date parses and becomes BOOLEAN,
            // and text matching none stays STRING. The parses use the current culture.
            if (Double.TryParse(value.ToString(), out double number))
            {
                type = "NUMBER";
            }
            else if (DateTime.TryParse(value.ToString(), out DateTime myDate))
            {
                type = "DATETIME";
            }
            else if (Boolean.TryParse(value.ToString(), out outBool))
            {
                type = "BOOLEAN";
            }
            return type;
        }

        /// <summary>
        /// Reads one bot output variable, {"type":"STRING","string":"x"}: a scalar gives its
        /// value as text, a LIST the list of its values, a DICTIONARY a map of its entries; a
        /// value that is not a typed object gives null, so it is left out.
        /// </summary>
        private object ProcessOutputAA(KeyValuePair<string, object> item)
        {
            // Values that are not objects, such as a bare string in botOutput, give null so the
            // caller skips them.
            var variable = item.Value as JObject;
            if (variable == null)
                return null;
            var type = (string)variable["type"];
            switch (type)
            {
                case "LIST":
                    // Each list item is unwrapped the same way under the parent key, so a LIST of
                    // STRING items gives a List<object> of strings; a missing list or values
                    // property gives null.
                    return variable["list"]?["values"]?.Select((value) => ProcessOutputAA(new KeyValuePair<string, object>(item.Key, value))).ToList();
                case "DICTIONARY":
                    // Entries are read as key/value objects and each value is unwrapped
                    // recursively; two entries with the same key make ToDictionary throw.
                    return variable["dictionary"]?.ToDictionary((entry) => (string)entry["key"], (entry) => ProcessOutputAA(new KeyValuePair<string, object>((string)entry["key"], entry["value"])));
                default:
                    // A scalar is read from the property named after its lower-cased type, e.g.
                    // BOOLEAN from "boolean", falling back to "string"; a missing type gives null.
                    return type == null ? null : (string)(variable[type.ToLower()] ?? variable["string"]);
            }
        }

        /// <summary>
        /// Wraps one input value in the bot's typed form, {"type":"NUMBER","number":"12"}; list
        /// items take the subtype, and list items without one and dictionary values take the type
        /// their text parses as.
        /// </summary>
        private object FormtaInputAA(string type, string subtype, object value)
        {
            switch (type)
            {
                case "LIST":
                    // A JArray gives its tokens, any other IEnumerable<object> is used as is, and
                    // a single value becomes a one-item list; a string is not IEnumerable<object>,
                    // so "abc" becomes ["abc"] rather than separate characters.
                    var values = value is JArray array ? array.Cast<object>() : value as IEnumerable<object> ?? new[] { value };
                    // Each item takes the declared subtype, or, when that is null, the type
                    // ValidateTypeByValue reads from its text; nested calls pass a null subtype,
                    // so items inside an inner list guess their own types.
                    return new Dictionary<string, object> { { "type", type }, { "list", new Dictionary<string, object> { { "values", values.Select((item) => FormtaInputAA(subtype ?? ValidateTypeByValue(item), null, item)).ToList() } } } };
                case "DICTIONARY":
                    // A JObject is converted to a map and any other value is cast, so a value that
                    // is neither throws InvalidCastException; each entry value's type is guessed
                    // from its text.
                    var entries = value is JObject jObject ? jObject.ToObject<Dictionary<string, object>>() : (Dictionary<string, object>)value;
                    return new Dictionary<string, object> { { "type", type }, { "dictionary", entries.Select((entry) => new Dictionary<string, object> { { "key", entry.Key }, { "value", FormtaInputAA(ValidateTypeByValue(entry.Value), null, entry.Value) } }).ToList() } };
                default:
                    // A scalar puts the value's text under the lower-cased type name, and a null
                    // value gives null text.
                    return new Dictionary<string, object> { { "type", type }, { type.ToLower(), value?.ToString() } };
            }
        }

        public override UserDetail[] GetUserDetails(string token, LicenseFeature license)
        {
            var result = Task.Run(() => GetUserDetailsAsync(token)).GetAwaiter().GetResult();
            ValidateResponse(result);
            var resultDetails = JsonConvert.DeserializeObject<ApiV2Response<UserDetail[]>>(result.Content).List;
            switch (license)
            {
                case LicenseFeature.WITHOUT_LICENCE:
                    // Keeps users whose LicenseFeatures array is empty.
                    return resultDetails.Where((detail) => detail.LicenseFeatures.Length == 0).ToArray(); ;
                case LicenseFeature.ALL:
                    return resultDetails;
                default:
                    // Matches by the enum member's name, so LicenseFeature.RUNTIME keeps users
                    // whose features include the string "RUNTIME".
                    return resultDetails.Where((detail) => detail.LicenseFeatures.Any((lic) => license.ToString().Equals(lic) )).ToArray();
            }
           
        }

        public override AutomationDetail[] GetAutomation(string token, string automationId)
        {
            var result = Task.Run(() => GetAutomationAsync(token,automationId)).GetAwaiter().GetResult();
            ValidateResponse(result);
            return JsonConvert.DeserializeObject<ApiV2Response<AutomationDetail[]>>(result.Content).List;
        }

        public override UserDetail[] GetRunnerUsers(string token)
        {
           // Runner users are those holding the RUNTIME license feature.
           return GetUserDetails(token, LicenseFeature.RUNTIME);
        }
        #endregion

        #region. async Methods
        private async Task<Response> AuthenticateAsync(string username, string password)
        {
            var credentials = JsonConvert.SerializeObject(new Credential { Username = username, Password = password });
            var response = await HttpClient.PostAsync(new Uri(BaseAddress + "authentication"), new StringContent(credentials, System.Text.Encoding.Default, "application/json"));
            return await SetResponse(response);
        }

        private async Task<Response> GetQueuesAsync(string token)
        {
            SetDefaultRequestHeaders(token);
            // Drops the last three characters of BaseAddress and appends the v3 path, so a base of
            // "root/xyz/" becomes "root/v3/wlm/queues"; the other v2 and v3 methods build their
            // URLs the same way.
            var baseAddressApiV3 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.GetAsync(new Uri(baseAddressApiV3 + "v3/wlm/queues"));
            return await SetResponse(response);
        }

        private async Task<Response> GetQueueAsync(string token, int queue)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV3 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.GetAsync(new Uri(baseAddressApiV3 + $"v3/wlm/queues/{queue}"));
            return await SetResponse(response);
        }
        private async Task<Response> GetQueueByNameAsync(string token, string queueName)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV3 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.GetAsync(new Uri(baseAddressApiV3 + "v3/wlm/queues?name="+queueName));
            return await SetResponse(response);
        }

        private async Task<Response> GetWorkItemModelAsync(string token, int model)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV3 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.GetAsync(new Uri(baseAddressApiV3 + $"v3/wlm/workitemmodels/{model}"));
            return await SetResponse(response);
        }

        private async Task<Response> AddWorkItemToQueueAsync(string token, Dictionary<string, object> model, int queue)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV3 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.PostAsync(new Uri(baseAddressApiV3 + $"v3/wlm/queues/{queue}/workitems"), new StringContent(JsonConvert.SerializeObject(model)));
            return await SetResponse(response);
        }

        private async Task<Response> ListRepositoryAsync(string token, string path, string field, string value)
        {
            // The request body is {"filter":{"operator":"eq","field":field,"value":value}}, so a
            // single field equality selects the rows, e.g. folder eq "false" for files only.
            var model = new Dictionary<string, object> { { "filter", new Dictionary<string, string> { { "operator", "eq" }, { "field", field }, { "value", value } } } };
            SetDefaultRequestHeaders(token);
            var baseAddressApiV2 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.PostAsync(new Uri(baseAddressApiV2 + path), new StringContent(JsonConvert.SerializeObject(model)));
            return await SetResponse(response);
        }

        private Task<Response> GetBotsFromRepositoryAsync(string token)
        {
            // Bots are the entries of the public workspace listing that are not folders.
            return ListRepositoryAsync(token, "v2/repository/workspaces/public/files/list", "folder", "false");
        }

        private async Task<Response> GetQueueWorkItemAsync(string token, int queue, int workItem)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV3 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.GetAsync(new Uri(baseAddressApiV3 + $"v3/wlm/queues/{queue}/workitems/{workItem}"));
            return await SetResponse(response);
        }

        private async Task<Response> DeployBotAsync(string token, Dictionary<string, object> model)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV3 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.PostAsync(new Uri(baseAddressApiV3 + $"v3/automations/deploy"), new StringContent(JsonConvert.SerializeObject(model)));
            return await SetResponse(response);
        }

        private async Task<Response> GetPoolDevicesAsync(string token)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV2 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            // Posts an empty JSON object, {}, as the list request body.
            var response = await HttpClient.PostAsync(new Uri(baseAddressApiV2 + "v2/devices/pools/list"), new StringContent(JsonConvert.SerializeObject(new Dictionary<string, string>())));
            return await SetResponse(response);
        }

        private async Task<Response> GetUserDetailsAsync(string token)
        {
            SetDefaultRequestHeaders(token);
            // Unlike the other calls, this one uses BaseAddress without trimming its last three
            // characters.
            var response = await HttpClient.PostAsync(new Uri(BaseAddress + "usermanagement/users/list"), new StringContent(JsonConvert.SerializeObject(new Dictionary<string, string>())));
            return await SetResponse(response);
        }

        private async Task<Response> GetFileContentAsync(string token, int file)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV2 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            var response = await HttpClient.GetAsync(new Uri(baseAddressApiV2 + $"v2/repository/files/{file}/content"));
            return await SetResponse(response);
        }

        private async Task<Response> GetAutomationAsync(string token, string automationId)
        {
            SetDefaultRequestHeaders(token);
            var baseAddressApiV2 = BaseAddress.Substring(0, BaseAddress.Length - 3);
            Dictionary<string, object> model = new Dictionary<string, object>();
            model.Add("filter", new Dictionary<string, object>());
            ((Dictionary<string, object>)model["filter"]).Add("operator", "eq");
            ((Dictionary<string, object>)model["filter"]).Add("field", "deploymentId");
            ((Dictionary<string, object>)model["filter"]).Add("value", automationId);
            // Activity rows are filtered on deploymentId equal to the given id, which is the value
            // DeployBot returns.
            var response = await HttpClient.PostAsync(new Uri(baseAddressApiV2 + $"v2/activity/list"), new StringContent(JsonConvert.SerializeObject(model)));
            return await SetResponse(response);
        }
        #endregion


    }
}
