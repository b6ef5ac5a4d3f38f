/*
 * Normalizes a response body into a JSON token that can be queried by JSON path. Empty text
 * becomes an empty object, and text wrapped in angle brackets is parsed as XML and converted to
 * JSON first. Anything else is parsed as JSON directly.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Model.Request
{
    internal class ResponseModel
    {
        private readonly JToken _response;
        private System.Xml.XmlDocument _xml;

        public ResponseModel(string responseText)
        {
            if (string.IsNullOrEmpty(responseText))
            {
                responseText = "{}";
            }

            // For example, "<a>1</a>" is converted to {"a":"1"} before parsing.
            if (LoadXml(responseText))
            {
                responseText = JsonConvert.SerializeXmlNode(_xml);
            }

            _response = JsonConvert.DeserializeObject<JToken>(responseText, Utils.CreateSerializationSettings());
        }

        internal string Query(string expression)
        {
            // Returns null when the path selects nothing; otherwise it returns the selected
            // token's text.
            var token = _response.SelectToken(expression);
            return token == null ? null : token.ToString();
        }

        public override string ToString()
        {
            return _response.ToString(Formatting.None);
        }

        private bool LoadXml(string response)
        {
            var ret = false;
            response = response.Trim();
            _xml = new System.Xml.XmlDocument { XmlResolver = null };

            // Only the trimmed first and last characters decide this. Text that looks like XML but
            // fails to load throws ArgumentException rather than falling back to JSON.
            if (response.StartsWith("<") && response.EndsWith(">"))
            {
                try
                {
                    _xml.LoadXml(response);
                    ret = true;
                }
                catch (System.Xml.XmlException ex)
                {
                    throw new ArgumentException("The response XML is not valid", response, ex);
                }
            }

            return ret;
        }
    }
}
