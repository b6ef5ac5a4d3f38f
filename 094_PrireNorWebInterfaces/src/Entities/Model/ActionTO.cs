/*
 * Receives an action request deserialized from JSON, with the action guid under "guidAction" and
 * string parameters under "params".
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class ActionTO
    {
        private Guid _id;
        private Dictionary<string, string> _params;
        [JsonProperty("guidAction")]
        public Guid Id
        {
            get
            {
                return _id;
            }
            // Json.NET can still assign this private setter because the property is marked with
            // JsonProperty.
            private set { _id = value; }
        }
        [JsonProperty("params")]
        public Dictionary<string, string> Params
        {
            get
            {
                return _params;
            }
            private set
            {
                _params = value;
            }
        }
        /// <summary>
        /// Runs after Json.NET deserialization. A request without "params" gets an empty
        /// dictionary, so readers of Params need no null check. An instance created with new still
        /// has null.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            if (_params == null)
                _params = new Dictionary<string, string>();
        }
    }
}
