using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.WFES.Interfaces.Model
{
    /// <summary>
    /// Interface Enviroment
    /// </summary>
    public class InterfaceEnvironment
    {
        /// <summary>
        /// Enviroments
        /// </summary>
        [JsonProperty("environments")]
        public List<InternalInterfaceEnviroment> Environments { get; set; }

        /// <summary>
        /// Initializes a new instance of the Environment class.
        /// </summary>
        public InterfaceEnvironment()
        {
            // Starts with an empty list, so the list is not null after construction, but a JSON
            // "environments": null can still set it to null.
            Environments = new List<InternalInterfaceEnviroment>();
        }
    }
}
