/*
 * Wraps an action result, and optionally an id, into a JSON object with lowercase "id" and
 * "result" keys.
 */
using Newtonsoft.Json;
using System;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class ActionExecuteResponseVO
    {
        /// <summary>
        /// The property is private, but JsonProperty makes it serialized. It is skipped when null,
        /// so the one-argument constructor produces only "result".
        /// </summary>
        [JsonProperty("id", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        private Object Id { get; set; }

        [JsonProperty("result", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        private Object Result { get; set; }

        public ActionExecuteResponseVO(object result)
        {
            Result = result;
        }

        public ActionExecuteResponseVO(object id, object result)
        {
            Id = id;
            Result = result;
        }
    }
}
