/*
 * Replaces encrypted columns of a query result table with decrypted copies, working on the given
 * table in place. EncryptedColumns collects the columns to decrypt, each with its output data
 * type; a column is named either directly or through a CQueryParam whose DisplayAttribAlias
 * supplies the name. DecryptData adds a typed temporary column beside each one and fills it row by
 * row through IAttributeCryptographyService.DecryptValidData. It then drops the original column
 * and gives the temporary one the original name and position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.CryptographyServices;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryDecryptor : IQueryDecryptor
    {
        private readonly IAttributeCryptographyService _cryptographyService;

        public QueryDecryptor(IAttributeCryptographyService cryptographyService)
        {
            _cryptographyService = cryptographyService;
        }

        public DataTable DecryptData(EncryptedColumns encryptedColumns, DataTable data)
        {
            // Only columns the table actually contains are handled. Listed names the result lacks
            // are ignored, and when none are present the table is returned untouched.
            var columnsInData = encryptedColumns.Columns.FindAll(columnOutput => data.Columns.Contains(columnOutput.ColumnName));
            if (columnsInData.Count == 0)
            {
                return data;
            }
            
            var temporaryColumnNames = new Dictionary<IEncryptedColumnOutput, string>();
            foreach (var columnOutput in columnsInData)
            {
                var temporaryColumnName = columnOutput.ColumnName + "_tmp";
                temporaryColumnNames.Add(columnOutput, temporaryColumnName);

                var originalColumn = data.Columns[columnOutput.ColumnName];
                
                // A new column is needed because a DataColumn's DataType cannot be changed once
                // the table holds rows, and decrypted values take the type mapped from OutputType
                // by CEMUtil.getType. If the table already has a column with this _tmp name, Add
                // throws.
                var column = new DataColumn(temporaryColumnName, CEMUtil.getType(columnOutput.OutputType));
                data.Columns.Add(column);
                
                // Placing the new column at the original's ordinal pushes the original one place
                // right. For example, with the original at 2, the temp column goes to 2 and the
                // original moves to 3; after the removal below, the renamed column sits at 2
                // again.
                column.SetOrdinal(originalColumn.Ordinal);
            }
            
            foreach (DataRow row in data.Rows)
            {
                foreach (var columnOutput in columnsInData)
                {
                    row[temporaryColumnNames[columnOutput]] = _cryptographyService.DecryptValidData(row[columnOutput.ColumnName]);
                }
            }

            // Removal must come before renaming, otherwise the new name would clash with the
            // original column that still holds it.
            foreach (var columnOutput in columnsInData)
            {
                data.Columns.Remove(columnOutput.ColumnName);
                data.Columns[temporaryColumnNames[columnOutput]].ColumnName = columnOutput.ColumnName;
            }

            return data;
        }

        /// <summary>
        /// The nested column types below all expose ColumnName and OutputType through
        /// IEncryptedColumnOutput, so DecryptData treats named columns and parameter-based columns
        /// alike.
        /// </summary>
        internal class EncryptedColumns
        {
            protected internal readonly List<IEncryptedColumnOutput> Columns = new List<IEncryptedColumnOutput>();

            public void AddColumn(CQueryParam param, EDataType columnType)
            {
                Columns.Add(new QueryParamColumnOutput { Param = param , OutputType = columnType});
            }

            public void AddColumn(string columnName, EDataType columnType)
            {
                Columns.Add(new EncryptedColumnOutput { ColumnName = columnName, OutputType = columnType});
            }

            public bool HasColumns()
            {
                return Columns.Count > 0;
            }
        }

        private class EncryptedColumnOutput : IEncryptedColumnOutput
        {
            public string ColumnName { get; set; }

            public EDataType OutputType { get; set; }
        }

        private class QueryParamColumnOutput : IEncryptedColumnOutput
        {
            private CQueryParam param;

            public CQueryParam Param
            {
                set { param = value; }
            }

            public EDataType OutputType { get; set; }

            /// <summary>
            /// The name is read from the parameter on every access, so Param must be set before
            /// DecryptData uses the column. Assigning ColumnName directly is not supported.
            /// </summary>
            public string ColumnName
            {
                get { return param.DisplayAttribAlias; }
                set { throw new NotSupportedException(); }
            }
        }
    }
    
}
