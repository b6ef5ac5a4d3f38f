using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// A dimension the reports can be filtered by: user-defined (by Id), fixed or system (by Guid).
    /// </summary>
    public class Dimension
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// "user-defined", "fixed" or "system": the key of the dimension selector.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
    }

    /// <summary>
    /// The dimensions offered to the client.
    /// </summary>
    public class DimensionModel : List<Dimension>, IModel
    {
    }

    /// <summary>
    /// The dimension whose items the client asks for.
    /// </summary>
    public class DimensionFilter
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
    }

    /// <summary>
    /// The dimension received from the client as JSON.
    /// </summary>
    public class DimensionFilterParameters
    {
        public DimensionFilterParameters(string dimension)
        {
            DimensionFilter = string.IsNullOrEmpty(dimension) ? null : JsonConvert.DeserializeObject<DimensionFilter>(dimension);
        }

        public DimensionFilter DimensionFilter { get; }
    }

    /// <summary>
    /// The table and columns an entity's dimension items are read from.
    /// </summary>
    internal class EntityHelperModel
    {
        public EntityHelperModel(string name, string tableName, string idColumnName, string displayColumnName, int entityType, string entityKeySource, int id)
        {
            Name = name;
            TableName = tableName;
            IdColumnName = idColumnName;
            DisplayColumnName = displayColumnName;
            EntityType = entityType;
            EntityKeySource = entityKeySource;
            Id = id;
        }

        public string Name { get; }

        public string TableName { get; }

        public string IdColumnName { get; }

        public string DisplayColumnName { get; }

        public int EntityType { get; }

        public string EntityKeySource { get; }

        public int Id { get; }
    }
}
