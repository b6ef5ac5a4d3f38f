/*
 * Produces one SPBA_DB_CREATECOLUMN call per attribute, carrying both the statement that adds the
 * column and the statements that adjust it if it already exists. GetScript derives the Oracle type
 * once and passes it to the helpers. They build an ADD clause with default and nullability, a
 * PL/SQL block that widens short character columns, and a default-replacement call. The stored
 * procedure decides at deploy time which of these runs.
 */
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{

    /// <summary>
    /// Builds column's script
    /// </summary>
    internal class ColumnScript : IAttribScript
    {
        /// <summary>
        /// Gets the script.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attrib">The attrib.</param>
        /// <param name="tablename">The tablename.</param>
        /// <returns></returns>
        public string GetScript(Metadata.Entities.Entity entity, Metadata.Entities.Attrib attrib, string tablename)
        {
            string dbType = UtilOracle.GetDbTypeAsString(attrib);

            string columnScript = BuildColumnScript(entity, attrib, dbType, tablename);
            string columnUpdateScript = BuildColumnUpdateScript(entity, attrib, dbType, tablename);
            string columnDefaultUpdateScript = this.BuildColumnDefaultUpdateScript(entity, attrib, tablename);
            // The sixth argument, columnDefault, is always NULL here, so a new column gets its
            // default only from the ADD clause; the seventh argument is either NULL or a quoted
            // statement pair.
            return string.Format("SPBA_DB_CREATECOLUMN ('{0}', '{1}', '{2}', '{3}', '{4}' {5} {6});", tablename, attrib.Source.ToUpper(), dbType, columnScript, columnUpdateScript, ", NULL", columnDefaultUpdateScript);
        }

        /// <summary>
        /// Build default update script of attribute
        /// </summary>
        /// <param name="attrib">The attribute.</param>
        private string BuildColumnDefaultUpdateScript(Metadata.Entities.Entity entity, Metadata.Entities.Attrib attrib, string tablename)
        {
            if (string.IsNullOrEmpty(attrib.Column.DefaultValue))
            {
                return ", NULL";
            }
            // This text sits two quoting levels deep, a literal inside the call's literal, hence
            // the doubled quotes; for an existing column the procedure wraps it in begin ... end
            // and executes it.
            return string.Format(", 'spBA_DB_DeleteColumnDefault (''{0}'', ''{1}''); spBA_DB_CreateColumnDefault (''{0}'', ''{1}'', ''({2})'');'", tablename, attrib.Source.ToUpper(), Util.FixDefaultValueToWorksInDynamicSql(Util.FixValueType(attrib, attrib.Column.DefaultValue)));
        }

        /// <summary>
        /// Builds the column update script.
        /// </summary>
        private string BuildColumnUpdateScript(Metadata.Entities.Entity entity, Metadata.Entities.Attrib attrib, String dbType, string tablename)
        {
            // Widens only VARCHAR2 or NVARCHAR2 columns shorter than the attribute size: with Size
            // 100 and an existing CHAR_LENGTH of 50 the block runs ALTER TABLE ... MODIFY to the
            // new type, while a column whose lengths are 100 or more is left alone.
            string columnUpdateScript = string.Format(@"DECLARE 
  iCountVar NUMBER(10); 
 BEGIN 
  select count(*) into iCountVar from user_tab_cols where TABLE_NAME = UPPER(''{0}'') and COLUMN_NAME = UPPER(''{1}'') and ( DATA_TYPE = ''VARCHAR2'' OR DATA_TYPE = ''NVARCHAR2'') and ((CHAR_LENGTH > 0 and CHAR_LENGTH < {2}) or DATA_LENGTH < {2}); 
  if (iCountVar > 0) then 
   execute immediate '' ALTER TABLE {0} MODIFY ""{1}"" {3} ''; 
  end if; 
 END; ", tablename, attrib.Source.ToUpper(), attrib.Column.Size, dbType);

            // The empty string is passed as '' and Oracle treats an empty string as NULL, so the
            // procedure skips the update step.
            if (!Util.ApplyColumnUpdate(attrib))
                return string.Empty;

            return columnUpdateScript;
        }

        /// <summary>
        /// Builds the column script.
        /// </summary>
        private string BuildColumnScript(Metadata.Entities.Entity entity, Metadata.Entities.Attrib attrib, String dbType, string tablename)
        {
            string dfValue = GetDefaultValue(attrib);

            bool isEntityEk = Util.IsEntityEk(entity, tablename);
            bool isBussinesKeyAttrib = Util.IsBussinesKeyAttrib(entity, attrib);
            // NOT NULL applies only to business-key attributes of virtual or replicated entities
            // on a table other than the EK table; every other column is added nullable.
            bool applyNotNullForVirtualEntity = Util.IsVirtualOrReplicated(entity) && isBussinesKeyAttrib && !isEntityEk;

            string nullValues = applyNotNullForVirtualEntity ? "NOT NULL" : "NULL";
            string autoincrement = string.Empty;
            return string.Format("ALTER TABLE {0} ADD \"{1}\" {2}{3} {4} {5}", tablename, attrib.Source.ToUpper(), dbType, dfValue, nullValues, autoincrement);
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <param name="attrib">The attrib.</param>
        /// <returns></returns>
        private string GetDefaultValue(Metadata.Entities.Attrib attrib)
        {
            string dfValue;
            if (!string.IsNullOrWhiteSpace(attrib.Column.DefaultValue))
            {
                // The column script sits inside a single quoted argument, one level shallower than
                // the default-update text.
                var defValue = " default " + Util.FixDefaultValueToWorksInOneLevelDynamicSql(Util.FixValueType(attrib, attrib.Column.DefaultValue));
                dfValue = defValue == null ? "" : defValue;
            }
            else
                dfValue = string.Empty;
            return dfValue;
        }
    }
}
