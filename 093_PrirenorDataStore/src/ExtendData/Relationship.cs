using Newtonsoft.Json;
using System.Collections.Generic;

namespace Prirenor.DataStore.ExtendData
{
    /// <summary>
    /// One relationship of a RelationshipContract: the path through the source entities and the
    /// data-store columns it fills.
    /// </summary>
    public class Relationship
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "configuration")]
        public ContractConfiguration Configuration { get; set; }

        [JsonProperty(PropertyName = "entityPath")]
        public List<Path> EntityPath { get; set; } = new List<Path>();

        [JsonProperty(PropertyName = "datastorePath")]
        public List<Path> DatastorePath { get; set; } = new List<Path>();
    }

    /// <summary>
    /// One step of a relationship path: a table and its columns.
    /// </summary>
    public class Path
    {
        [JsonProperty(PropertyName = "table")]
        public string Table { get; set; }

        [JsonProperty(PropertyName = "column")]
        public ColumnDefinition Column { get; set; }

        [JsonProperty(PropertyName = "columnRelation")]
        public ColumnDefinition ColumnRelation { get; set; }

        [JsonProperty(PropertyName = "selectColumn")]
        public ColumnDefinition SelectColumn { get; set; }

        [JsonProperty(PropertyName = "type")]
        public PathType Type { get; set; }
    }

    /// <summary>
    /// Process is set when the step is a process entity; Include says whether open or closed
    /// cases are read.
    /// </summary>
    public class PathType
    {
        [JsonProperty(PropertyName = "process")]
        public bool Process { get; set; }

        [JsonProperty(PropertyName = "include")]
        public PathInclude Include { get; set; }
    }

    public class PathInclude
    {
        [JsonProperty(PropertyName = "open")]
        public bool Open { get; set; }

        [JsonProperty(PropertyName = "closed")]
        public bool Closed { get; set; }
    }
}
