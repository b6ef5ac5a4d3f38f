/*
 * Describes the team dimension over the WFUSER table. SystemDefinitionManager turns the Condition
 * column idBossUser into a filter on the requesting user's id. GetModel turns each row into a
 * system "myteam" item.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    internal class MyTeamDefinitionBase : DimensionDefinitionBase, IFixedDimensionDefinition
    {
        public MyTeamDefinitionBase()
        {
            TableName = "WFUSER";

            Columns = new[]
            {
                "idUser",
                "userName",
                "fullName"
            };

            // SystemDefinitionManager uses this column to build " WHERE idBossUser=<userId>" for
            // the query.
            Condition = "idBossUser";
        }

        public List<DimensionItemValue> GetModel(DataTable data)
        {
            var items = new List<DimensionItemValue>();
            foreach (DataRow dr in data.Rows)
            {
                // Name joins userName and fullName with " - ", so "u1" and "User One" give "u1 -
                // User One". ParentId is not set.
                var item = new DimensionItemValue
                {
                    Id = Convert.ToInt32(dr[Columns[0]]),
                    Name = dr[Columns[1]] + " - " + dr[Columns[2]],
                    Type = "system",
                    Subtype = "myteam"
                };
                items.Add(item);
            }

            return items;
        }
    }
}
