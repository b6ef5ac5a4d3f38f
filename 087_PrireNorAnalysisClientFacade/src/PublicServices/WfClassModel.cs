using System;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    /// WF class basic info
    /// </summary>
    public class WfClassModel
    {
        /// <summary>
        /// Workflow identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// WfClass name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// WfClass display name
        /// </summary>
        public string DisplayName { get; set; }
        
        /// <summary>
        /// Identifier of the represented process entitiy
        /// </summary>
        public int IdProcessEntity { get; set; }        

        /// <summary>
        /// Identifier of the wf class 
        /// </summary>
        [JsonProperty("guid")]
        public Guid GuidWfClass { get; set; }

        /// <summary>
        ///     Identifier of the application 
        /// </summary>
        [JsonIgnore]
        public int IdApplication { get; set; }
    }
}
