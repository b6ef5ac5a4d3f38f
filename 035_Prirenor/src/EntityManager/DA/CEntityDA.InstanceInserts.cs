/*
 * Writes workflow entity instances to their database tables and checks business keys before an
 * insert. AddEntity splits the incoming attribute values by entity, inserts the main entity's row
 * through SingleAddEntity, then passes the resulting key on to the inserts for each related
 * entity; class-like entities save themselves through their own Add method instead.
 * SingleAddEntity builds a parameterized INSERT. For composite keys it first creates a key-table
 * row through AddEntityCompositeKey, and each source row it inserts stores the finalEnt id plus
 * any system attribute columns. The dictionary overload of UpdateEntity uses the same split,
 * updating related sources first and the main source last. Each method here that obtains a data
 * provider disposes it before returning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.ComponentModel.DataAnnotations;

using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Commons;
using Prirenor.DA;
using Prirenor.Interfaces.Entities;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using Prirenor.DA.Exceptions;

using LanguageExt;

using PrireNor.EntityManager.SharedMD;
namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Object that can access entity infrastructure information
    ///  and data of workflow entity instances
    /// </summary>
    public partial class CEntityDA : IDisposable
    {
		/// <summary>
		/// Inserts an instance whose attributes may belong to the main entity and to related
		/// entities, and returns a key. The main row is always inserted first because its key is
		/// handed to the related inserts. returnKey is then reassigned after each non-class related
		/// insert, so the value returned comes from the last such insert, or from the main insert
		/// when there are none. Related entities are processed in the dictionary's key order.
		/// </summary>
		internal static object AddEntity(string sEntName, string sEntSource, Dictionary<string, CAttribData> htAddCols, string sKeyColumn, string sEntityKeySource,
            string[] arrsKeyColumns, object oKeyValue,
            EntityKeyType eKeyType, bool bAddExplicitSurrogateKey, bool bHasDisabledFlag, bool bDisabled,
            bool bAddEntityCompositeKey, DateTime dtInstanceCacheDate,
            CAttribute[] BizKeyAttributes,
            EntitySourceType oEntType,
            Dictionary<string, SystemAttrib> sysAttribValues,
            bool validateBK = true)
		{
            var entityDef = CEntityManager.GetEntity(sEntName);

            // split the entity attributes
            var htSplittedCols = SplitEntityAttributes(entityDef, htAddCols);

            // When the split holds nothing for the main entity, an empty dictionary is passed, so
            // the main row is still inserted or rejected by SingleAddEntity's own rules.
            var htEntityAttributes = htSplittedCols.ContainsKey(sEntName) ? htSplittedCols[sEntName] : new Dictionary<string, CAttribData>();

            // The definition's type and id are passed last; the id is written as finalEnt on this
            // row and on every related row below, so all of them point back to the entity the
            // caller named.
            var returnKey = SingleAddEntity(sEntName, sEntSource, htEntityAttributes, sKeyColumn, sEntityKeySource, arrsKeyColumns, oKeyValue,
                eKeyType, bAddExplicitSurrogateKey, bHasDisabledFlag, bDisabled, bAddEntityCompositeKey, dtInstanceCacheDate,
                BizKeyAttributes, oEntType, entityDef.Type, entityDef.Id, sysAttribValues, validateBK);
            // save relationated entities, NO-Classes
            foreach (var entity in htSplittedCols.Keys)
            {
                // The main entity was already inserted above and is skipped here.
                if (entity != sEntName)
                {
                    // Get metadata info for primary key
                    var aditionalEntityInformation = CEntityManager.GetEntity(entity);

                    //Avoid Mixed Gateway
                    if (UtilCommons.IsNull(aditionalEntityInformation.SurrogateKeyValue))
                    {
                        // A related entity without its own key value adopts the key just produced,
                        // so its row shares the main instance's identifier; an existing value is
                        // left untouched.
                        aditionalEntityInformation.SurrogateKeyValue = returnKey;
                    }

                    var aditionalEntityData = htSplittedCols[entity];

                    // Fake class entity check
                    var isClass = aditionalEntityInformation is CEntityClassInterface;
                    // Entities exposing CEntityClassInterface bypass SingleAddEntity: their values
                    // are copied onto the metadata object, which persists itself through
                    // Add(true).
                    if (isClass)
                    {
                        foreach (var attribute in aditionalEntityData.Keys)
                        {
                            // Every key in the split data must exist in the entity's Attributes
                            // collection, or the indexer throws.
                            aditionalEntityInformation.Attributes[attribute].Value = aditionalEntityData[attribute].Value;
                        }
                        aditionalEntityInformation.Add(true);
                    }
                    else
                    {
                        // Only entities of type Variable get the disabled-flag column on insert.
                        var hasDisabledFlag = aditionalEntityInformation.Type == EntityType.Variable;
                        // The related insert reuses returnKey as its key value, passes true for
                        // bAddEntityCompositeKey and no cache date, and is stamped with the main
                        // definition's id as finalEnt rather than its own.
                        returnKey = SingleAddEntity(aditionalEntityInformation.Name, aditionalEntityInformation.Source, aditionalEntityData,
                            aditionalEntityInformation.SurrogateKey, aditionalEntityInformation.EntityKeySource, aditionalEntityInformation.KeyAttributeColumns,
                            returnKey, aditionalEntityInformation.SurrogateKeyType, aditionalEntityInformation.AddExplicitSurrogateKey, hasDisabledFlag, aditionalEntityInformation.Disabled,
                            true, DateTime.MinValue, aditionalEntityInformation.BizKeyAttributes, aditionalEntityInformation.SourceType, aditionalEntityInformation.Type,
                            entityDef.Id, sysAttribValues, validateBK);
                        }
                }
            }
            return returnKey;
        }

        /// <summary>
        /// Inserts one row into sEntSource and returns the instance key. For composite keys it may
        /// first create a row in the entity key table. ColumnsToAdd then supplies the column list,
        /// the business key is checked, and the SQL is assembled as INSERT INTO source (columns,
        /// system columns, finalEnt) VALUES (...). The result is oKeyValue when one is present
        /// after ColumnsToAdd; otherwise it is the identity or key-table value held in lIdentity.
        /// </summary>
        internal static object SingleAddEntity(string sEntName, string sEntSource, Dictionary<string, CAttribData> htAddCols, string sKeyColumn, string sEntityKeySource,
            string[] arrsKeyColumns, object oKeyValue,
            EntityKeyType eKeyType, bool bAddExplicitSurrogateKey, bool bHasDisabledFlag, bool bDisabled,
            bool bAddEntityCompositeKey, DateTime dtInstanceCacheDate,
            CAttribute[] BizKeyAttributes, EntitySourceType oEntType, EntityType entType, int finalEnt,
            Dictionary<string, SystemAttrib> sysAttribValues, bool validateBK)
        {
            // Stays 0 unless the key-table insert or an identity insert assigns it; a 0 at the end
            // with no key value means the identity is unknown, and the method throws.
            long lIdentity = 0;
            System.Text.StringBuilder sqlColumns = new System.Text.StringBuilder(htAddCols.Count * 10);
            System.Text.StringBuilder sqlValues = new System.Text.StringBuilder(htAddCols.Count * 10);
            // Disposed in the finally block on every path, including exceptions.
            Prirenor.DA.IDataProvider dataProvider = getDataProvider();
            try
            {

                // build parameters tha can be used in several instructions
                var parameterManager = new ParameterManager();

                // Only a composite-key entity asked to create its key row goes through the key
                // table; related inserts from AddEntity always pass true here.
                if ((eKeyType == EntityKeyType.Composite) && (bAddEntityCompositeKey))
                {
                    // topEntity stays 0 when finalEnt is not positive; otherwise it is the last
                    // entity in the extension chain, and the key-table row stores it as its
                    // finalEnt.
                    var topEntity = 0;
                    if (finalEnt > 0)
                    {
                        topEntity = GetTopIdEntity(finalEnt);
                    }

                    //send ColumnsToAdd - solve the issue for the FileStatus entity
                    bAddExplicitSurrogateKey = true;

                    // The key-table insert always writes the surrogate key explicitly, because the
                    // flag is forced to true just above; the flag is reset afterwards, so
                    // ColumnsToAdd and the rest of this method see false.
                    lIdentity = AddEntityCompositeKey(sEntName, sEntSource, sKeyColumn, htAddCols, sEntityKeySource, arrsKeyColumns, oKeyValue,
                        eKeyType, bAddExplicitSurrogateKey, bHasDisabledFlag, bDisabled, dtInstanceCacheDate, topEntity, sysAttribValues);
                    bAddExplicitSurrogateKey = false;
                }

                //Add The ColumnTo The SQl
                ColumnsToAdd(parameterManager, sEntName, sEntSource, htAddCols, sKeyColumn, ref oKeyValue,
                    eKeyType, bAddExplicitSurrogateKey, bHasDisabledFlag,
                    bDisabled, ref sqlColumns, ref sqlValues);

                // Computed before the empty-column check; for composite keys it decides below
                // whether the source insert runs at all.
                bool bEmptyInstance = IsEmptyInstance(htAddCols, sKeyColumn, eKeyType, bHasDisabledFlag);

                // check if no attributes have to be added, (done this way
                // because the EntityKey mechanism insere a dummy row to get a key value)
                if (sqlColumns.Length == 0 || sqlValues.Length == 0)
                {
                    // Add auxiliar class entities with all fields null
                    if (entType != EntityType.AuxiliaryClass)
                        throw new CEntityManagerException(PrireNor.Defs.BaseApplicationException.ENumberError.EntityNoAttribToInsert, string.Format("CEntityDA - Nothing to insert on Entity: '{0}' - Check Data Model", sEntName));
                }

                //Add validation of BK for standard entities.
                if (validateBK && EntitySourceType.DBTable == oEntType)
                {
                    // Only DB-table sources are checked, and only when the caller has not turned
                    // checking off. A duplicate business key throws before the source row is
                    // written, although the key-table row from the composite branch already exists
                    // at that point.
                    Validate_BusinessKey_On_Standard_Entities(sEntSource, BizKeyAttributes, htAddCols);
                }

                // MAKE SQL STATEMENT TO ADD ROW
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                // With no attribute columns the row still gets finalEnt and any system columns,
                // which is how auxiliary class entities are stored with all other fields null. For
                // example, system keys A and B give INSERT INTO src (finalEnt, A, B) VALUES
                // (@finalEnt, @A, @B).
                if ((sqlColumns.Length == 0) || (sqlValues.Length == 0))
                {
                    strSql.Append("INSERT INTO ");
                    strSql.Append(dataProvider.GetQuotedName(sEntSource));
                    strSql.Append(" (finalEnt");

                    // Checked separately for the column list, the value list and the parameters;
                    // the calls use the same arguments and must agree, or the counts will not line
                    // up.
                    if (AddSystemAttributes(sEntSource, sEntityKeySource, eKeyType, entType))
                    {
                        strSql.Append(buildSystemColumns(sysAttribValues.Keys));
                    }

                    strSql.Append(") VALUES (@finalEnt");

                    if (AddSystemAttributes(sEntSource, sEntityKeySource, eKeyType, entType))
                    {
                        strSql.Append(buildSystemColumnsParams(sysAttribValues.Keys));
                    }

                    strSql.Append(") ");

                }
                else
                {
                    strSql = new System.Text.StringBuilder();
                    strSql.Append("INSERT INTO ");
                    strSql.Append(dataProvider.GetQuotedName(sEntSource));
                    strSql.Append(" ( ");
                    // ColumnsToAdd leaves a trailing comma after each entry, so the last character
                    // is removed before the system columns and finalEnt are appended; for example,
                    // a column list "a,b," becomes "a,b".
                    strSql.Append(sqlColumns.Remove(sqlColumns.Length - 1, 1).ToString());

                    if (AddSystemAttributes(sEntSource, sEntityKeySource, eKeyType, entType))
                    {
                        strSql.Append(buildSystemColumns(sysAttribValues.Keys));
                    }

                    // Here finalEnt follows the system columns, while in the empty branch it
                    // precedes them; the value list mirrors each order, so positions match.
                    strSql.Append(", finalEnt");
                    strSql.Append(" ) VALUES ( ");
                    strSql.Append(sqlValues.Remove(sqlValues.Length - 1, 1).ToString());

                    if (AddSystemAttributes(sEntSource, sEntityKeySource, eKeyType, entType))
                    {
                        strSql.Append(buildSystemColumnsParams(sysAttribValues.Keys));
                    }

                    strSql.Append(", @finalEnt");
                    strSql.Append(" ) ");
                }

                // The source row is inserted unless this is a composite-key instance with no
                // attribute data; in that case the else branch runs and nothing is inserted into
                // sEntSource.
                if ((eKeyType != EntityKeyType.Composite) || (bEmptyInstance == false))
                {
                    // Clears whatever earlier commands left on the provider. Parameters are then
                    // added in order: attribute parameters from parameterManager, @finalEnt, then
                    // the system attributes.
                    dataProvider.ClearParameters();

                    parameterManager.ApplyParametersTo(dataProvider);

                    dataProvider.AddParameter("@finalEnt", EDataType.Int, 4, finalEnt);

                    if (AddSystemAttributes(sEntSource, sEntityKeySource, eKeyType, entType))
                    {
                        appendSystemParameters(dataProvider, sysAttribValues);
                    }

                    // Identity keys read the generated value back through RunInsertIdentity; other
                    // key types run a plain insert and rely on oKeyValue or on lIdentity from the
                    // key table.
                    if (eKeyType == EntityKeyType.Identity)
                    {
                        lIdentity = dataProvider.RunInsertIdentity(strSql.ToString(),
                            new AppTableIdentity(sEntSource, sKeyColumn), bAddExplicitSurrogateKey);
                    }
                    else
                    {
                        dataProvider.RunQuery(strSql.ToString());
                    }
                }
                else
                {
                    // No keys defined; then create a row on the entity key table to get a key value

                    strSql.Remove(0, strSql.Length);
                    // For an empty composite instance, the key-table row whose key equals
                    // lIdentity is deleted. That is the row created above when
                    // bAddEntityCompositeKey was true; otherwise lIdentity is still 0. lIdentity
                    // is still used as the return value below.
                    strSql.Append(" DELETE FROM ");
                    strSql.Append(sEntityKeySource);
                    strSql.Append(" WHERE ");
                    strSql.Append(sKeyColumn);
                    strSql.Append(" = @" + sKeyColumn);

                    dataProvider.ClearParameters();

                    // Binds lIdentity under a placeholder named after the key column, matching the
                    // WHERE clause built just above.
                    AddKeyColumnParameter(dataProvider, "@" + sKeyColumn, lIdentity, eKeyType);

                    dataProvider.RunQuery(strSql.ToString());
                }

                //make return
                object iIdReturn;
                // Example: with a composite key and a null key value, the key generator yields 42,
                // AddEntityCompositeKey returns 42 into lIdentity, and 42 is returned. When a key
                // value is present it is returned, even if an identity was generated.
                if (UtilCommons.IsNull(oKeyValue) && (eKeyType == EntityKeyType.Identity || eKeyType == EntityKeyType.Composite))
                {
                    if (lIdentity > 0)
                    {
                        iIdReturn = lIdentity;
                    }
                    else
                    {
                        // Reached when an identity or composite insert produced no positive key,
                        // for example an empty composite instance when no key row was created in
                        // this call.
                        throw new CEntityManagerException(PrireNor.Defs.BaseApplicationException.ENumberError.EntityNoRowIdentityDefined,
                            "CEntityDA - Row Inserted, but identity value is unknown.");
                    }
                }
                else
                {
                    iIdReturn = oKeyValue;
                }
                return iIdReturn;
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Reorders the arguments for IsAnEntityWithSystemAttributes; SingleAddEntity calls it at
        /// every place that adds system columns, values or parameters.
        /// </summary>
        private static bool AddSystemAttributes(string sEntSource, string sEntityKeySource, EntityKeyType eKeyType, EntityType entType)
        {
            return IsAnEntityWithSystemAttributes(sEntSource, entType, sEntityKeySource, eKeyType);
        }
        
        private static void appendSystemParameters(Prirenor.DA.IDataProvider dataProvider, Dictionary<string, SystemAttrib> sysAttribValues)
        {
            // Each entry becomes one parameter named by its key, holding its value after
            // conversion by the entry's own converter, which also supplies the provider data type
            // and size.
            sysAttribValues.ForEach(entry =>
            {
                var value = entry.Value;
                var converted = value.Converter.convert(value.Value);
                dataProvider.AddParameter(entry.Key, value.Converter.EdataType, value.Converter.Size, converted);
            });
        }

        /// <summary>
        /// Turns the system attribute names into a suffix for a column list: a leading ", "
        /// followed by the names joined with ", ". For example, keys A and B give ", A, B". An
        /// empty collection or None gives "", so callers can append the result unconditionally.
        /// </summary>
        private static String buildSystemColumns(Option<ICollection<String>> opKeys)
        {
            return opKeys
                        .Map(keys => keys.Count() > 0 ? ", " + String.Join(", ", keys) : "")
                    .IfNone("");
        }

        private static String buildSystemColumnsParams(Option<ICollection<String>> opKeys)
        {
            return opKeys
                        .Map(keys => keys.Count() > 0 ? ", " + String.Join(", ", keys.Select(t => "@" + t)) : "")
                    .IfNone("");
        }

        /// <summary>
        /// Validates it the values of business key exist in the source of tha pass in the parameters - htAddCols.
        /// </summary>
        /// <param name="sEntSource">The name of entity source that is going to be validated.</param>
        /// <param name="bizKeyAttributes">The list of attributes of business key.</param>
        /// <param name="htAddCols">The attribute and values.</param>
        private static void Validate_BusinessKey_On_Standard_Entities(string sEntSource, CAttribute[] bizKeyAttributes, Dictionary<string, CAttribData> htAddCols)
        {
            // If there is no BK defined then nothing.
            if (bizKeyAttributes == null || bizKeyAttributes.Count(a => CEntityManager.GetEntityForMetadata(a.IdEnt).Source == sEntSource) == 0)
            {
                // Reached when no business key attribute belongs to an entity whose source is this
                // table; each attribute's entity is looked up through CEntityManager metadata.
                return;
            }
            // Collects the business key parameters; they are applied to the provider once the
            // WHERE clause is complete.
            ParameterManager paramMgr = new ParameterManager();
            using (var dataProvider = getDataProvider())
            {
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                strSql.Append("SELECT COUNT(*) ");
                strSql.Append("FROM  " + dataProvider.GetQuotedName(sEntSource) + " ");
                strSql.Append("WHERE ");
                int paramCount = 0;

                // Pairs each supplied value with the business key attribute of the same Id. A key
                // attribute without a supplied value drops out of the join, so the count check
                // below catches missing values; that check counts every business key attribute
                // passed in, not only those matching sEntSource.
                var values = htAddCols.Values.Join(bizKeyAttributes, addColumn => addColumn.Id, keyAttribute => keyAttribute.Id, (addColumn, keyAttribute) => new { addColumn, keyAttribute })
                                .ToArray();
                // Example: with key attributes Code and Year and only Code supplied, one pair is
                // compared against a length of two, and the error names "Code, Year".
                if (values.Count() != bizKeyAttributes.Length)
                {
                    var attrsBK = String.Join(", ", bizKeyAttributes.Select(key => key.Name));
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityNoAttribToInsert, String.Format("Missing Business Key values on {0} for Attribs: ({1})", sEntSource, attrsBK));
                }

                foreach (var value in values)
                {
                    // Conditions after the first are joined with AND, giving c0 = @paramBk0 AND c1
                    // = @paramBk1 for two key attributes, with each column written through the
                    // attribute's QuotedSource.
                    if (paramCount != 0)
                    {
                        strSql.Append(" AND ");
                    }

                    String currentParam = "@paramBk" + paramCount++;
                    strSql.Append(value.keyAttribute.QuotedSource + " = " + currentParam);
                    paramMgr.AddParameter(currentParam, value.addColumn);
                }

                /* Set input parameters. */
                paramMgr.ApplyParametersTo(dataProvider);

                // Any existing row with the same key values counts as a violation; the message
                // lists the key attribute names and the Value held by each business key attribute
                // object.
                if (Convert.ToInt32(dataProvider.RunQueryScalar(strSql.ToString())) > 0)
                {
                    string attrsBK = @String.Join(", ", bizKeyAttributes.Select(key => key.Name));
                    string valuesBK = @String.Join(", ", bizKeyAttributes.Select(key => key.Value));
                    throw new IntegrityConstraintException(String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CEntity_IntegrityException", "Constraint {0} is being violated with value {1}"), attrsBK, valuesBK));
                }
            }
        }

        /// <summary>
        /// Gets the id of registry that wit the values of htAddCols.
        /// </summary>
        /// <param name="sKeyColumn">The name of property key.</param>
        /// <param name="sEntSource">The name of source entity.</param>
        /// <param name="bizKeyAttributes">The list of attributes of business key.</param>
        /// <param name="htAddCols">The attribute and values.</param>
        /// <returns>The if of registry that wit the values of htAddCols. If there is no registry then it returns null.</returns>
        public static object ExistsBusinessKeyOnStandardEntities(string sKeyColumn, string sEntSource, CAttribute[] bizKeyAttributes, Dictionary<string, CAttribData> htAddCols)
        {
            // If there is no BK defined then nothing.
            if (bizKeyAttributes == null || bizKeyAttributes.Length == 0)
            {
                return null;
            }
            ParameterManager paramMgr = new ParameterManager();
            using (var dataProvider = getDataProvider())
            {
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                // The key column is selected, so the scalar is that row's key. The WHERE clause
                // and the missing-value check are built as in
                // Validate_BusinessKey_On_Standard_Entities, except that the early return only
                // looks at the array length, not at each attribute's source.
                strSql.Append(string.Format("SELECT {0} ", sKeyColumn));
                strSql.Append("FROM  " + dataProvider.GetQuotedName(sEntSource) + " ");
                strSql.Append("WHERE ");
                int paramCount = 0;

                var values = htAddCols.Values.Join(bizKeyAttributes, addColumn => addColumn.Id, keyAttribute => keyAttribute.Id, (addColumn, keyAttribute) => new { addColumn, keyAttribute })
                                .ToArray();
                if (values.Count() != bizKeyAttributes.Length)
                {
                    var attrsBK = String.Join(", ", bizKeyAttributes.Select(key => key.Name));
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityNoAttribToInsert, String.Format("Missing Business Key values on {0} for Attribs: ({1})", sEntSource, attrsBK));
                }

                foreach (var value in values)
                {
                    if (paramCount != 0)
                    {
                        strSql.Append(" AND ");
                    }

                    String currentParam = "@paramBk" + paramCount++;
                    strSql.Append(value.keyAttribute.QuotedSource + " = " + currentParam);
                    paramMgr.AddParameter(currentParam, value.addColumn);
                }

                /* Set input parameters. */
                paramMgr.ApplyParametersTo(dataProvider);

                // Returns the first column of the first matching row as given by RunQueryScalar;
                // when several rows match, only that first one is seen.
                return dataProvider.RunQueryScalar(strSql.ToString());
            }
        }

        /// <summary>
        /// Refreshes the ENTITY row's pkname and hasIdentity for a table. The stored procedure runs
        /// first with the upper-cased table name, then the primary key name is read from
        /// vwba_sync_allpkeys; only when that lookup returns a row do the identity check and the
        /// ENTITY update run.
        /// </summary>
        private static void UpdateDictionaryValues(string entSource, int idEnt)
        {
            var dataProvider = getDataProvider();

            dataProvider.AddParameter("sTableName", EDataType.VarChar, 80, entSource.ToUpper());
            dataProvider.AddParameter("bPrintMessages", EDataType.Int, 4, 0);
            dataProvider.RunProc("spBA_DB_FixPKName");

            const string sql = "SELECT pk_name FROM vwba_sync_allpkeys WHERE table_name = @tableName";

            DataSet ds = new DataSet();
            try
            {
                // The view lookup uses the upper-cased name, with the parameter sized to the
                // name's length.
                dataProvider.AddParameter("@tableName", EDataType.VarChar, entSource.Length, entSource.ToUpper());
                dataProvider.RunQuery(sql, "DICTCOLS", false, ds);

                dataProvider.ClearParameters();

                if (ds.Tables[0].Rows.Count > 0)
                {
                    var dict = ds.Tables[0].Rows[0];
                    var pkname = Convert.ToString(dict["pk_name"]);

                    dataProvider.AddParameter("@tableName", EDataType.VarChar, entSource.Length, entSource);
                    // hasIdentity is true when the identity view lists at least one row for the
                    // table; this lookup passes the name as given, not upper-cased.
                    var hasIdentity = Convert.ToInt32(dataProvider.RunQueryScalar("select COUNT(1) FROM vwba_sync_allidentities where table_name = @tablename")) > 0;
                    dataProvider.ClearParameters();

                    dataProvider.AddParameter("@pkname", EDataType.VarChar, pkname.Length, pkname);
                    dataProvider.AddParameter("@hasIdentity", EDataType.Boolean, 1, hasIdentity);
                    dataProvider.AddParameter("@idEnt", EDataType.Int, 4, idEnt);
                    dataProvider.RunQuery("UPDATE ENTITY SET pkname = @pkname, hasIdentity = @hasIdentity  WHERE idEnt = @idEnt");
                }
            }
            finally
            {
                // Runs even when the lookup or update throws; the provider is released afterwards
                // through DisposeDataProvider.
                ds.Dispose();
                // Make sure connection is closed
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Follows the chain of entities that extend idEnt and returns the id at its end. Example:
        /// if 20 extends 10 and 30 extends 20, GetTopIdEntity(10) recurses to 20, then to 30, finds
        /// no extender and returns 30. When several entities extend the same one, only the first
        /// row returned is followed, and an idEnt with no ENTITY row makes Rows[0] throw.
        /// </summary>
        internal static int GetTopIdEntity(int idEnt)
        {
            DataRow dr;
            var dataProvider = getDataProvider();
            try
            {
                // The LEFT JOIN yields one row per extending entity, or a single row with a null
                // idEntExtended when nothing extends this one.
                dr = dataProvider.RunQuery(string.Format("SELECT m.ident, e.idEnt idEntExtended FROM ENTITY m LEFT JOIN ENTITY e ON m.idEnt = e.extend WHERE m.ident = '{0}'", idEnt), "ENTITY").Tables[0].Rows[0];
            }
            finally
            {
                // The provider is disposed before recursing, so this method holds at most one open
                // provider at a time; the DataRow is read afterwards from the disconnected
                // DataSet.
                DisposeDataProvider(dataProvider);
            }

            if (!UtilCommons.IsNull(dr["idEntExtended"]))
            {
                return GetTopIdEntity(Convert.ToInt32(dr["idEntExtended"]));
            }

            return Convert.ToInt32(dr["idEnt"]);
        }

        /// <summary>
        /// Adds a new set of values to an entity (table) with composite key (the 
        /// first column in the row is the key and the rest is the row), returning the registry id
        ///  NOTE: IF AN EXCEPTION OCCUR; THE CALLER SHOULD RECOVER THE TRANSACTION
        /// </summary>
        internal static long AddEntityCompositeKey(string sEntName, string sEntSource, string sKeyColumn, Dictionary<string, CAttribData> htAddCols,
            string sEntityKeySource, string[] arrsKeyColumns, object oKeyValue,
            EntityKeyType eKeyType, bool bAddExplicitSurrogateKey, bool bHasDisabledFlag, bool bDisabled, DateTime dtInstanceCacheDate, int finalEnt, Dictionary<string, SystemAttrib> sysAttribValues)
        {
            System.Text.StringBuilder sbColumns = new System.Text.StringBuilder((arrsKeyColumns == null ? 0 : arrsKeyColumns.Length) * 10);
            System.Text.StringBuilder sbValues = new System.Text.StringBuilder((arrsKeyColumns == null ? 0 : arrsKeyColumns.Length) * 10);
            Prirenor.DA.IDataProvider dataProvider = getDataProvider();
            try
            {
                /* Build complex query using surrogate key params */

                int parameterIndex = 0;
                // Each key column gets a positional placeholder, @param0, @param1 and so on, bound
                // to the value supplied for that column; htAddCols must hold every key column, or
                // the indexer throws.
                foreach (string column in arrsKeyColumns)
                {
                    sbColumns.Append(column);
                    sbColumns.Append(",");
                    CAttribData data = htAddCols[column];
                    string parameterName = string.Format("@param{0}", parameterIndex++);
                    sbValues.AppendFormat("{0},", parameterName);
                    AddParameter(dataProvider, parameterName, data);
                }

                // When an explicit surrogate key is wanted but none is given, a new one is taken
                // from BAKeyGenerator for this entity name.
                if (bAddExplicitSurrogateKey && UtilCommons.IsEmpty(oKeyValue))
                {
                    // overwrite key with explicit surrogate key
                    oKeyValue = BAKeyGenerator.getEntityKey(sEntName);
                }

                // The disabled column name is the prefix joined with the source table name, while
                // its placeholder uses the prefix alone.
                if (bHasDisabledFlag)
                {
                    sbColumns.Append(DisabledColumnPrefix);
                    sbColumns.Append(sEntSource);
                    sbColumns.Append(",");
                    sbValues.AppendFormat("@{0},", DisabledColumnPrefix);
                    AddParameter(dataProvider, "@" + DisabledColumnPrefix, EDataType.Boolean, 1, bDisabled);
                }

                // DateTime.MinValue means no cache date; any later date marks the key row as a
                // virtually created instance with that cache date.
                if (dtInstanceCacheDate > DateTime.MinValue)
                {
                    sbColumns.AppendFormat("{0},{1},", "BAInstanceCacheDate", BAInstanceVirtualStatePrefix);
                    sbValues.AppendFormat("@{0},@{1},", "BAInstanceCacheDate", BAInstanceVirtualStatePrefix);
                    AddParameter(dataProvider, "@BAInstanceCacheDate", EDataType.DateTime, 0, dtInstanceCacheDate);
                    AddParameter(dataProvider, "@BAInstanceVirtualState", EDataType.Int, 0, (int)InstanceVirtualStatus.VIRTUAL_CREATED);
                }

                // finalEnt is always appended, so both builders are never empty and the
                // trailing-comma removal below always has a character to drop.
                sbColumns.Append("finalEnt,");
                sbValues.Append("@finalEnt,");
                AddParameter(dataProvider, "@finalent", EDataType.Int, 0, finalEnt);

                // Also covers the case where no explicit key is wanted: a key is still generated,
                // so there is a value to return.
                if (oKeyValue == null)
                {
                    oKeyValue = BAKeyGenerator.getEntityKey(sEntName);
                }

                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                strSql.Append("INSERT INTO ");
                strSql.Append(sEntityKeySource);
                strSql.Append(" ( ");
                // The explicit key is written into the SQL text as an Int64 literal, not as a
                // parameter; the value must convert to Int64, or Convert throws.
                if (bAddExplicitSurrogateKey)
                {
                    strSql.Append(sKeyColumn + ",");
                }
                strSql.Append(sbColumns.Remove(sbColumns.Length - 1, 1).ToString());
                // System columns are added here without the IsAnEntityWithSystemAttributes check
                // that SingleAddEntity applies to source rows.
                strSql.Append(buildSystemColumns(sysAttribValues.Keys));
                strSql.Append(" ) VALUES ( ");
                if (bAddExplicitSurrogateKey)
                {
                    strSql.Append(Convert.ToInt64(oKeyValue) + ",");
                }
                strSql.Append(sbValues.Remove(sbValues.Length - 1, 1).ToString());

                strSql.Append(buildSystemColumnsParams(sysAttribValues.Keys));
                strSql.Append(" ) ");

                appendSystemParameters(dataProvider, sysAttribValues);
                
                dataProvider.RunQuery(strSql.ToString());

                // Returns the supplied or generated key as Int64; SingleAddEntity always calls
                // this method with the explicit-key flag set, so this is also the key written to
                // the key table.
                return Convert.ToInt64(oKeyValue);
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// This method add to Log the Entity and the attrib they was add.
        /// </summary>
        internal static void LogAddEntity(Dictionary<string, CAttribData> htAddCols, string sKeyColumn, object oKeyValue, int idEntity, long idWorkitem, int idUser, bool bNewDisabled)
        {
            // Logging runs only when CheckForSaveLogAdd allows it for this user; the entity-level
            // Add entry is created first, and each attribute entry is attached to it.
            if (CheckForSaveLogAdd(idUser))
            {
                CEntityLog mainEntityLog = RunEntityLogClause(idEntity, oKeyValue, idWorkitem, idUser, EntityLogType.Add, true, bNewDisabled);

                // Add log action for added Attributes
                foreach (var item in htAddCols)
                {
                    CAttribData data = item.Value;
                    // Skip column that is the primary key AND skip NULL values
                    if (item.Key != sKeyColumn && !UtilCommons.IsNull(data.Value))
                    {
                        RunAttribLogClause(data.Id, data.Value, mainEntityLog);
                    }
                }
            }
        }

        /// <summary>
        /// Updates a set of values to  an entity (table), returns true if the update was made correctly
        /// NOTE: IF AN EXCEPTION OCCUR; THE CALLER SHOULD RECOVER THE TRANSACTION
        /// </summary>
        [Obsolete]
        public static bool UpdateEntity(string sEntSource, string sKeyColumn, string sEntityKeySource,
            string[] arrsKeyColumns, object oKeyValue, EntityKeyType eKeyType, CAttribData[] arrKeyAttribsData,
            Hashtable htUpdateCols, bool bDisabledChange, bool bNewDisabled, DateTime dtInstanceCacheDate)
        {
            // Converts the Hashtable and updates only sEntSource through SingleUpdateEntity;
            // unlike the dictionary overload, it does not split attributes onto related sources.
            return SingleUpdateEntity(sEntSource, sKeyColumn, sEntityKeySource, arrsKeyColumns, oKeyValue,
                eKeyType, arrKeyAttribsData, ConvertHashTable(htUpdateCols), bDisabledChange, bNewDisabled, dtInstanceCacheDate);
        }

        /// <summary>
        /// Updates a set of values to  an entity (table), returns true if the update was made correctly
        /// NOTE: IF AN EXCEPTION OCCUR; THE CALLER SHOULD RECOVER THE TRANSACTION
        /// </summary>
        internal static bool UpdateEntity(string sEntSource, string sKeyColumn, string sEntityKeySource,
            string[] arrsKeyColumns, object oKeyValue, EntityKeyType eKeyType, CAttribData[] arrKeyAttribsData,
            Dictionary<string, CAttribData> htUpdateCols, bool bDisabledChange, bool bNewDisabled, DateTime dtInstanceCacheDate)
        {
            // Split the entity attributes
            var htSplittedCols = SplitEntityAttributesAsSource(htUpdateCols);

            // Groups are keyed by source table name, so the main group is found by comparing with
            // sEntSource; AddEntity keys its groups by entity name instead.
            foreach (var entity in htSplittedCols.Keys)
            {
                // Don't update base entity because it will be done later.
                if (entity != sEntSource)
                {
                    // The related entity is loaded with the same instance key, since related rows
                    // share the main instance's key.
                    CEntity aditionalEntity = CEntityManager.GetEntity(entity, oKeyValue);
                    Dictionary<string, CAttribData> aditionalValues = htSplittedCols[entity];

                    // Fake class entity check
                    var isClass = aditionalEntity is CEntityClassInterface;
                    // Class-like entities copy the new values onto the loaded object and save
                    // themselves through Update.
                    if (isClass)
                    {
                        foreach (var attribute in aditionalValues.Keys)
                        {
                            aditionalEntity.Attributes[attribute].Value = aditionalValues[attribute].Value;
                        }
                        aditionalEntity.Update();
                    }
                    else
                    {
                        string aditionalEntSource = aditionalEntity.Source;
                        string aditionalKeyColumn = aditionalEntity.SurrogateKey;
                        string aditionalEntityKeySource = aditionalEntity.EntityKeySource;
                        string[] aditionalKeyColumns = aditionalEntity.KeyAttributeColumns;
                        object aditionalKeyValue = oKeyValue;
                        EntityKeyType aditionalKeyType = aditionalEntity.SurrogateKeyType;
                        CAttribData[] aditionalArrKeyAttribsData = arrKeyAttribsData;
                        Dictionary<string, CAttribData> aditionalUpdateCols = aditionalValues;
                        bool asbDisabledChange = bDisabledChange;
                        bool asbNewDisabled = bNewDisabled;
                        // Related rows get SqlDateTime.MinValue instead of the caller's cache
                        // date, and the results of their updates are not checked.
                        DateTime asDtInstanceCacheDate = SqlDateTime.MinValue.Value;

                        SingleUpdateEntity(aditionalEntSource, aditionalKeyColumn, aditionalEntityKeySource,
                            aditionalKeyColumns, aditionalKeyValue, aditionalKeyType, aditionalArrKeyAttribsData,
                            aditionalUpdateCols, asbDisabledChange, asbNewDisabled, asDtInstanceCacheDate);
                    }
                }
            }

            // The main source is updated last with its own group, or with an empty dictionary when
            // every value belonged to related sources; only this result is returned.
            var htEntityAttributes = htSplittedCols.ContainsKey(sEntSource) ? htSplittedCols[sEntSource] : new Dictionary<string, CAttribData>();

            return SingleUpdateEntity(sEntSource, sKeyColumn, sEntityKeySource, arrsKeyColumns, oKeyValue,
                eKeyType, arrKeyAttribsData, htEntityAttributes, bDisabledChange, bNewDisabled, dtInstanceCacheDate);
        }
    }
}
