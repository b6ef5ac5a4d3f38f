/*
 * Holds one recorded call: its URL, method, form data, parsed response and service type. Load
 * reads a JSON array of these records, and GetRequestParams decodes the form data into request
 * parameters.
 */
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.AutoTesting.Scenario.Operations;

namespace Prirenor.AutoTesting.Scenario.Model.Request
{
    /// <summary>
    /// Result holder for other request.
    /// </summary>
    internal class ResponseDataModel
    {
        public string Url { get; set; }

        public string Data { get; set; }

        public string Method { get; set; }

        public JToken Response { get; set; }

        public bool Success { get; set; }

        public string ServiceType { get; set; }

        public JArray Assignees { get; set; }

        public string TaskName { get; set; }

        public RequestParamsModel GetRequestParams()
        {
            var queryString = new RequestParamsModel();
            // Values come back URL-decoded. A key repeated in the form data arrives once with its
            // values joined by commas; for example, "a=1&a=2" gives a = "1,2".
            var formData = HttpUtility.ParseQueryString(Data);
            foreach (string key in formData.Keys)
            {
                var value = formData[key];
                queryString.Add(key, value);
            }

            return queryString;
        }

        public static List<ResponseDataModel> Load(string jsonData)
        {
            return JsonConvert.DeserializeObject<List<ResponseDataModel>>(jsonData, Utils.CreateSerializationSettings());
        }
    }
}
