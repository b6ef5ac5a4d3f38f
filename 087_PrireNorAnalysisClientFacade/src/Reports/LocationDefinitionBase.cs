/*
 * Describes the LOCATION dimension: which table and columns to read, and how each fetched DataRow
 * becomes a DimensionItemValue tagged as a system location with a link to its parent location.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Prirenor.UtilCommon;

    internal class LocationDefinitionBase : DimensionDefinitionBase, IFixedDimensionDefinition
    {
        public LocationDefinitionBase()
        {
            TableName = "LOCATION";

            // GetModel reads Columns by position, so the order must stay id, display name, parent
            // id.
            Columns = new[]
            {
                "idLocation",
                "locDisplayName",
                "idParentLocation"
            };
        }

        public List<DimensionItemValue> GetModel(DataTable data)
        {
            var items = new List<DimensionItemValue>();
            foreach (DataRow dr in data.Rows)
            {
                // For example, idLocation 5, locDisplayName "North" and a null idParentLocation
                // give Id 5, Name "North" and ParentId 0. Any parent that UtilCommons.IsNull
                // treats as null maps to 0.
                var item = new DimensionItemValue
                {
                    Id = Convert.ToInt32(dr[Columns[0]]),
                    Name = dr[Columns[1]].ToString(),
                    ParentId = (UtilCommons.IsNull(dr[Columns[2]]) ? 0 : Convert.ToInt32(dr[Columns[2]].ToString())),
                    Type = "system",
                    Subtype = "location"
                };
                items.Add(item);
            }

            return items;
        }
    }
}
