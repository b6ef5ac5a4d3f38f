/*
 * Turns rows of the AREA table into area dimension items, reading the id and display name through
 * the column list set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class AreaDefinitionBase : DimensionDefinitionBase, IFixedDimensionDefinition
    {
        public AreaDefinitionBase()
        {
            TableName = "AREA";
            Columns = new[] 
            {            
                "idArea",
                "areaDisplayName"
            };
        }

        public List<DimensionItemValue> GetModel(DataTable data)
        {
            var model = new List<DimensionItemValue>();

            // Columns[0] must be the id and Columns[1] the name; an empty table yields an empty
            // list, and a DBNull id makes Convert.ToInt32 throw.
            foreach (DataRow row in data.Rows)
            {
                var item = new DimensionItemValue
                     {                        
                         Id = Convert.ToInt32(row[Columns[0]], CultureInfo.InvariantCulture),                        
                         Name = row[Columns[1]].ToString(),
                         Type = "system",
                         Subtype = "area"
                     };

                model.Add(item);
            }

            return model;
        }
    }
}
