/*
 * Maintains entity metadata rows and the physical entity tables behind them: advanced ENTITY
 * settings, key and business-key attribute rows, ENTITYEX XML, cascading metadata deletes, primary
 * key, surrogate key and key-index DDL, and moving entity data through "_tmp" copies when key
 * attributes change. Each public method gets its own provider from getDataProvider and disposes it
 * in a finally block, so calls share no state but the database. Parameters are added to the
 * provider just before the statement or procedure that consumes them. A data move is two calls:
 * MoveEntityDataToTempTable copies and empties the tables, then MoveEntityDataFromTempTables
 * reinserts the rows in the new key layout and drops the copies.
 */
using System;
using System.Data;
using System.Text;
using Prirenor.DA.Defs;
using Prirenor.DA;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using Prirenor.Interfaces;
using Prirenor.Metadata;

namespace PrireNor.EntityManager.DA
{
    public partial class CEntityDA : IDisposable
    {
        #region Entities

        /// <summary>
        /// Rewrites the advanced settings columns of one ENTITY row in a single UPDATE keyed by
        /// idEnt; guidAssembly and iCacheTimeOut-style options are passed straight through, and the
        /// result is true whenever the statement runs without throwing, even if no row matched.
        /// </summary>
        public static bool UpdateEntityAdvancedMetadata(
            int idEntity,
            Guid idDisplayForm,
            Guid idEditForm,
            Guid idAddForm,
            bool bAllowDelete,
            EntitySourceType eSourceType,
            Guid guidSystem,
            Guid guidProvider,
            Guid guidAssembly,
            Guid guidClass,
            int iCacheTimeOut,
            int iGlobalTimeOut,
            string sExternalSource,
            Guid guidReplication,
            bool entReplicated,
            bool bLogged)
        {
            var dataProvider = getDataProvider();

            // Update entity
            var cmd = " UPDATE ENTITY SET "
                + " idDisplayForm = @idDisplayForm, "
                + " idEditForm = @idEditForm , "
                + " idAddForm = @idAddForm, "
                + " allowDelete = @allowDelete, "
                + " entSrcType = @entSrcType, "
                + " guidSystem = @guidSystem, "
                + " guidSrcProvider = @guidSrcProvider, "
                + " guidSrcClass = @guidSrcClass, "
                + " entExtSrc = @entExtSrc, "
                + " guidReplication = @guidReplication, "
                + " entSrcCacheTimeOut = @entSrcCacheTimeOut, "
                + " entSrcGlobalTimeOut = @entSrcGlobalTimeOut, "
                + " entLogged = @entLogged, "
                + " entReplicated = @entReplicated "
                + " WHERE idEnt = @idEnt";

            // Oracle binds with a colon marker, so the statement text has every @ rewritten to :
            // and the parameters are registered without a prefix; other providers keep the @
            // names.
            if (dataProvider.ProviderType == EProviderType.Oracle)
            {
                cmd = cmd.Replace("@", ":");
                // Each optional value goes with a flag computed from it: true for Guid.Empty, for
                // a null or empty external source, and for a timeout of zero or less (for example
                // iCacheTimeOut = 0 gives true, 30 gives false).
                dataProvider.AddParameter("idDisplayForm", EDataType.Guid, 0, idDisplayForm.Equals(Guid.Empty), idDisplayForm);
                dataProvider.AddParameter("idEditForm", EDataType.Guid, 0, idEditForm.Equals(Guid.Empty), idEditForm);
                dataProvider.AddParameter("idAddForm", EDataType.Guid, 0, idAddForm.Equals(Guid.Empty), idAddForm);
                dataProvider.AddParameter("allowDelete", EDataType.Boolean, 4, bAllowDelete);
                dataProvider.AddParameter("entSrcType", EDataType.Int, 4, (int)eSourceType);
                dataProvider.AddParameter("guidSystem", EDataType.Guid, 0, guidSystem.Equals(Guid.Empty), guidSystem);
                dataProvider.AddParameter("guidSrcProvider", EDataType.Guid, 0, guidProvider.Equals(Guid.Empty), guidProvider);
                dataProvider.AddParameter("guidSrcClass", EDataType.Guid, 0, guidClass.Equals(Guid.Empty), guidClass);
                // The external source parameter is declared with length 80, so this column is
                // sized for short source names.
                dataProvider.AddParameter("entExtSrc", EDataType.NVarChar, 80, string.IsNullOrEmpty(sExternalSource), sExternalSource);
                dataProvider.AddParameter("guidReplication", EDataType.Guid, 0, guidReplication.Equals(Guid.Empty), guidReplication);
                dataProvider.AddParameter("entSrcCacheTimeOut", EDataType.Int, 4, (iCacheTimeOut <= 0), iCacheTimeOut);
                dataProvider.AddParameter("entSrcGlobalTimeOut", EDataType.Int, 4, (iGlobalTimeOut <= 0), iGlobalTimeOut);
                dataProvider.AddParameter("entLogged", EDataType.Boolean, 4, bLogged);
                dataProvider.AddParameter("entReplicated", EDataType.Boolean, 4, entReplicated);
                dataProvider.AddParameter("idEnt", EDataType.Int, 4, idEntity);
            }
            else
            {
                dataProvider.AddParameter("@idDisplayForm", EDataType.Guid, 0, idDisplayForm.Equals(Guid.Empty), idDisplayForm);
                dataProvider.AddParameter("@idEditForm", EDataType.Guid, 0, idEditForm.Equals(Guid.Empty), idEditForm);
                dataProvider.AddParameter("@idAddForm", EDataType.Guid, 0, idAddForm.Equals(Guid.Empty), idAddForm);
                dataProvider.AddParameter("@allowDelete", EDataType.Boolean, 4, bAllowDelete);
                dataProvider.AddParameter("@entSrcType", EDataType.Int, 4, (int)eSourceType);
                dataProvider.AddParameter("@guidSystem", EDataType.Guid, 0, guidSystem.Equals(Guid.Empty), guidSystem);
                dataProvider.AddParameter("guidSrcProvider", EDataType.Guid, 0, guidProvider.Equals(Guid.Empty), guidProvider);
                dataProvider.AddParameter("@guidSrcClass", EDataType.Guid, 0, guidClass.Equals(Guid.Empty), guidClass);
                dataProvider.AddParameter("@entExtSrc", EDataType.NVarChar, 80, string.IsNullOrEmpty(sExternalSource), sExternalSource);
                dataProvider.AddParameter("@guidReplication", EDataType.Guid, 0, guidReplication.Equals(Guid.Empty), guidReplication);
                dataProvider.AddParameter("@entSrcCacheTimeOut", EDataType.Int, 4, (iCacheTimeOut <= 0), iCacheTimeOut);
                dataProvider.AddParameter("@entSrcGlobalTimeOut", EDataType.Int, 4, (iGlobalTimeOut <= 0), iGlobalTimeOut);
                dataProvider.AddParameter("@entLogged", EDataType.Boolean, 4, bLogged);
                dataProvider.AddParameter("@entReplicated", EDataType.Boolean, 4, entReplicated);
                dataProvider.AddParameter("@idEnt", EDataType.Int, 4, idEntity);
            }
            try
            {
                // The parameters registered above are consumed by this single statement; the
                // provider is disposed in finally whether or not it succeeds.
                dataProvider.RunQuery(cmd);
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Replaces the key attribute set of an entity by deleting every current ENTITYKEY and
        /// ENTITYBIZKEY row for it and inserting one row per given attribute ID into both tables,
        /// so afterwards both tables hold the same list; the array must not be null, and an empty
        /// array leaves the entity with no key rows.
        /// </summary>
        public static bool UpdateEntityKeyAttributes(int idEntity, int[] arrKeyAttributesIDs)
        {
            var dataProvider = getDataProvider();

            try
            {
                var i = 0;
                DataTable oDT;

                // Both current sets are read up front, before any delete or insert, so the loops
                // below work from a snapshot taken while the old rows still exist.
                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                oDT = dataProvider.RunQuery("SELECT idEntityKey, idEnt, idAttrib FROM ENTITYKEY WHERE idEnt = @idEntity", "CURRENTKEYS").Tables[0];
                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                DataTable oDTBiz = dataProvider.RunQuery("SELECT idEntityBizKey, idEnt, idAttrib FROM ENTITYBIZKEY WHERE idEnt = @idEntity", "CURRENTBIZKEYS").Tables[0];

                //First, DELETE all existing key attribute entries for the given entity
                foreach (DataRow r in oDT.Rows)
                {
                    // The counter i advances once per foreach pass, so Rows[i++] addresses the
                    // same row as r; rows are deleted one by one by their own idEntityKey.
                    dataProvider.RunQuery(string.Format("DELETE FROM ENTITYKEY WHERE idEntityKey = {0}",
                                                          Convert.ToInt32(oDT.Rows[i++]["idEntityKey"])));
                }

                //Then, insert given set of key attributes. The ID for the new Entity Key is discarded
                //as it is not necessary when the Entity itself is going to be updated
                i = 0;

                // IDs are formatted straight into the SQL text; with arrKeyAttributesIDs = {4, 9}
                // and idEntity = 12 this runs INSERT ... VALUES (12, 4) and then VALUES (12, 9).
                for (; i < arrKeyAttributesIDs.Length; i++)
                {
                    dataProvider.RunQuery(string.Format("INSERT INTO ENTITYKEY (idEnt, idAttrib) VALUES ({0}, {1})", idEntity,
                                                          arrKeyAttributesIDs[i]));
                }

                //Business Key table
                foreach (DataRow r in oDTBiz.Rows)
                {
                    // The business-key snapshot taken at the start is deleted row by row through
                    // its idEntityBizKey.
                    dataProvider.RunQuery(string.Format("DELETE FROM ENTITYBIZKEY WHERE idEntityBizKey = {0}",
                                                          Convert.ToInt32(r["idEntityBizKey"])));
                }

                //Then, insert given set of key attributes. The ID for the new Entity Key is discarded
                //as it is not necessary when the Entity itself is going to be updated
                i = 0;

                // The same attribute IDs are inserted into ENTITYBIZKEY, keeping it aligned with
                // ENTITYKEY.
                for (; i < arrKeyAttributesIDs.Length; i++)
                {
                    dataProvider.RunQuery(string.Format("INSERT INTO ENTITYBIZKEY (idEnt, idAttrib) VALUES ({0}, {1})", idEntity,
                                                          arrKeyAttributesIDs[i]));
                }

                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Brings the ENTITYBIZKEY rows of an entity in line with the given attribute list in three
        /// steps: delete stored attributes no longer in the list, re-read and overwrite the
        /// surviving rows position by position, then delete surplus rows or insert missing ones.
        /// Example: stored {5, 7, 9}, new {7, 3}: 5 and 9 are deleted, the re-read gives {7}, which
        /// matches position 0, and 3 is then inserted, ending with {7, 3}.
        /// </summary>
        public static bool UpdateEntityBizKeyAttributes(int idEntity, int[] arrKeyAttributesIDs)
        {
            var dataProvider = getDataProvider();

            try
            {
                var i = 0;
                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                DataTable oDT = dataProvider.RunQuery("SELECT idEntityBizKey, idEnt, idAttrib FROM ENTITYBIZKEY WHERE idEnt = @idEntity", "CURRENTBIZKEYS").Tables[0];
                // Parameters are cleared after each lookup so the later literal-SQL statements run
                // without leftover bindings.
                dataProvider.ClearParameters();

                // In this first pass i stays 0, so the length check only stops the loop when the
                // new array is empty; a null or empty array therefore deletes nothing here and
                // leaves all rows to the final cleanup.
                foreach (DataRow r in oDT.Rows)
                {
                    if (arrKeyAttributesIDs == null)
                    {
                        break;
                    }

                    if (i >= arrKeyAttributesIDs.Length)
                    {
                        break;
                    }

                    // The flag "exists" ends up true only when the stored attribute is absent from
                    // the new array, and only then is a delete issued.
                    int iAttribToCompare = Convert.ToInt32(r["idAttrib"].ToString());
                    bool exists = true;

                    for (int j = 0; j < arrKeyAttributesIDs.Length; j++)
                    {
                        if (iAttribToCompare == arrKeyAttributesIDs[j])
                        {
                            exists = false;
                            break;
                        }
                    }

                    if (exists)
                    {
                        dataProvider.RunQuery(string.Format("DELETE FROM ENTITYBIZKEY WHERE IDATTRIB = {0}", iAttribToCompare));
                    }
                }

                // The table is re-read because the first pass may have removed rows, and the
                // positional pass below must see only the survivors.
                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                oDT = dataProvider.RunQuery("SELECT idEntityBizKey, idEnt, idAttrib FROM ENTITYBIZKEY WHERE idEnt = @idEntity", "CURRENTBIZKEYS").Tables[0];
                dataProvider.ClearParameters();

                // Rows are paired with array entries by position in the order the query returns
                // them (there is no ORDER BY), and i counts how many pairs were handled.
                foreach (DataRow item in oDT.Rows)
                {
                    if (arrKeyAttributesIDs == null)
                    {
                        break;
                    }

                    if (i >= arrKeyAttributesIDs.Length)
                    {
                        break;
                    }

                    // A row whose attribute differs from the entry at the same position is
                    // repointed in place instead of being deleted and inserted again.
                    if (Convert.ToInt32(item["idAttrib"]) != arrKeyAttributesIDs[i])
                    {
                        dataProvider.RunQuery(string.Format("UPDATE ENTITYBIZKEY SET idAttrib = {0} WHERE idEntityBizKey = {1}", arrKeyAttributesIDs[i], Convert.ToInt32(item["idEntityBizKey"])));
                    }

                    i++;
                }

                // With a null array both loops broke at once, so i is 0 and every remaining
                // business-key row of the entity is deleted.
                if (arrKeyAttributesIDs == null)
                {
                    while (i < oDT.Rows.Count)
                    {
                        dataProvider.RunQuery(string.Format("DELETE FROM ENTITYBIZKEY WHERE idEntityBizKey = {0}", Convert.ToInt32(oDT.Rows[i]["idEntityBizKey"])));
                        i++;
                    }
                }
                else if (arrKeyAttributesIDs.Length < oDT.Rows.Count)
                {
                    // When the list is shorter than the stored rows, rows from position i onward
                    // have no partner and are deleted; an empty array starts at i = 0 and so
                    // removes them all.
                    while (i < oDT.Rows.Count)
                    {
                        dataProvider.RunQuery(string.Format("DELETE FROM ENTITYBIZKEY WHERE idEntityBizKey = {0}", Convert.ToInt32(oDT.Rows[i]["idEntityBizKey"])));
                        i++;
                    }
                }
                else
                {
                    // When the list is longer, entries from position i onward have no row yet and
                    // are inserted; equal lengths need no further change.
                    if (arrKeyAttributesIDs.Length > oDT.Rows.Count)
                    {
                        for (; i < arrKeyAttributesIDs.Length; i++)
                        {
                            dataProvider.RunQuery(string.Format("INSERT INTO ENTITYBIZKEY (idEnt, idAttrib) VALUES ({0}, {1})", idEntity, arrKeyAttributesIDs[i]));
                        }
                    }
                }

                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Deletes an entity and its dependent metadata, optionally including its ENTITYEX and
        /// ENTITYKEY rows, ending with the ENTITY row itself; it returns true if every statement
        /// runs without throwing.
        /// </summary>
        public static bool DeleteEntityMetadata(int idEntity, bool bDeleteEx)
        {
            var dataProvider = getDataProvider();

            try
            {
                // ENTITYEX and ENTITYKEY rows are removed only when bDeleteEx is true; otherwise
                // they are left as they are.
                if (bDeleteEx)
                {
                    // The @idEntity parameter is added again before each statement, since each
                    // statement needs its own binding.
                    dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                    dataProvider.RunQuery("DELETE FROM ENTITYEX WHERE idEnt = @idEntity");

                    dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                    dataProvider.RunQuery("DELETE FROM ENTITYKEY WHERE idEnt = @idEntity");
                }

                //Delete any entity dependencies
                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                // Log detail rows are selected through ENTITYLOG, so both detail tables must be
                // cleared before ENTITYLOG itself, or the subqueries would find nothing and leave
                // orphans.
                dataProvider.RunQuery("DELETE FROM ATTRIBCHARLOG WHERE idEntityLog IN(SELECT idEntityLog FROM ENTITYLOG WHERE idEnt = @idEntity)");

                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                dataProvider.RunQuery("DELETE FROM ATTRIBLOG WHERE idEntityLog IN(SELECT idEntityLog FROM ENTITYLOG WHERE idEnt = @idEntity)");

                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                dataProvider.RunQuery("DELETE FROM ENTITYLOG WHERE idEnt = @idEntity");

                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                // The same rule holds for schemas: XSL rows are found through ENTITYSCHEMA and
                // must go before it.
                dataProvider.RunQuery("DELETE FROM ENTITYSCHEMAXSL where idEntitySchema IN (SELECT idEntitySchema FROM ENTITYSCHEMA WHERE idEnt = @idEntity)");

                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                dataProvider.RunQuery("DELETE FROM ENTITYSCHEMA WHERE idEnt = @idEntity");

                dataProvider.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                // The ENTITY row goes last, after every table that refers to it by idEnt.
                dataProvider.RunQuery("DELETE FROM ENTITY WHERE idEnt = @idEntity");
                return true;
            }
            finally
            {
                // Parameters are cleared before disposal so none remain bound on the provider if a
                // statement failed partway.
                dataProvider.ClearParameters();
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Inserts the ENTITYEX row holding an entity's XML metadata; the values are written into
        /// the SQL text as literals formatted by CDAUtil.GetInsertValue rather than bound as
        /// parameters.
        /// </summary>
        public static bool AddEntityEx(int idEntity, string sMetadata)
        {
            var dataProvider = getDataProvider();

            try
            {
                var cmd = "INSERT INTO ENTITYEX (idEnt, entXML) VALUES (" +
                    Prirenor.DA.CDAUtil.GetInsertValue(idEntity) +
                    ", " + Prirenor.DA.CDAUtil.GetInsertValue(sMetadata) + ")";

                dataProvider.RunQuery(cmd);
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Replaces the XML of the ENTITYEX row for an entity, formatting the XML with
        /// GetInsertValue and the ID with GetQuotedValue.
        /// </summary>
        public static bool UpdateEntityEx(int idEntity, string sMetadata)
        {
            var dataProvider = getDataProvider();

            try
            {
                var cmd = "UPDATE ENTITYEX SET entXML = " +
                    Prirenor.DA.CDAUtil.GetInsertValue(sMetadata) +
                    " WHERE idEnt = " + Prirenor.DA.CDAUtil.GetQuotedValue(idEntity);

                dataProvider.RunQuery(cmd);
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Deletes the ENTITYEX row of an entity, with the ID formatted by CDAUtil.GetQuotedValue
        /// into the statement text.
        /// </summary>
        public static bool DeleteEntityEx(int idEntity)
        {
            var dataProvider = getDataProvider();

            try
            {
                var cmd = "DELETE FROM ENTITYEX WHERE idEnt = " + Prirenor.DA.CDAUtil.GetQuotedValue(idEntity);

                dataProvider.RunQuery(cmd);
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Deletes the row identified by oKeyValue from the entity key table, unless the entity
        /// data table still has a row matching the given key attributes, in which case it keeps the
        /// key row and still returns true.
        /// </summary>
        public static bool DeleteEntityKeyData(string sTableName, string sSurrogateKeyName,
            object oKeyValue, string sEntityKeyTableName,
            string[] arrsKeyColumns, CAttribData[] arrKeyAttribsData)
        {
            var dataProvider = getDataProvider();

            try
            {
                var sCmd = new StringBuilder();
                // The SELECT text ends with WHERE so AddEntityKeyWhereClauses can append its
                // conditions, and any parameters they need, to this builder and provider.
                sCmd.Append("SELECT * FROM " + sTableName + " WHERE ");

                // Adds the entity key where clauses
                AddEntityKeyWhereClauses(dataProvider, sCmd, sTableName, arrsKeyColumns, arrKeyAttribsData);

                // Checks if the element exists in the entity before deleting the entity key
                var dtResult = dataProvider.RunQuery(sCmd.ToString(), "ENTITYEXIST").Tables[0];
                // Any matching data row means the key is still in use, so the method returns early
                // and deletes nothing.
                if (dtResult.Rows.Count > 0)
                {
                    return true;
                }

                // The builder is emptied and reused for the DELETE statement.
                sCmd.Remove(0, sCmd.Length);

                sCmd.Append("DELETE FROM ");
                sCmd.Append(dataProvider.GetQuotedName(sEntityKeyTableName));
                sCmd.Append(" WHERE ");

                // The column is qualified with the table name as given, while the FROM target uses
                // the provider's quoted form.
                sCmd.Append(sEntityKeyTableName);
                sCmd.Append(".");
                sCmd.Append(sSurrogateKeyName);
                sCmd.Append(" = @KeyParam0");

                // The key value is bound as @KeyParam0 through the class's AddParameter helper,
                // which receives an object so the key can be of any column type.
                AddParameter(dataProvider, "@KeyParam0", oKeyValue);

                dataProvider.RunQuery(sCmd.ToString());
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Adds or drops the primary key constraint on an entity's source table; the drop looks up
        /// the constraint name stored in the ENTITY row, and the method returns true even when no
        /// stored name is found and nothing is dropped.
        /// </summary>
        public static bool TogglePrimaryKeyInEntityTable(string sEntSource, string[] arrsPrimaryKey, bool bEnable)
        {
            var dataProvider = getDataProvider();

            try
            {
                // The constraint is named after the table with "_PK" appended: source ORDERS with
                // keys {A, B} gives "ALTER TABLE ORDERS ADD CONSTRAINT ORDERS_PK PRIMARY KEY
                // (A,B)".
                if (bEnable)
                {
                    // Add primary key
                    var sCmd = string.Format("ALTER TABLE {0} ADD CONSTRAINT {0}{2} PRIMARY KEY ({1})", sEntSource,
                                                 string.Join(",", arrsPrimaryKey ), "_PK");

                    dataProvider.RunQuery(sCmd);
                }
                else
                {
                    // The ENTITY row is matched case-insensitively on its source; a null source is
                    // treated as an empty string, and single quotes are doubled so the name stays
                    // one SQL literal.
                    var sCmd = string.Format("SELECT pkName PK_NAME FROM ENTITY WHERE upper(entSrc) = upper('{0}')", (sEntSource ?? string.Empty).Replace("'", "''"));

                    // Delete primary key
                    var dt = dataProvider.RunQuery(sCmd, "PRIMARYKEY").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        var sPrimaryKey = dt.Rows[0]["PK_NAME"].ToString();

                        // The provider's KeywordDropPKIndex text is appended after the constraint
                        // name, letting each database add its own clause for removing the backing
                        // index.
                        var sCmdDrop = string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}{2}", dataProvider.GetQuotedName(sEntSource), sPrimaryKey, dataProvider.DatabaseProperties.KeywordDropPKIndex);
                        dataProvider.RunQuery(sCmdDrop);
                    }
                }
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Adds or prepares an integer surrogate key column on an entity table, makes it NOT NULL,
        /// makes it the primary key, and then runs the stored procedures that create the identity
        /// object and fix NOT NULL constraint names.
        /// </summary>
        public static bool CreateSurrogateKeyIdentityColumn(string sTableName,
            string sSurrogateKeyName, bool addSurrogateKey)
        {
            var dataProvider = getDataProvider();
            try
            {
                string sCmd = string.Empty;

                var sQuotedTableName = dataProvider.GetQuotedName(sTableName);

                // When no surrogate key name is given, the column is named "id" plus the table
                // name, e.g. table ORDERS gives idORDERS.
                var sColumnName = UtilCommons.IsNull(sSurrogateKeyName) ? "id" + sTableName : sSurrogateKeyName;

                // On Oracle the column is always added as NOT NULL in one statement, so
                // addSurrogateKey has no effect there.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    sCmd = string.Format(@"ALTER TABLE {0} ADD {1} {2} NOT NULL",
                                            sQuotedTableName, sColumnName,
                                            CDAUtil.GetDBType(EDataType.Int));
                }
                else
                {
                    // On other providers the column is added only when asked, and the ALTER COLUMN
                    // to NOT NULL always follows in the same batch, so an existing column of that
                    // name is converted too.
                    if (addSurrogateKey)
                    {
                        sCmd = string.Format(@"ALTER TABLE {0} ADD {1} {2}; ",
                                               sQuotedTableName, sColumnName,
                                               CDAUtil.GetDBType(EDataType.Int));
                    }

                    // The leading space keeps this statement apart from the "; " that ends the
                    // optional ADD.
                    sCmd += string.Format(@" ALTER TABLE {0} ALTER COLUMN {1} {2} NOT NULL",
                                            sQuotedTableName, sColumnName,
                                            CDAUtil.GetDBType(EDataType.Int));
                }

                dataProvider.RunQuery(sCmd);

                // Sets the PK for the entity
                sCmd = string.Format("ALTER TABLE {0} ADD CONSTRAINT {1}{3} PRIMARY KEY ({2})", sQuotedTableName,
                                     sTableName, sColumnName, "_PK");

                dataProvider.RunQuery(sCmd);

                // Procedure parameters are named without a prefix, and the table is passed in its
                // quoted form.
                dataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sQuotedTableName);
                dataProvider.AddParameter("sColumnName", EDataType.NVarChar, 80, sColumnName);
                dataProvider.RunProc("spBA_DB_CreateIdentityObj");

                // This procedure runs after the constraints above exist, with bPrintMessages set
                // to 0.
                dataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sQuotedTableName);
                dataProvider.AddParameter("bPrintMessages", EDataType.Int, 4, 0);
                dataProvider.RunProc("spBA_DB_FixTableNotNullNames");
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Removes the identity object of a table through a stored procedure and then drops the
        /// surrogate key column with DeleteColumnInEntityTable.
        /// </summary>
        public static bool DeleteSurrogateKeyIdentityColumn(string sTableName,
            string sSurrogateKeyName)
        {
            var dataProvider = getDataProvider ();

            try
            {
                // The identity object is removed before the column, since it was created for that
                // column by CreateSurrogateKeyIdentityColumn.
                dataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sTableName);
                dataProvider.RunProc("spBA_DB_DeleteIdentityObj");

                DeleteColumnInEntityTable(sSurrogateKeyName, sTableName);
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Creates the index over an entity's key columns by handing the table name and the
        /// comma-joined column list to a stored procedure.
        /// </summary>
        public static bool CreateKeyAttribIndex(string sTableName, string[] arrsKeyColumns)
        {
            var dataProvider = getDataProvider();

            try
            {
                // Parameter lengths come from the database properties: the identifier limit for
                // the table name and the provider's varchar maximum for the column list.
                var iMaxDBIdLength = dataProvider.DatabaseProperties.MaxDbIdLength;
                var iMaxVarcharLength = dataProvider.DatabaseProperties.VarcharMaxLength;

                dataProvider.AddParameter("@sTableName", EDataType.NVarChar, iMaxDBIdLength, sTableName);
                dataProvider.AddParameter("@sColumnNames", EDataType.NVarChar, iMaxVarcharLength, string.Join(",", arrsKeyColumns));
                dataProvider.RunProc("spBA_EM_CreateKeyAttribIndex");
                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Drops the key attribute index created by CreateKeyAttribIndex, passing the same table
        /// name and comma-joined column list.
        /// </summary>
        public static bool DeleteKeyAttribIndex(string sTableName, string[] arrsKeyColumns)
        {
            var dataProvider = getDataProvider();

            try
            {
                var iMaxDBIdLength = dataProvider.DatabaseProperties.MaxDbIdLength;

                dataProvider.AddParameter("@sTableName", EDataType.NVarChar, iMaxDBIdLength, sTableName);
                // The column list here is sized at a fixed 1000 characters instead of the provider
                // maximum used when creating the index.
                dataProvider.AddParameter("@sColumnNames", EDataType.NVarChar, 1000, string.Join(",", arrsKeyColumns));
                dataProvider.RunProc("spBA_EM_DropKeyAttribIndex");

                return true;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Drops the table's indexes whose names start with the table name plus "_EK", and may then
        /// delete the entity's ENTITYBIZKEY rows. It acts when bdeleteKey is false, or when it is
        /// true and the entity has no business-key rows; with bdeleteKey true and rows present it
        /// does nothing.
        /// </summary>
        public static void CheckBusinessKeyExists(int idEntity, string sTableName, bool bdeleteKey)
        {
            var dataProvider = getDataProvider();

            try
            {
                string cmd;
                var sIndexTableName = string.Empty;
                var sIndexNameColumn = string.Empty;
                var sIndexObjectNameTemplate = string.Empty;

                // The COUNT(0) result is read from the first cell and parsed; the ID is formatted
                // into the SQL text.
                var entityKey = int.Parse(dataProvider.RunQuery(string.Format("SELECT COUNT(0) FROM ENTITYBIZKEY WHERE IDENT = {0}", idEntity), "ENTITYBIZKEY").Tables[0].Rows[0][0].ToString());
                if ((bdeleteKey && entityKey == 0) || !bdeleteKey)
                {
                    // Each provider has its own catalog view and name column; SQL Server's DROP
                    // INDEX also needs " ON TABLE", so that suffix is prepared here.
                    if (dataProvider.ProviderType == EProviderType.MSSqlClient)
                    {
                        sIndexTableName = "SYS.INDEXES";
                        sIndexNameColumn = "NAME";
                        sIndexObjectNameTemplate = " ON " + sTableName.ToUpper();
                    }

                    // Oracle's DROP INDEX takes only the index name, so no suffix is set.
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        sIndexTableName = "USER_INDEXES";
                        sIndexNameColumn = "INDEX_NAME";
                    }

                    // For any other provider the catalog names stay empty and no index lookup or
                    // drop takes place.
                    if (!string.IsNullOrEmpty(sIndexTableName))
                    {
                        // For table orders the filter is LIKE 'ORDERS_EK%', matching the
                        // upper-case names that catalogs report; quotes in the name are doubled.
                        cmd = string.Format("SELECT {0} FROM {1} WHERE {0} LIKE '{2}_EK%'", sIndexNameColumn, sIndexTableName,
                            sTableName.ToUpper().Replace("'", "''"));
                        var result = dataProvider.RunQuery(cmd, "Exists").Tables[0];
                        if (result.Rows.Count > 0)
                        {
                            // Each index found is dropped by its own statement, with the name read
                            // from the catalog column chosen above.
                            foreach (DataRow drIndex in result.Rows)
                            {
                                var sIndexObjectName = sIndexNameColumn;
                                cmd = "DROP INDEX " + drIndex[sIndexObjectName].ToString().ToUpper() + sIndexObjectNameTemplate;
                                dataProvider.RunQuery(cmd);
                            }

                            // Business-key rows are deleted only when bdeleteKey is false, rows
                            // exist, and at least one matching index was found and dropped.
                            if (!bdeleteKey && entityKey > 0)
                            {
                                cmd = "DELETE FROM ENTITYBIZKEY WHERE IDENT = " + idEntity;
                                dataProvider.RunQuery(cmd);
                            }
                        }
                    }
                }
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Checks whether the given key columns could serve as a unique key, returning
        /// NullValuesFound, RepeatedValuesFound or OK.
        /// </summary>
        public static EKeyAttribUniqueness CheckKeyAttribUniqueness(string sTableName, string[] arrsKeyAttribs)
        {
            var dataProvider = getDataProvider();

            try
            {
                // Column names are joined so each gets its own IS NULL test: {A, B} gives "WHERE A
                // IS NULL OR B IS NULL".
                var sCmd = string.Format("SELECT COUNT(*) FROM {0} WHERE {1} IS NULL", sTableName, string.Join(" IS NULL OR ", arrsKeyAttribs));
                // Grouping by all key columns leaves one result row per combination that occurs
                // more than once, e.g. "GROUP BY A,B HAVING COUNT(*) > 1".
                var sSecondCmd = string.Format("SELECT COUNT(*) FROM {0} GROUP BY {1} HAVING COUNT(*) > 1", sTableName, string.Join(",", arrsKeyAttribs));

                // Nulls are checked first, so a table with both problems reports NullValuesFound
                // and the duplicate query is not run.
                if (Convert.ToInt32(dataProvider.RunQueryScalar(sCmd)) > 0)
                {
                    return EKeyAttribUniqueness.NullValuesFound;
                }

                var dtResult = dataProvider.RunQuery(sSecondCmd, "Repeated").Tables[0];
                // Any returned row means at least one repeated combination, regardless of how many
                // copies it has.
                return dtResult.Rows.Count > 0 ? EKeyAttribUniqueness.RepeatedValuesFound : EKeyAttribUniqueness.OK;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Copies the existing entity data to temp tables and deletes the entity data
        /// </summary>
        public static void MoveEntityDataToTempTable(string sTableName, string sEntityKeyTableName, string[] arrsKeyAttribs)
        {
            // The copy and delete steps run in one transaction, so data is never deleted without a
            // saved copy.
            var dataProvider = getDataProvider();

            // Whether a transaction was already open is recorded first, so the method begins,
            // commits or rolls back only a transaction it opened itself and leaves a caller's
            // transaction to that caller.
            var bInTransaction = dataProvider.InTransaction;

            try
            {
                if (!bInTransaction)
                {
                    dataProvider.BeginTransaction();
                }

                // Moving standard entity data
                var sTempTableName = sTableName + "_tmp";
                // The name lengths line up: up to 26 characters for the table plus the 4 of "_tmp"
                // fits the 30 allowed for the copy.
                dataProvider.AddParameter("@sTableName", EDataType.NVarChar, 26, sTableName, EParamDirection.Input);
                dataProvider.AddParameter("@sTempTableName", EDataType.NVarChar, 30, sTempTableName, EParamDirection.Input);
                dataProvider.RunProc("spBA_DB_CreateEntityTempTable");
                // The table is emptied only after the procedure has copied it into the "_tmp"
                // table.
                dataProvider.RunQuery("DELETE FROM " + sTableName);

                // Key data
                if (arrsKeyAttribs.Length != 0)
                {
                    // The key table is copied and emptied the same way only when the entity has
                    // key attributes; MoveEntityDataFromTempTables drops the key copy only when
                    // starting from a composite key, matching this.
                    sTableName = sEntityKeyTableName;
                    sTempTableName = sTableName + "_tmp";

                    dataProvider.AddParameter("@sTableName", EDataType.NVarChar, 26, sTableName, EParamDirection.Input);
                    dataProvider.AddParameter("@sTempTableName", EDataType.NVarChar, 30, sTempTableName, EParamDirection.Input);
                    dataProvider.RunProc("spBA_DB_CreateEntityTempTable");
                    dataProvider.RunQuery("DELETE FROM " + sTableName);
                }

                if (!bInTransaction)
                {
                    dataProvider.Commit();
                }
            }
            catch (Exception)
            {
                // The rollback happens only for a transaction opened here that is still open; the
                // exception is always rethrown with its original stack.
                if (!bInTransaction
                    && dataProvider.InTransaction)
                {
                    dataProvider.Rollback(true);
                }

                throw;
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Copies the contents of the previously copied entity tables back to the entity tables.
        /// </summary>
        /// <param name="sTableName">Name of the entity table for standard data</param>
        /// <param name="sEntityKeyTableName">Name of the entity table for entity key data</param>
        /// <param name="arrsAllAttribs">Previous all attributes data array</param>
        /// <param name="arrsOldKeyAttribs">Previous key attributes data array</param>
        /// <param name="arrsNewKeyAttribs">New key attributes data array</param>
        public static void MoveEntityDataFromTempTables(string sTableName, string sSurrogateKey, string sEntityKeyTableName,
                                                            string sEntityDataTempTable, string sEntityKeyDataTempTable,
                                                            string[] arrsAllAttribs, string[] arrsOldKeyAttribs,
                                                            string[] arrsNewKeyAttribs, bool bParameterCols, bool isNewUpdateAdvanced,
                                                            string[] arrsEntityColLocal)
        {
            // Rebuilds entity data from the "_tmp" copies after a key change, and runs without a
            // transaction of its own. One INSERT always refills the entity table; a second fills
            // the key table when the new layout has key attributes. Each temp table that was used
            // is dropped afterwards.
            var dataProvider = getDataProvider();

            try
            {
                string sCmd;

                EMoveData eMoveData;

                // The move kind follows from the old and new key attribute counts: both empty is
                // normal to normal, only new is normal to composite, both non-empty is composite
                // to composite, and only old is composite to normal.
                if (arrsOldKeyAttribs.Length == 0
                    && arrsNewKeyAttribs.Length == 0)
                {
                    eMoveData = EMoveData.NormalToNormal;
                }
                else if (arrsOldKeyAttribs.Length == 0
                         && arrsNewKeyAttribs.Length != 0)
                {
                    eMoveData = EMoveData.NormalToComposite;
                }
                else if (arrsOldKeyAttribs.Length != 0
                         && arrsNewKeyAttribs.Length != 0)
                {
                    eMoveData = EMoveData.CompositeToComposite;
                }
                else
                {
                    eMoveData = EMoveData.CompositeToNormal;
                }
                // Builds the list of three automatic parameter columns, each a prefix constant
                // followed by the table name.
                const string prefix = ",{0}{1},{2}{1},{3}{1}";
                var sAutomaticParameterCols = string.Format(prefix, GuidColumnPrefix, sTableName, DisabledColumnPrefix, DeploymentColumnPrefix);

                var sDefaultParameterValues = string.Empty;
                // When the BAInstanceVirtualState prefix appears in that list after its leading
                // comma, the disabled-flag value is computed from BAInstanceVirtualState (100
                // gives 0, anything else 1); otherwise it is the constant 0.
                if (sAutomaticParameterCols.IndexOf(BAInstanceVirtualStatePrefix) > 0)
                {
                    // The GUID and deployment values are taken from the entity temp table when
                    // starting from a normal layout, and from the key temp table when starting
                    // from a composite one.
                    sDefaultParameterValues = string.Format(",{0}.{1}{2},CASE {0}.BAInstanceVirtualState " +
                                                            " WHEN 100 THEN 0 " +
                                                            "ELSE 1 END {3}{2},{0}.{4}{2}",
                                                          FromNormal(eMoveData) ? sEntityDataTempTable : sEntityKeyDataTempTable,
                                                          GuidColumnPrefix, sTableName, DisabledColumnPrefix, DeploymentColumnPrefix);

                }
                else
                {
                    sDefaultParameterValues = string.Format(",{0}.{1}{2},0 {3}{2},{0}.{4}{2}",
                                                          FromNormal(eMoveData) ? sEntityDataTempTable : sEntityKeyDataTempTable,
                                                          GuidColumnPrefix, sTableName, DisabledColumnPrefix, DeploymentColumnPrefix);

                }

                var sJoinClause = string.Empty;

                // If the entity have key attributes, we have to return the original entity id using a inner join in the insertion query
                if (!FromNormal(eMoveData))
                {
                    // When starting from a composite key, entity and key copies are joined on
                    // every old key attribute; keys {K1, K2} with copies T and TK give " INNER
                    // JOIN TK ON T.K1 = TK.K1 AND T.K2 = TK.K2 ".
                    var arrsOldKeyAttribsJoin = new string[arrsOldKeyAttribs.Length];

                    var i = 0;
                    foreach (var sAttrib in arrsOldKeyAttribs)
                    {
                        arrsOldKeyAttribsJoin[i++] = string.Format("{0}.{1} = {2}.{1}", sEntityDataTempTable, sAttrib, sEntityKeyDataTempTable);
                    }

                    sJoinClause = string.Format(" INNER JOIN {0} ON {1} ", sEntityKeyDataTempTable, string.Join(" AND ", arrsOldKeyAttribsJoin));
                }

                // The entity insert includes the surrogate key when isNewUpdateAdvanced is set or
                // the target is normal. The value comes from the entity copy, except in composite
                // to normal without isNewUpdateAdvanced, where it comes from the key copy through
                // the join. Parameter columns are added only for a normal target with
                // bParameterCols.
                sCmd = string.Format("INSERT INTO {0} ({1}{2}{3}) SELECT {4}{5}{6} FROM {7}{8}",
                                       sTableName,
                                       isNewUpdateAdvanced ? sSurrogateKey + "," : ToNormal(eMoveData) ? sSurrogateKey + "," : string.Empty,
                                       string.Join(",", arrsAllAttribs),
                                       bParameterCols && ToNormal(eMoveData) ? sAutomaticParameterCols : string.Empty,
                                       isNewUpdateAdvanced ? string.Format("{0}.{1},", sEntityDataTempTable, sSurrogateKey)
                                       : ToNormal(eMoveData) ? string.Format("{0}.{1},", eMoveData == EMoveData.NormalToNormal ? sEntityDataTempTable : sEntityKeyDataTempTable, sSurrogateKey) : string.Empty,
                                       sEntityDataTempTable + "." + string.Join("," + sEntityDataTempTable + ".", arrsAllAttribs),
                                       (bParameterCols && ToNormal(eMoveData) ? sDefaultParameterValues : string.Empty),
                                       sEntityDataTempTable,
                                       eMoveData == EMoveData.CompositeToNormal ? sJoinClause : string.Empty);
                dataProvider.RunQuery(sCmd);

                // With a composite target, the key table is filled with surrogate key, FinalEnt
                // and BAInstanceCacheDate, then the new key columns valued from arrsEntityColLocal
                // in order, so those two arrays must be the same length and order.
                if (!ToNormal(eMoveData))
                {
                    // The cache date starts as NULL when coming from a normal layout and is copied
                    // from the key copy otherwise; the surrogate key comes from the entity copy in
                    // the first case and from the key copy in the second.
                    sCmd = string.Format("INSERT INTO {0} ({1},{11},{2},{3}{4}) SELECT {5},{9}.{11},{6},{7}{8} FROM {9}{10}",
                                           sEntityKeyTableName,
                                           sSurrogateKey,
                                           "BAInstanceCacheDate",
                                           string.Join(",", arrsNewKeyAttribs),
                                           bParameterCols ? sAutomaticParameterCols : string.Empty,
                                           string.Format("{0}.{1}", FromNormal(eMoveData) ? sEntityDataTempTable : sEntityKeyDataTempTable, sSurrogateKey),
                                           FromNormal(eMoveData) ? "NULL" : string.Format("{0}.{1}", sEntityKeyDataTempTable, "BAInstanceCacheDate"),
                                           sEntityDataTempTable + "." + string.Join("," + sEntityDataTempTable + ".", arrsEntityColLocal),
                                           bParameterCols ? sDefaultParameterValues : string.Empty,
                                           sEntityDataTempTable, !FromNormal(eMoveData) ? sJoinClause : string.Empty, "FinalEnt");
                    dataProvider.RunQuery(sCmd);
                }
                // The entity copy always exists at this point and is dropped once both inserts
                // have run.
                dataProvider.RunQuery("DROP TABLE " + sEntityDataTempTable);

                if (!FromNormal(eMoveData))
                {
                    // The key copy exists only when the old layout had key attributes, so it is
                    // dropped only in that case.
                    dataProvider.RunQuery("DROP TABLE " + sEntityKeyDataTempTable);
                }
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        #endregion

        /// <summary>
        /// Places a query between two lines to enable and disable identity column setting in SQL Server 2k
        /// in order to insert values in such a column
        /// </summary>
        /// <param name="m_oDataProvider">Data provider used to run the query</param>
        /// <param name="sInsertCmd">Insert statement to be enclosed</param>
        /// <param name="sTableName">Table name</param>
        /// <returns>Original <paramref name="sInsertCmd"/> with a set identity insert on for <paramref name="sTableName"/>
        ///   before it and a set identity off after it.</returns>
        public static string EncloseCommandInIdentityInsert(IDataProvider m_oDataProvider, string sInsertCmd, string sTableName)
        {
            // A non-empty IdentityTypeModifier marks a database with identity columns, and only
            // then is the insert wrapped; otherwise it is returned unchanged.
            if (!UtilCommons.IsEmpty(m_oDataProvider.DatabaseProperties.IdentityTypeModifier))
            {
                // For table T and insert X the result is "BEGIN SET IDENTITY_INSERT T ON ; X ; SET
                // IDENTITY_INSERT T OFF END", with the block markers taken from the provider's
                // properties.
                return string.Format(@"{0} SET IDENTITY_INSERT {1} ON ; {2} ; SET IDENTITY_INSERT {1} OFF {3}", m_oDataProvider.DatabaseProperties.BeginStatementBlock, sTableName, sInsertCmd, m_oDataProvider.DatabaseProperties.EndStatementBlock);
            }

            return sInsertCmd;
        }

        /// <summary>
        /// True for the two move kinds whose old layout has no key attributes, which is when no key
        /// copy or join is involved.
        /// </summary>
        private static bool FromNormal(EMoveData eMoveData)
        {
            return eMoveData == EMoveData.NormalToNormal ||
                   eMoveData == EMoveData.NormalToComposite;
        }

        /// <summary>
        /// True for the two move kinds whose new layout has no key attributes, which is when the
        /// entity table gets the surrogate key and no key table insert is made.
        /// </summary>
        private static bool ToNormal(EMoveData eMoveData)
        {
            return eMoveData == EMoveData.NormalToNormal ||
                   eMoveData == EMoveData.CompositeToNormal;
        }
    }
}
