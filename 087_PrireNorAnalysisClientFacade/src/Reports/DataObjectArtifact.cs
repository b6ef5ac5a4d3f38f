/*
 * Data object artifact for JSON output. It holds fixed artifact and element type strings, ids from
 * the task Guid, a collection flag and a data state carrying the display name.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class DataObjectArtifact : IArtifactElement
    {
        //Artifact Element parameters
        [JsonProperty(PropertyName = "artifactType")]
        public string flowNodeType { get { return "DataObject"; } }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get { return "DataObject"; } }

        [JsonProperty(PropertyName = "isCollection")]
        public bool IsCollection { get; set; }

        [JsonProperty(PropertyName = "dataState")]
        public DataStateItem DataState { get; set; }

     
        //Flow element parameters
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The task's display name goes into a new DataStateItem rather than a top-level property.
        /// IsCollection mirrors the task's IsMultiple flag.
        /// </summary>
        public void SetTaskValues(Task task)
        {
            DataState = new DataStateItem{ DisplayName = task.DisplayName };
            Name = task.Guid.ToString();
            Id = task.Guid.ToString();
            IsCollection = task.IsMultiple;
        
        }
    }
}
