/*
 * Describes the user dimension over WFUSER, with the boss id read as the parent. Its Condition
 * column is the one SystemDefinitionManager compares against Guid.Empty instead of the caller's
 * id.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Prirenor.UtilCommon;

    internal class UserDefinitionBase : DimensionDefinitionBase, IFixedDimensionDefinition
    {
        public UserDefinitionBase()
        {
            TableName = "WFUSER";

            // GetModel reads these by position: id, user name, full name, then boss id as the
            // parent.
            Columns = new[]
            {
                "idUser",
                "userName",
                "fullName",
                "idBossUser"
            };

            Condition = "GUIDUSER";
        }

        public List<DimensionItemValue> GetModel(DataTable data)
        {
            var items = new List<DimensionItemValue>();
            foreach (DataRow dr in data.Rows)
            {
                // For example, userName "u1", a fullName of Team "A" and a null idBossUser give
                // Name u1 - Team \"A\" and ParentId 0.
                var item = new DimensionItemValue
                {
                    Id = Convert.ToInt32(dr[Columns[0]]),
                    Name = dr[Columns[1]] + " - " + EscapeEspecialCharacters(dr[Columns[2]].ToString()),
                    ParentId = UtilCommons.IsNull(dr[Columns[3]]) ? 0 : Convert.ToInt32(dr[Columns[3]]),
                    Type = "system",
                    Subtype = "user"
                };
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Places a backslash before each double quote. No other character is changed.
        /// </summary>
        private string EscapeEspecialCharacters(string text)
        {
            return text.Replace("\"", "\\\"");
        }
    }
}
