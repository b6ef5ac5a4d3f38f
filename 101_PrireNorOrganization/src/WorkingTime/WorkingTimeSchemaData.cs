/*
 * Pairs a schema with its rows; SchemaData starts as an empty list.
 */
using System.Collections.Generic;

namespace PrireNor.Organization.WorkingTime
{
    public class WorkingTimeSchemaData
    {
        public Schema Schema { get; set; }
        public List<DataSchema> SchemaData { get; set; } = new List<DataSchema>();
    }
}
