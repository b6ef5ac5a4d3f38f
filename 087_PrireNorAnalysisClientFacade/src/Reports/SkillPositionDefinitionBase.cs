/*
 * Describes the SKILL dimension: its table, the two columns read, and how each row becomes a
 * system "skill" item with an id and display name and no parent.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    internal class SkillPositionDefinitionBase : DimensionDefinitionBase, IFixedDimensionDefinition
    {
        public SkillPositionDefinitionBase()
        {
            TableName = "SKILL";

            // GetModel reads Columns by index, so the id must stay first and the display name
            // second.
            Columns = new[]
            {
                "idSkill",
                "skillDisplayName"
            };
        }

        public List<DimensionItemValue> GetModel(DataTable data)
        {
            var items = new List<DimensionItemValue>();
            foreach (DataRow dr in data.Rows)
            {
                // No Condition is set, so GetQuery in SystemDefinitionManager leaves the {2}
                // placeholder empty for this dimension.
                var item = new DimensionItemValue
                {
                    Id = Convert.ToInt32(dr[Columns[0]]),
                    Name = dr[Columns[1]].ToString(),
                    Type = "system",
                    Subtype = "skill"
                };

                items.Add(item);
            }

            return items;
        }
    }
}
