/*
 * Group artifact for JSON output, carrying only fixed type strings plus a name and an id.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;


namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class GroupArtifact : IArtifactElement
    {
        //Artifact Element parameters
        [JsonProperty(PropertyName = "artifactType")]
        public string ArtifactType { get { return "GroupArtifact"; } }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get { return "GroupArtifact"; } }


        //Flow element parameters
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }


        /// <summary>
        /// Name and Id both get the task Guid as a string. No other task data, such as the display
        /// name, is copied.
        /// </summary>
        public void SetTaskValues(Task task)
        {
            Name = task.Guid.ToString();
            Id = task.Guid.ToString();
           
        }
    }
}
