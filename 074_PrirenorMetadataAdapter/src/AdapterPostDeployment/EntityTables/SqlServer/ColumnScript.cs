/*
 * Builds the SQL Server call to SPBA_DB_CREATECOLUMN for one attribute column. Besides the table
 * and column name it passes three pieces of SQL as string literals: the ADD COLUMN statement, a
 * conditional widening of text columns and a reset of the column default. Each piece travels
 * inside quotes, and the default reset nests one level deeper, so the pieces double their quotes
 * once or twice.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer;
    using Prirenor.Metadata.Entities;
    using System.Linq;

    internal class ColumnScript : IAttribScript
    {
        public string GetScript(Entity entity, Attrib attrib, string tablename)
        {
            var columnDataType = UtilSqlServer.GetDbTypeAsString(attrib);
            var columnCreationScript = this.BuildColumnScript(entity, attrib, columnDataType, tablename);
            var updateColumnScript = this.BuildColumnUpdateScript(entity, attrib, columnDataType, tablename);
            var updateColumnDefaultScript = this.BuildColumnDefaultUpdateScript(entity, attrib, tablename);

            // Argument {4} is always NULL. {5} is either empty or starts with its own comma, so
            // without a default value the call ends after NULL.
            return string.Format("EXEC SPBA_DB_CREATECOLUMN '{0}', '{1}', '{2}', '{3}' {4} {5}", tablename, attrib.Source, columnCreationScript, updateColumnScript, ", NULL", updateColumnDefaultScript);
        }

        private string BuildColumnDefaultUpdateScript(Entity entity, Attrib attrib, string tablename)
        {
            string updateColumnDefalut = string.Empty;

            if (!string.IsNullOrEmpty(attrib.Column.DefaultValue))
            {
                var defaultValueFix = Util.FixDefaultValueToWorksInDynamicSql(Util.FixValueType(attrib, attrib.Column.DefaultValue));
                // Two quote levels: default abc becomes ''''abc'''' here. It reads as ''abc''
                // inside the outer literal and as ('abc') once the inner exec strings are parsed.
                updateColumnDefalut = string.Format(", 'begin exec spBA_DB_DeleteColumnDefault ''{0}'', ''{1}''; exec spBA_DB_CreateColumnDefault ''{0}'', ''{1}'', ''({2})''; end '", tablename, attrib.Source, defaultValueFix);
            }

            return updateColumnDefalut;
        }

        private string BuildColumnUpdateScript(Entity entity, Attrib attrib, string dbType, string tablename)
        {
            var isUpdateAvailable = Util.ApplyColumnUpdate(attrib);
            if (!isUpdateAvailable)
            {
                return string.Empty;
            }

            // Only widens: the ALTER runs when the existing column is varchar or nvarchar and
            // shorter than attrib.Column.Size, for example length 50 against size 100.
            return string.Format(@"IF EXISTS( select 1 from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = upper(''{0}'') and upper(COLUMN_NAME) = upper(''{1}'') AND ( UPPER(DATA_TYPE) = ''NVARCHAR'' OR UPPER(DATA_TYPE) = ''VARCHAR'' ) AND CHARACTER_MAXIMUM_LENGTH < {2}) 
            BEGIN 
            ALTER TABLE {0} ALTER COLUMN ""{1}"" {3}; 
            END ", 
            tablename, 
            attrib.Source, 
            attrib.Column.Size, 
            dbType);
        }

        private string BuildColumnScript(Entity entity, Attrib attrib, string dbType, string tablename)
        {
            var columnDefaultValue = this.GetDefaultValue(attrib);
            // With optimistic replication read model pk is not a primary key
            var loadOptimisc = Util.IsEntityEk(entity, tablename);
            var isBusinessKeyAttrib = Util.IsBussinesKeyAttrib(entity, attrib);
            // NOT NULL applies only to a business key attribute of a virtual or replicated entity
            // on its own Source table. Every other combination, including the read-model table,
            // gives NULL.
            var isNullable = (Util.IsVirtualOrReplicated(entity) && isBusinessKeyAttrib) && !loadOptimisc ? "NOT NULL" : "NULL";
            var identityPart = string.Empty;
            var fkPart = string.Empty;

            return string.Format("ALTER TABLE {0} ADD \"{1}\" {2}{3} {4} {5}{6}", tablename, attrib.Source, dbType, columnDefaultValue, isNullable, identityPart, fkPart);
        }

        private string GetDefaultValue(Attrib attrib)
        {
            var columnDefaultValue = string.Empty;
            if (!string.IsNullOrEmpty(attrib.Column.DefaultValue))
            {
                var defaultValue = Util.FixDefaultValueToWorksInOneLevelDynamicSql(Util.FixValueType(attrib, attrib.Column.DefaultValue));
                // One quote level: abc becomes ''abc'', which reads as 'abc' inside the quoted ADD
                // statement. 42 stays 42, and a Boolean True becomes an unquoted 1.
                columnDefaultValue = string.Format(" default {0}", defaultValue);
            }

            return columnDefaultValue;
        }
    }
}
