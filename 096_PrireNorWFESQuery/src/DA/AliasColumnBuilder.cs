using System.Collections.Generic;
using PrireNor.Defs.EntityManager.MD;
using Prirenor.DA.Defs;
using Prirenor.Settings;

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Provides the necessary methods to create column with an alias
    /// </summary>
    internal class AliasColumnBuilder
    {
        private readonly EProviderType _providerType;
        private readonly string _sDBOpen;
        private readonly string _sDBClose;

        internal AliasColumnBuilder(EProviderType providerType, string sDBOpen, string sDBClose)
        {
            _providerType = providerType;
            _sDBOpen = sDBOpen;
            _sDBClose = sDBClose;
        }

        /// <summary>
        ///     Generates a column with their name that has an alias. It's AS clause.
        /// </summary>
        /// <param name="tableAlias">tableAlias.columnName will be the column name in the select clause</param>
        /// <param name="columnName">the column name</param>
        /// <param name="columnType">the column type whether is encrypted or not</param>
        /// <param name="aliasList">Helper list to get column alias and check then</param>
        /// <returns>A string with the result</returns>
        internal string CreateAliasColumn(string tableAlias, string columnName, IAttributeTypeMD columnType, HashSet<string> aliasList)
        {
            // The unique alias is computed against the set first and then recorded, so later
            // columns in the same select see it as taken.
            string alias = TrimFieldAlias(tableAlias, columnName, aliasList);
            aliasList.Add(alias);

            return CreateSelectColumnWithAliasClause(tableAlias, columnName, columnType, alias);
        }

        /// <summary>
        ///     Generates a column with their name that has an alias. It's AS clause.
        /// </summary>
        /// <param name="tableAlias">tableAlias.columnName will be the column name in the select clause</param>
        /// <param name="columnAlias">the column alias in the select clause</param>
        /// <param name="columnName">the column name</param>
        /// <param name="columnType">the column type whether is encrypted or not</param>
        /// <param name="aliasList">Helper list to get column alias and check then</param>
        /// <returns>A string with the result</returns>
        internal string CreateAliasColumn(string tableAlias, string columnAlias, string columnName, IAttributeTypeMD columnType, HashSet<string> aliasList)
        {
            // Same as the other overload, but the alias is derived from the supplied column alias
            // while the select still reads columnName.
            string alias = TrimFieldAlias(tableAlias, columnAlias, aliasList);
            aliasList.Add(alias);

            return CreateSelectColumnWithAliasClause(tableAlias, columnName, columnType, alias);
        }

        /// <summary>
        /// Creates the alias column for surrogate key columns of entity attributes
        /// </summary>
        /// <param name="tableAlias">The alias table.</param>
        /// <param name="surrogateKeyColumn">The column name.</param>
        /// <param name="htAliases">The aliases hash.</param>
        internal string CreateAliasColumnForSurrogateKey(string tableAlias, string surrogateKeyColumn, HashSet<string> htAliases)
        {
            string alias = TrimFieldAlias(tableAlias, surrogateKeyColumn, htAliases);
            htAliases.Add(alias);
            return CreateSelectColumnWithAliasClause(tableAlias, surrogateKeyColumn, alias);
        }

        /// <summary>
        /// Creates the alias column for string columns.
        /// </summary>
        /// <param name="tableAlias">The alias table.</param>
        /// <param name="stringColumn">The column name.</param>
        /// <param name="htAliases">The aliases hash.</param>
        internal string CreateStringAliasColumn(string tableAlias, string stringColumn, HashSet<string> htAliases)
        {
            // With QuerySOA_RemoveColumnsPrefix true the bare column name is used with no length
            // trimming; a name already taken gets a numeric suffix so each alias stays unique.
            var alias = string.Empty;

            // If QuerySOA_RemoveColumnsPrefix setting is setted to true, not add alias prefix
            if (CSettingsFactory.Settings["QuerySOA_RemoveColumnsPrefix"] != null && System.Convert.ToBoolean(CSettingsFactory.Settings["QuerySOA_RemoveColumnsPrefix"]))
            {
                alias = stringColumn;
                int iConsecutiveAlias = 1;
                while (htAliases.Contains(alias))
                {
                    alias = stringColumn + iConsecutiveAlias;
                    iConsecutiveAlias++;
                }
            }
            else
            {
                alias = TrimFieldAlias(tableAlias, stringColumn, htAliases);
            }

            htAliases.Add(alias);

            return CreateSelectColumnWithAliasClause(tableAlias, stringColumn, alias);
        }

        /// <summary>
        ///     Returns a trimmed alias field name length. Handles duplicated column alias.
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sFieldName">Field name</param>
        /// <param name="htAliases">Existing aliases, used to avoid duplicated columns</param>
        private string TrimFieldAlias(string sTableName, string sFieldName, HashSet<string> htAliases)
        {
            // Define the max alias length
            const int MAX_ALIAS_LONG = 26; // Oracle support a maximum of 30, but internally add _1 for each dataset, so will be added _1 as the most (I'm using 4)

            // The "<PV>" marker is reduced to "PV" so the alias holds only identifier characters.
            sTableName = sTableName.Replace("<PV>", "PV");
            //Makes table name valid to generate an alias
            sTableName = MakeValidAliasName(sTableName);
            //Makes field name valid to generate an alias
            sFieldName = MakeValidAliasName(sFieldName);

            // Example: table "S" and field "NAME" give "S_NAME" (6 characters), under the 26
            // limit, so it is kept as is.
            string sAlias = sTableName + "_" + sFieldName;

            // If the field name long exceeds the max value
            if (sAlias.Length > MAX_ALIAS_LONG)
            {
                // Size of sTableName is fine, trim sFieldName
                if (sTableName.Length <= 10)
                    sFieldName = sFieldName.Substring(0, MAX_ALIAS_LONG - 1 - sTableName.Length);
                else if (sFieldName.Length <= 15) // Size of sFieldName is fine, trim sTableName
                    sTableName = sTableName.Substring(0, MAX_ALIAS_LONG - 1 - sFieldName.Length);
                // Both sTableName and sFieldName need to be trimmed
                else
                {
                    // Example: a 20-character table and a 30-character field become 10 + "_" + 15
                    // = 26 characters.
                    sTableName = sTableName.Substring(0, 10);
                    sFieldName = sFieldName.Substring(0, 15);
                }
            }

            sAlias = sTableName + "_" + sFieldName;

            // On a clash the last character is replaced by the counter: "S_NAME" becomes "S_NAM1",
            // then "S_NAM2"; length stays the same while the counter has one digit, and from 10 on
            // one character is added.
            int iConsecutiveAlias = 1;
            while (htAliases.Contains(sAlias))
            {
                sAlias = sAlias.Substring(0, sAlias.Length - 1) + iConsecutiveAlias;
                iConsecutiveAlias++;
            }

            return sAlias;
        }

        /// <summary>
        /// In Oracle a Alias name isn't valid if contains brackets or quote characters so it removes those
        ///  for databases that contains this character in his column names
        /// </summary>
        /// <param name="columnName">name to process</param>
        /// <returns>name without brackets or quote to valid in Oracle</returns>
        private static string MakeValidAliasName(string columnName)
        {
            // Removes SQL Server brackets and Oracle double quotes so the name can be embedded in
            // the quoted alias.
            return columnName.Replace("[", "").Replace("]", "").Replace("\"", "");
        }

        /// <summary>
        ///     Generates a column with their name that has an alias. It's AS clause.
        /// </summary>
        /// <param name="tableAlias">tableAlias.columnName will be the column name in the select clause</param>
        /// <param name="columnName">the column name</param>
        /// <param name="columnAlias">the column alias in the select clause</param>
        /// <returns>A string with the result</returns>
        private string CreateSelectColumnWithAliasClause(string tableAlias, string columnName, string columnAlias)
        {
            // Argument order is deliberate: {2} and {3} are the open and close quote characters
            // and {4} is the alias between them, e.g. S.NAME AS [S_NAME].
            return string.Format("{0}.{1} AS {2}{4}{3}", tableAlias, columnName, _sDBOpen, _sDBClose, columnAlias);
        }

        /// <summary>
        ///     Generates a column with their name that has an alias. It's AS clause. Special cases are treating for
        ///     date and strings columns.
        /// </summary>
        /// <param name="sTable">Table name with alias for instance "[TABLE] S"</param>
        /// <param name="columnName">the column name</param>
        /// <param name="columnType">columnType whether is encrypted or not</param>
        /// <param name="sFieldAlias">the column alias in the select clause</param>
        /// <returns>A string with the result</returns>
        private string CreateSelectColumnWithAliasClause(string sTable, string columnName, IAttributeTypeMD columnType, string sFieldAlias)
        {
            // If the column is encrypted, do not bring it, only the empty column for the report engine
            if (columnType.IsEncrypted)
            {
                // Encrypted values are returned as raw binary so the report engine gets a column
                // without decrypted content.
                var dataType = _providerType == EProviderType.Oracle ? "RAW(2000)" : "VARBINARY(MAX)";
                
                return string.Format("cast({0}.{1} as {5}) AS {2}{4}{3}", sTable, columnName, _sDBOpen, _sDBClose, sFieldAlias, dataType);
            }

            if (columnType.DataType != EDataType.Text)
            {
                return CreateSelectColumnWithAliasClause(sTable, columnName, sFieldAlias);
            }

            //Oracle does not support Nclob in package returns
            var cast = _providerType == EProviderType.Oracle ? "NVARCHAR2(" + 2000 + ")" : "NVARCHAR(" + 2000 + ")";
            // On Oracle the text column is first cut to 2000 characters with DBMS_LOB.SUBSTR
            // before the cast; on SQL Server the column is cast directly.
            var pattern = _providerType == EProviderType.Oracle ? "DBMS_LOB.SUBSTR({0}.{1}, 2000)" : "{0}.{1}";

            // "{replace}" is swapped for the provider pattern before formatting, so the pattern's
            // {0} and {1} take the table and column.
            return string.Format("cast({replace} as {5}) AS {2}{4}{3}".Replace("{replace}", pattern), sTable, columnName, _sDBOpen, _sDBClose, sFieldAlias, cast);
        }
    }
}
