/*
 * Generates the SPBA_DB_CREATETABLE call that creates an entity's table with its fixed columns and
 * primary key. For parametric and enum tables it adds a GUID-constraint call. BuildTableScript
 * takes the id, finalEnt, timestamp, GUID and cache columns from BuildConstantColumns, and the
 * constraint call is appended under the same condition that adds the guid column.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    /// <summary>
    /// Create table scripts
    /// </summary>
    internal class TableScript : IEntityScript
    {
        /// <summary>
        /// The default stores UTC milliseconds since 1970-01-01: whole days times 86400000, plus
        /// SSSSSFF3, which is seconds of the day followed by three fractional digits. For example,
        /// 3600.250 seconds reads as 03600250, which is 3600250 ms. Quotes are doubled because this
        /// text is placed inside a quoted argument.
        /// </summary>
        private const string CREATEBACREATEDTIMECOLUMN = " , BACREATEDTIME NUMBER(19,0) DEFAULT extract(day from(sys_extract_utc(systimestamp) - to_timestamp(''1970-01-01'', ''YYYY-MM-DD''))) * 86400000 + to_number(to_char(sys_extract_utc(systimestamp), ''SSSSSFF3'')) NOT NULL ENABLE ";
        private const string CREATEGUIDENTCOLUMNS = " ,  BAGUID char(36)   DEFAULT (sys_guid()) NOT NULL ENABLE  ";

        public List<string> GetScripts(Entity entity, int idEnt, string tablename)
        {
            List<string> scripts = new List<string>();

            bool isEntityEk = Util.IsEntityEk(entity, tablename);

            var tableScript = this.BuildTableScript(entity, idEnt, tablename);
            // Virtual or replicated entities get no surrogate-key primary key outside their EK
            // table; the empty string reaches SPBA_DB_CREATEPRIMARYKEY as NULL, so no key is
            // created there.
            var tablePrimaryKeyScript = Util.IsVirtualOrReplicated(entity) && !isEntityEk ? string.Empty : UtilOracle.BuildPrimaryKeysScript(entity, tablename, null);

            scripts.Add(string.Format(@"SPBA_DB_CREATETABLE ('{0}', '{1}', '{2}');", tablename, tableScript, tablePrimaryKeyScript));
            this.BuildGuidDefaultAndUKParametricTableScript(scripts, entity, tablename);

            return scripts;
        }

        /// <summary>
        /// Builds table script.
        /// </summary>
        private string BuildTableScript(Metadata.Entities.Entity entity, int idEnt, string tablename)
        {
            string constantColumns = this.BuildConstantColumns(entity, idEnt, tablename);
            // A table gets its own guid, dsbl and dply columns only for parametric or enum
            // entities that are either not virtual or replicated, or are on their EK table.
            // BuildGuidDefaultAndUKParametricTableScript repeats this test, and the two must stay
            // equal.
            var createOwnTable = (Util.IsParametricOrEnum(entity) && !Util.IsVirtualOrReplicated(entity)) || (Util.IsParametricOrEnum(entity) && Util.IsEntityEk(entity, tablename));
            var entityColumn = string.Empty;
            if (createOwnTable)
            {
                if (Util.IsParametric(entity))
                {
                    // Parametric tables default the dsbl and dply flags to 0, while enum tables
                    // leave them nullable.
                    entityColumn = string.Format(", guid{0} char(36) NOT NULL, dsbl{0} number(1) default 0, dply{0} number(1) default 0", entity.Source);
                }
                else
                {
                    entityColumn = string.Format(", guid{0} char(36) NOT NULL, dsbl{0} number(1) NULL, dply{0} number(1) NULL", entity.Source);
                }
            }

            return string.Format("CREATE TABLE {0} ( {1}{2} )", tablename, constantColumns, entityColumn);
        }

        private void BuildGuidDefaultAndUKParametricTableScript(List<string> scripts, Entity entity, string tablename)
        {
            var createOwnTable = (Util.IsParametricOrEnum(entity) && !Util.IsVirtualOrReplicated(entity)) || (Util.IsParametricOrEnum(entity) && Util.IsEntityEk(entity, tablename));
            if (createOwnTable)
            {
                scripts.Add(string.Format("SPBA_DPLY_CREATEGUIDCONST('{0}', 'guid{1}', '{2}');", tablename, entity.Source, entity.SurrogateKey));
            }
        }

        /// <summary>
        /// Builds constant table columns
        /// </summary>
        private string BuildConstantColumns(Metadata.Entities.Entity entity, int idEnt, string tablename)
        {
            bool isEntityEk = Util.IsEntityEk(entity, tablename);
            // The id column is omitted exactly where the primary key is omitted; otherwise its
            // trailing comma joins it to finalEnt.
            string columnId = Util.IsVirtualOrReplicated(entity) && !isEntityEk ? string.Empty : string.Format(" {0} NUMBER(19) NOT NULL, ", entity.SurrogateKey);
            var instanceCacheColumn = isEntityEk ? ", BAInstanceCacheDate date NULL, BAInstanceVirtualState NUMBER(10) NULL" : string.Empty;
            string columnFinalEnt = string.Format("finalEnt NUMBER(10) default {0} NOT NULL ", idEnt);
            var columnBackCreatedTime = string.Empty;
            var columnBaguid = string.Empty;
            if (!Util.IsParametricOrEnum(entity) && (Util.IsApplicationEntity(entity) || (Util.IsMaster(entity) && !Util.IsVirtual(entity)) || (Util.IsStakeholder(entity) && !Util.IsVirtual(entity)) ||
                (Util.IsVirtual(entity) && Util.IsEntityEk(entity, tablename))))
            {
                columnBackCreatedTime = TableScript.CREATEBACREATEDTIMECOLUMN;
                columnBaguid = TableScript.CREATEGUIDENTCOLUMNS;
            }

            string constantColumns = columnFinalEnt + columnBackCreatedTime + columnBaguid;

            // Example: tablename CUSTOMER, idEnt 5, surrogate key idCUSTOMER, and a master entity
            // that is neither virtual, replicated, parametric nor enum. This yields ' idCUSTOMER
            // NUMBER(19) NOT NULL, finalEnt NUMBER(10) default 5 NOT NULL ' followed by the
            // BACREATEDTIME and BAGUID clauses.
            return string.Format("{0}{1}{2}", columnId, constantColumns, instanceCacheColumn);
        }
    }
}
