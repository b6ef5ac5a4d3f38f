using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    /// <summary>
    /// This objects represents the text and the parameters of a parameterized Query
    /// </summary>
    public class ParameterizedQuery : Query
    {
        #region  properties

        /// <summary>
        /// Parameters contains the values to be used on this query's execution
        /// </summary>
        public List<DatabaseQueryParameter> Parameters { get; set; }

        #endregion

        /// <summary>
        /// Returns a text file that can be used to debug a query, with all of the parameter's values instead of their names
        /// </summary>
        /// <returns> string with the sql statement and parameters complete </returns>
        public string GetQueryForDebug()
        {
            // Substitution works on a copy, so Sql itself is left unchanged.
            var textWithParameters = Sql;
            // Parameters are replaced from last to first, so a later name that starts with an
            // earlier one, such as p10 after p1, is replaced before the shorter name can match
            // inside it.
            for (int i = Parameters.Count - 1; i >= 0; i--)
            {
                DatabaseQueryParameter queryParameter = Parameters[i];

                // Text, GUID, character and date values are wrapped in single quotes; all other
                // types are written using the value's ToString() as is.
                if (queryParameter.Type == System.Data.SqlDbType.Text ||
                    queryParameter.Type == System.Data.SqlDbType.UniqueIdentifier ||
                    queryParameter.Type == System.Data.SqlDbType.Text ||
                    queryParameter.Type == System.Data.SqlDbType.VarChar ||
                    queryParameter.Type == System.Data.SqlDbType.SmallDateTime ||
                    queryParameter.Type == System.Data.SqlDbType.DateTime ||
                    queryParameter.Type == System.Data.SqlDbType.DateTime2 ||
                    queryParameter.Type == System.Data.SqlDbType.Date ||
                    queryParameter.Type == System.Data.SqlDbType.NVarChar ||
                    queryParameter.Type == System.Data.SqlDbType.Char)
                    textWithParameters = textWithParameters.Replace("@" + queryParameter.Name, "'" + queryParameter.Value + "'");
                else
                    textWithParameters = textWithParameters.Replace("@" + queryParameter.Name, queryParameter.Value.ToString());
            }

            return textWithParameters;
        }
    }
}
