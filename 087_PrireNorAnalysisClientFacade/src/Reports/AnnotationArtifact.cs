/*
 * Text annotation artifact for JSON output. It has fixed type strings plus an id, a name and a
 * text body copied from a Task.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class AnnotationArtifact : IArtifactElement
    {
        //artifact Element parameters
        [JsonProperty(PropertyName = "artifactType")]
        public string flowNodeType { get { return "TextAnnotation"; } }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType { get { return "TextAnnotation"; } }

        [JsonProperty(PropertyName = "text")]
        public Text Text { get; set; }

        [JsonProperty(PropertyName = "textFormat")]
        public string TextFormat { get; set; }

        //Flow element parameters
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

  

        /// <summary>
        /// Id is the task Guid, but Name is the task's Name rather than its Guid. The task
        /// Description becomes the annotation text, and the format is always text/plain.
        /// </summary>
        public void SetTaskValues(Task task)
        {
            Id = task.Guid.ToString();
            TextFormat = "text/plain";
            Name = task.Name;
            Text = new Text {
                Content = task.Description
            };
        }
    }
}
