using Newtonsoft.Json;


namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Base Methods and Properties for ProcessGraphicInfo
    /// </summary>
    internal abstract class ProcessGraphicInfoBase
    {
        /// <summary>
        /// Holds the raw id given through the Name or Id setters. The getters add prefixes, so
        /// PlainId "7" gives Name "Id_7" and Id "D_Id_7" on the model, and "P_Id_7" on the plane.
        /// </summary>
        protected string PlainId { get; set; }

        protected string IdPrefix { get => "Id"; }

        protected string Underscore { get => "_"; }
    }

    /// <summary>
    /// Process expanded definition (Graphic Info)
    /// </summary>
    internal class ProcessGraphicInfoModel : ProcessGraphicInfoBase, IProcessGraphicInfoModel
    {
        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get => IdPrefix + Underscore + PlainId; set => PlainId = value; }

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get => Type + Underscore + Name; }

        /// <summary>
        /// Type
        /// </summary>
        [JsonIgnore]
        [JsonProperty(PropertyName = "type")]
        public string Type { get => "D"; }

        /// <summary>
        /// Bpmn Plane Element
        /// </summary>
        [JsonProperty(PropertyName = "bpmnPlane")]
        public BpmnPlaneElement BpmnPlane { get; set; }
    }

    /// <summary>
    /// Bpmn Plane element for definition Graphic
    /// </summary>
    internal class BpmnPlaneElement : ProcessGraphicInfoBase
    {
        /// <summary>
        /// Diagram elements
        /// </summary>
        [JsonProperty(PropertyName = "diagramElements")]
        public System.Collections.Generic.List<DiagramElement> DiagramElements { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get => Type + Underscore + IdPrefix + Underscore + PlainId; set => PlainId = value; }

        /// <summary>
        /// Type
        /// </summary>
        [JsonIgnore]
        [JsonProperty(PropertyName = "type")]
        public string Type { get => "P"; }
    }
}
