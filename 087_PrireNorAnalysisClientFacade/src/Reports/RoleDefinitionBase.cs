/*
 * Describes the ROLE dimension: its table, the two columns read, and the mapping of each row to a
 * system "role" item with an id and display name but no parent.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    internal class RoleDefinitionBase : DimensionDefinitionBase, IFixedDimensionDefinition
    {
        public RoleDefinitionBase()
        {
            TableName = "ROLE";

            // GetModel reads Columns by index, so the id must stay first and the display name
            // second.
            Columns = new[]
            {
                "idRole",
                "roleDisplayName"
            };
        }

        public List<DimensionItemValue> GetModel(DataTable data)
        {
            var items = new List<DimensionItemValue>();
            foreach (DataRow dr in data.Rows)
            {
                // No Condition is set, so SystemDefinitionManager adds no WHERE clause for this
                // dimension.
                var item = new DimensionItemValue
                {
                    Id = Convert.ToInt32(dr[Columns[0]]),
                    Name = dr[Columns[1]].ToString(),
                    Type = "system",
                    Subtype = "role"
                };

                items.Add(item);
            }

            return items;
        }
    }
}
