/*
 * Builds the SQL Server statements that create an entity's table. One SPBA_DB_CREATETABLE call
 * carries the CREATE TABLE text and the primary key text. Parametric or enum tables get a second
 * call that adds a unique key on their guid column. The column list combines fixed columns chosen
 * by entity kind and by whether the table is the EK table. The extra columns and the unique key
 * use the same parametric test, so the key is added only when its column exists.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    using System.Collections.Generic;
    using Prirenor.DA.Defs;
    using Prirenor.Metadata.Entities;
    using Prirenor.Metadata.Entities.Enum;
    using HtmlAgilityPack;
    using Newtonsoft.Json;

    class TableScript : IEntityScript
    {
        bool _applyBigInt;

        public TableScript(bool applyBigInt)
        {
            _applyBigInt = applyBigInt;
        }

        public List<string> GetScripts(Entity entity, int idEnt, string tablename)
        {
            var result = new List<string>();

            var ekIsUsed = Util.IsEntityEk(entity, tablename);
            string tableScript = this.BuildTableScript(entity, idEnt, tablename);

            // Virtual or replicated entities have no surrogate key column unless this is their EK
            // table, so they get an empty primary key script.
            var pkScript = Util.IsVirtualOrReplicated(entity) && !ekIsUsed ? string.Empty : UtilSqlServer.BuildPrimaryKeysScript(entity, string.Format("dbo.{0}", tablename));

            // Create table sentence
            result.Add(string.Format("EXEC SPBA_DB_CREATETABLE '{0}', '{1}', '{2}'", tablename, tableScript, pkScript));

            // Create unique key for parametric tables
            this.BuildUKParametricTableScript(result, entity, tablename);

            return result;
        }

        private string BuildTableScript(Entity entity, int idEnt, string tablename)
        {
            string cols1 = this.BuildConstantColumns(entity, idEnt, tablename);

            // A table counts as parametric when its entity is parametric or enum and is either not
            // virtual or replicated, or is being built as its EK table.
            bool isParametric = (Util.IsParametricOrEnum(entity) && !Util.IsVirtualOrReplicated(entity)) || (Util.IsParametricOrEnum(entity) && Util.IsEntityEk(entity, tablename));
            
            string cols = string.Empty;
            if (isParametric) 
            {
                if (Util.IsParametric(entity))
                {
                    // Column names end with the entity Source; for example, Source COLOR gives
                    // guidCOLOR, dsblCOLOR and dplyCOLOR. This branch gives dsbl and dply defaults
                    // of zero, while the other branch leaves them nullable.
                    cols = string.Format(", guid{0} uniqueidentifier default newId() NOT NULL, dsbl{0} bit default(0), dply{0} tinyint default(0)", entity.Source);
                }
                else
                {
                    cols = string.Format(", guid{0} uniqueidentifier default newId() NOT NULL, dsbl{0} bit NULL, dply{0} tinyint NULL", entity.Source);
                }
            }
           
            // Setting all columns

            string script = string.Format("CREATE TABLE dbo.{0} ( {1}{2} )", tablename, cols1, cols);
            return script;
        }
        
        private void BuildUKParametricTableScript(List<string> scripts, Entity entity, string tablename)
        {
            bool isParametric = (Util.IsParametricOrEnum(entity) && !Util.IsVirtualOrReplicated(entity)) || (Util.IsParametricOrEnum(entity) && Util.IsEntityEk(entity, tablename));

            if (isParametric) 
            { 
                 scripts.Add(string.Format("EXEC SPBA_DB_UNIQUEGUIDKEY '{0}', 'guid{1}', '{2}'", tablename, entity.Source, entity.SurrogateKey));
            }
        }
        
        /// <summary>
        /// The doubled quotes around the date become single quotes once the table script is placed
        /// inside the quoted EXEC argument. The default stores UTC milliseconds since the Unix
        /// epoch.
        /// </summary>
        private const string CREATEBACREATEDTIMECOLUMN = " , baCreatedTime bigint NOT NULL CONSTRAINT DF_{0}_baCreatedTime  DEFAULT (CONVERT([bigint],datediff(second,''1970-01-01'',getutcdate()))*(1000)) ";
        private const string CREATEGUIDENTCOLUMNS = " , baGuid uniqueidentifier NOT NULL CONSTRAINT DF_{0}_baGuid  DEFAULT (newid()) ";

        private string BuildConstantColumns(Entity entity, int idEnt, string tablename)
        {
            var sqlType = _applyBigInt && Util.ApplyBigIntDataType(entity) ? "bigint" : "int";
            var ekIsUsed = Util.IsEntityEk(entity, tablename);
           
            // The trailing comma and space let finalEnt follow directly. For example, key
            // idCustomer, idEnt 12 and no bigint give ' idCustomer int NOT NULL, finalEnt int NOT
            // NULL default(12)'.
            string idColumn = Util.IsVirtualOrReplicated(entity) && !ekIsUsed ? string.Empty : string.Format(" {0} {1} NOT NULL, ", entity.SurrogateKey, sqlType);

            var biStructureCheckColumns = ekIsUsed ? ", BAInstanceCacheDate datetime NULL, BAInstanceVirtualState int NULL" : string.Empty;

            string finalEntColumn = string.Format("finalEnt int NOT NULL default({0})", idEnt);
            string baCreatedTimeColumn = string.Empty;
            string baGuidColumn = string.Empty;

            if (!Util.IsParametricOrEnum(entity))
            {
                // Only entities that are neither parametric nor enum can get baCreatedTime and
                // baGuid. These are application entities, non-virtual masters or stakeholders, and
                // virtual entities built as their EK table.
                if (Util.IsApplicationEntity(entity) || (Util.IsMaster(entity) && !Util.IsVirtual(entity)) || (Util.IsStakeholder(entity) && !Util.IsVirtual(entity)) || (Util.IsVirtual(entity) && ekIsUsed))
                {
                    baCreatedTimeColumn = string.Format(CREATEBACREATEDTIMECOLUMN, tablename);
                    baGuidColumn = string.Format(CREATEGUIDENTCOLUMNS, tablename);
                }
            }

            string auxCols = finalEntColumn + baCreatedTimeColumn + baGuidColumn;
            return string.Format("{0}{1}{2}", idColumn, auxCols, biStructureCheckColumns);
        }        
    }

}
