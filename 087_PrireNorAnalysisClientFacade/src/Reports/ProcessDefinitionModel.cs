using Newtonsoft.Json;
using System.Collections.Generic;


namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Process definition model
    /// </summary>
    internal class ProcessDefinitionModel : IProcessModel
    {
        /// <summary>
        /// Id Process
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        /// <summary>
        /// Id DisplayName
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Help URL
        /// </summary>
        [JsonProperty(PropertyName = "helpUrl")]
        public string HelpUrl { get; set; }

        /// <summary>
        /// Element type
        /// </summary>
        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get => "Process"; }

        /// <summary>
        /// Lane sets
        /// </summary>
        [JsonProperty(PropertyName = "laneSets")]
        public List<Lanes> LaneSets { get; set; }

        /// <summary>
        /// Milestones
        /// </summary>
        [JsonProperty(PropertyName = "milestones")]
        public List<Milestone> Milestones { get; set; }

        /// <summary>
        /// Definition Flow Elements
        /// </summary>
        [JsonProperty(PropertyName = "flowElements")]
        public List<IFlowElement> FlowElements { get; set; }

        /// <summary>
        /// Definition Artifacts
        /// </summary>
        [JsonProperty(PropertyName = "artifacts")]
        public List<IFlowElement> Artifacts { get; set; }
    }

    /// <summary>
    /// Id is a fresh Guid on every read, so every serialization emits a different lane set id.
    /// </summary>
    internal class Lanes
    {
        /// <summary>
        /// Lanes List
        /// </summary>
        [JsonProperty(PropertyName = "lanes")]
        public List<Lane> LaneList { get; set; }

        /// <summary>
        /// GUID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get => System.Guid.NewGuid().ToString(); }
    }

    /// <summary>
    /// ElementType is a fixed constant written into the JSON, letting the client tell lanes from
    /// other elements.
    /// </summary>
    internal class Lane
    {
        /// <summary>
        /// Lane Display Name
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Element type
        /// </summary>
        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get => "Lane"; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// ElementType is a fixed constant, "Milestone", in every serialized milestone.
    /// </summary>
    internal class Milestone
    {
        /// <summary>
        /// Element type
        /// </summary>
        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get => "Milestone"; }

        /// <summary>
        /// Milestone display name
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Milestone name
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Milestone id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }
}
