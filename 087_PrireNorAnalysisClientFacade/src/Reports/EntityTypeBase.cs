/*
 * Shared base for the dimension solvers: it turns the rows of a query result into
 * DimensionItemValue objects.
 */
#region Using Statements

using System.Collections.Generic;
using System.Data;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal abstract class EntityTypeBase
    {
        /// <summary>
        /// Reads, row by row, the id and display columns that columnModel names. The id text must
        /// parse as a long, so a non-numeric or null cell throws FormatException. ParentId and
        /// Subtype keep their default values.
        /// </summary>
        protected List<DimensionItemValue> BuildDimensionItemModel(DataTable data, EntityHelperModel columnModel, string type)
        {
            var collection = new List<DimensionItemValue>();

            foreach (DataRow row in data.Rows)
            {
                var item = new DimensionItemValue
                {
                    Id = long.Parse(row[columnModel.IdColumnName].ToString()),
                    Name = row[columnModel.DisplayColumnName].ToString(),
                    Type = type
                };
                collection.Add(item);
            }

            return collection;
        }
    }
}
