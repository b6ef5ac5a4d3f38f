/*
 * Reads and writes the tables that describe interfaces, their instances, parameters, error
 * handlers and attached XML schemas and stylesheets. Every method that runs SQL creates its own
 * data provider from CDataServiceFactory, binds parameters, runs the statements and has a finally
 * block that disposes the provider. The two instance loaders run three queries on one provider and
 * return the instance, parameter and error rows as three tables. Create and update check names
 * through comprobateName or comprobateNameID before writing. DuplicateButtonInterfaceInstance
 * inserts an instance row, then each parameter with its schemas and stylesheets, then that
 * parameter's error rows, since each insert needs the identity returned before it.
 */
using System;
using System.Data;
using System.Text;

using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.WFES.Interfaces;

using Prirenor.BusinessEntities.Integration;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;

namespace PrireNor.WFES.DA
{
    /// <summary>
    /// Has no fields, so nothing carries over between calls and the empty constructor has nothing
    /// to set up.
    /// </summary>
    public class CInterfacesManagerDA
    {
        public CInterfacesManagerDA()
        {
        }

        /// <summary>
        /// Loads one instance by its numeric id together with its parameters and their error
        /// handlers. The three queries run in sequence on a single provider, and the first table of
        /// each result is copied into one DataSet, so callers get instance, parameters and errors
        /// as tables 0, 1 and 2. A ProviderException is rethrown as DataAccessException; any other
        /// exception passes through unchanged.
        /// </summary>
        public DataSet getInterfaceInstanceDataSet(int iInterfaceInstanceId)
        {
            IDataProvider databaseProvider = null;
            // Built up here and returned; each query result is copied into it rather than moved.
            DataSet dsInterfaceInstance = new DataSet();

            try
            {
                // Creating DataAccess component
                databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(
                    CConfiguration.DefaultConfiguration);
                
                // InterfaceInstance
                var sql = new StringBuilder("SELECT ITINST.*, ");
                // ITINST.* returns every instance column; the joined schema and stylesheet columns
                // are given aliases so they do not clash with those columns.
                sql.Append("ES.entSchName outputXsdName, ES.entSchXml outputXsd, ");
                sql.Append("ESXO.xslName outputXslName, ESXO.xslFile outputXsl, ");
                sql.Append("ESXI.xslName inputXslName, ESXI.xslFile inputXsl ");
                // Left outer joins keep the instance row when it has no output schema or
                // stylesheet; the six aliased columns then come back null instead of the row being
                // dropped.
                sql.Append("FROM BAINTERFACEINSTANCE ITINST LEFT OUTER JOIN ENTITYSCHEMA ES ON ITINST.idEntitySchemaOutput = ES.idEntitySchema ");
                // ENTITYSCHEMAXSL is joined twice, as ESXI for the input stylesheet and ESXO for
                // the output one, so one row carries both; the aliases in the select list must
                // stay matched to these joins.
                sql.Append("LEFT OUTER JOIN ENTITYSCHEMAXSL ESXI ON ITINST.idEntitySchemaXslInput = ESXI.idEntitySchemaXsl ");
                sql.Append("LEFT OUTER JOIN ENTITYSCHEMAXSL ESXO ON ITINST.idEntitySchemaXslOutput = ESXO.idEntitySchemaXsl ");
                sql.Append("WHERE ITINST.idInterfaceInstance = @idInterfaceInstance ");
                
                // Bound as a 4-byte integer; the @idInterfaceInstance name must match the marker
                // in the WHERE clause.
                databaseProvider.AddParameter("@idInterfaceInstance", EDataType.Int, 4, iInterfaceInstanceId);
                DataSet tmpDS = databaseProvider.RunQuery(sql.ToString(), "BAINTERFACEINSTANCE");
                // Copy gives a detached table. A DataTable that already belongs to tmpDS cannot be
                // added to a second DataSet, so adding Tables[0] itself would throw
                // ArgumentException.
                dsInterfaceInstance.Tables.Add(tmpDS.Tables[0].Copy());
                
                // Interface Params
                sql.Remove(0, sql.Length);
                // The same StringBuilder is reused after being cleared. Each parameter row carries
                // its own schema text and its input and output stylesheet files, reached through
                // left joins on the parameter's own ids.
                sql.Append("SELECT BAINTERFACEPARAMS.idInterfaceParams, BAINTERFACEPARAMS.idInterfaceInstance, BAINTERFACEPARAMS.paramName, BAINTERFACEPARAMS.paramType, ");
                sql.Append(" BAINTERFACEPARAMS.entityOutputXPath, BAINTERFACEPARAMS.entityInputXPath, BAINTERFACEPARAMS.BAParamDirection, ");
                sql.Append(" BAINTERFACEPARAMS.defaultValue, BAINTERFACEPARAMS.inputSchema, ENTITYSCHEMA.entSchXml AS outputSchema, ");
                sql.Append(" ENTITYSCHEMAXSL_1.xslFile AS inputXsl, ENTITYSCHEMAXSL.xslFile AS outputXsl ");
                sql.Append(" FROM BAINTERFACEPARAMS LEFT OUTER JOIN ");
                sql.Append(" ENTITYSCHEMAXSL ENTITYSCHEMAXSL_1 ON ");
                sql.Append(" BAINTERFACEPARAMS.idEntitySchemaXslIn = ENTITYSCHEMAXSL_1.idEntitySchemaXsl LEFT OUTER JOIN ");
                sql.Append(" ENTITYSCHEMAXSL ON BAINTERFACEPARAMS.idEntitySchemaXslOut = ENTITYSCHEMAXSL.idEntitySchemaXsl LEFT OUTER JOIN ");
                sql.Append(" ENTITYSCHEMA ON BAINTERFACEPARAMS.idEntitySchema = ENTITYSCHEMA.idEntitySchema RIGHT OUTER JOIN");
                // The right outer join to BAINTERFACEINSTANCE keeps one row for an instance that
                // has no parameters: for instance 12 with no BAINTERFACEPARAMS rows, the result is
                // a single row whose parameter columns are all null, while an id with no instance
                // gives no row at all.
                sql.Append(" BAINTERFACEINSTANCE ON BAINTERFACEPARAMS.idInterfaceInstance = BAINTERFACEINSTANCE.idInterfaceInstance ");
                sql.Append(" WHERE BAINTERFACEINSTANCE.idInterfaceInstance = @idInterfaceInstance");
                // Sorted by parameter id, so the table order is stable from one call to the next.
                sql.Append(" Order by BAINTERFACEPARAMS.idInterfaceParams");

                // The same id is bound again for this query, as it is before each RunQuery in this
                // method.
                databaseProvider.AddParameter("@idInterfaceInstance", EDataType.Int, 4, iInterfaceInstanceId);
                tmpDS = databaseProvider.RunQuery(sql.ToString(), "BAINTERFACEPARAMS");
                dsInterfaceInstance.Tables.Add(tmpDS.Tables[0].Copy());

                // Interface Error
                sql.Remove(0, sql.Length);
                // The select list holds no instance columns, so error rows are tied to their
                // parameter only through idInterfaceParams.
                sql.Append("SELECT BAINTERFACEERROR.idInterfaceError, BAINTERFACEERROR.idInterfaceParams, BAINTERFACEERROR.errorName, BAINTERFACEERROR.xmlXPathToCheck, ");
                sql.Append(" BAINTERFACEERROR.xmlXPathToDisplay, BAINTERFACEERROR.BAOperator, BAINTERFACEERROR.ValueToCheck, BAINTERFACEERROR.BAAction, BAINTERFACEERROR.idTransition");
                sql.Append(" FROM BAINTERFACEERROR RIGHT OUTER JOIN ");
                // Two right outer joins keep every parameter and the instance itself. With
                // parameter 5 holding two errors and parameter 6 none, the result has two rows for
                // 5 and one row for 6 whose columns, including idInterfaceParams taken from
                // BAINTERFACEERROR, are all null; an instance with no parameters also yields one
                // all-null row.
                sql.Append(" BAINTERFACEPARAMS ON BAINTERFACEERROR.idInterfaceParams = BAINTERFACEPARAMS.idInterfaceParams RIGHT OUTER JOIN ");
                sql.Append(" BAINTERFACEINSTANCE ON BAINTERFACEPARAMS.idInterfaceInstance = BAINTERFACEINSTANCE.idInterfaceInstance ");
                sql.Append(" WHERE BAINTERFACEINSTANCE.idInterfaceInstance = @idInterfaceInstance ");
                sql.Append(" Order by BAINTERFACEERROR.idInterfaceError");

                databaseProvider.AddParameter("@idInterfaceInstance", EDataType.Int, 4, iInterfaceInstanceId);
                tmpDS = databaseProvider.RunQuery(sql.ToString(), "BAINTERFACEERROR");
                dsInterfaceInstance.Tables.Add(tmpDS.Tables[0].Copy());

                // Returned with three tables in query order; the finally block disposes the
                // provider after this value has been computed.
                return dsInterfaceInstance;
            }
            catch (ProviderException ex)
            {
                // Only ProviderException is translated here; its message and the exception itself
                // are kept, and the error number in this catch is always DatabaseUnknown.
                throw new DataAccessException(BaseApplicationException.ENumberError.DatabaseUnknown
                    , ex.Message, ex);
            }
            finally
            {
                // The provider is still null when the factory call itself threw, so this check
                // keeps a NullReferenceException from replacing the first error.
                if (databaseProvider != null)
                {
                    databaseProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Same three queries and result shape as the numeric overload, but every query filters on
        /// guidBAInterfaceInstance instead of the numeric id.
        /// </summary>
        public DataSet getInterfaceInstanceDataSet(string InterfaceInstanceGUID)
        {
            IDataProvider databaseProvider = null;
            DataSet dsInterfaceInstance = new DataSet();
            // A null argument becomes an empty string so the parameter always has a value; an
            // empty string then matches only rows whose GUID column holds an empty string.
            string guidValue = InterfaceInstanceGUID ?? string.Empty;

            try
            {
                // Creating DataAccess component
                databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(
                    CConfiguration.DefaultConfiguration);

                // InterfaceInstance
                var sql = new StringBuilder("SELECT ITINST.*, ");
                sql.Append("ES.entSchName outputXsdName, ES.entSchXml outputXsd, ");
                sql.Append("ESXO.xslName outputXslName, ESXO.xslFile outputXsl, ");
                sql.Append("ESXI.xslName inputXslName, ESXI.xslFile inputXsl ");
                sql.Append("FROM BAINTERFACEINSTANCE ITINST LEFT OUTER JOIN ENTITYSCHEMA ES ON ITINST.idEntitySchemaOutput = ES.idEntitySchema ");
                sql.Append("LEFT OUTER JOIN ENTITYSCHEMAXSL ESXI ON ITINST.idEntitySchemaXslInput = ESXI.idEntitySchemaXsl ");
                sql.Append("LEFT OUTER JOIN ENTITYSCHEMAXSL ESXO ON ITINST.idEntitySchemaXslOutput = ESXO.idEntitySchemaXsl ");
                // The GUID is compared as text, bound below as a VarChar of size 100.
                sql.Append("WHERE ITINST.guidBAInterfaceInstance = @guidBAInterfaceInstance");
                
                databaseProvider.AddParameter("@guidBAInterfaceInstance", EDataType.VarChar, 100, guidValue);
                DataSet tmpDS = databaseProvider.RunQuery(sql.ToString(), "BAINTERFACEINSTANCE");
                // Copied for the same reason as in the numeric overload, since the table would
                // otherwise still belong to tmpDS.
                dsInterfaceInstance.Tables.Add(tmpDS.Tables[0].Copy());
                
                // Interface Params
                sql.Remove(0, sql.Length);
                sql.Append("SELECT BAINTERFACEPARAMS.idInterfaceParams, BAINTERFACEPARAMS.idInterfaceInstance, BAINTERFACEPARAMS.paramName, BAINTERFACEPARAMS.paramType, ");
                sql.Append(" BAINTERFACEPARAMS.entityOutputXPath, BAINTERFACEPARAMS.entityInputXPath, BAINTERFACEPARAMS.BAParamDirection, ");
                sql.Append(" BAINTERFACEPARAMS.defaultValue, BAINTERFACEPARAMS.inputSchema, ENTITYSCHEMA.entSchXml AS outputSchema, ");
                sql.Append(" ENTITYSCHEMAXSL_1.xslFile AS inputXsl, ENTITYSCHEMAXSL.xslFile AS outputXsl ");
                sql.Append(" FROM BAINTERFACEPARAMS LEFT OUTER JOIN ");
                sql.Append(" ENTITYSCHEMAXSL ENTITYSCHEMAXSL_1 ON ");
                sql.Append(" BAINTERFACEPARAMS.idEntitySchemaXslIn = ENTITYSCHEMAXSL_1.idEntitySchemaXsl LEFT OUTER JOIN ");
                sql.Append(" ENTITYSCHEMAXSL ON BAINTERFACEPARAMS.idEntitySchemaXslOut = ENTITYSCHEMAXSL.idEntitySchemaXsl LEFT OUTER JOIN ");
                sql.Append(" ENTITYSCHEMA ON BAINTERFACEPARAMS.idEntitySchema = ENTITYSCHEMA.idEntitySchema RIGHT OUTER JOIN");
                sql.Append(" BAINTERFACEINSTANCE ON BAINTERFACEPARAMS.idInterfaceInstance = BAINTERFACEINSTANCE.idInterfaceInstance ");
                sql.Append(" WHERE BAINTERFACEINSTANCE.guidBAInterfaceInstance = @guidBAInterfaceInstance");
                sql.Append(" Order by BAINTERFACEPARAMS.idInterfaceParams");

                // The normalised value is bound again before each of the three queries.
                databaseProvider.AddParameter("@guidBAInterfaceInstance", EDataType.VarChar, 100, guidValue);
                tmpDS = databaseProvider.RunQuery(sql.ToString(), "BAINTERFACEPARAMS");
                dsInterfaceInstance.Tables.Add(tmpDS.Tables[0].Copy());

                // Interface Error
                sql.Remove(0, sql.Length);
                sql.Append("SELECT BAINTERFACEERROR.idInterfaceError, BAINTERFACEERROR.idInterfaceParams, BAINTERFACEERROR.errorName, BAINTERFACEERROR.xmlXPathToCheck, ");
                sql.Append(" BAINTERFACEERROR.xmlXPathToDisplay, BAINTERFACEERROR.BAOperator, BAINTERFACEERROR.ValueToCheck, BAINTERFACEERROR.BAAction, BAINTERFACEERROR.idTransition");
                sql.Append(" FROM BAINTERFACEERROR RIGHT OUTER JOIN ");
                sql.Append(" BAINTERFACEPARAMS ON BAINTERFACEERROR.idInterfaceParams = BAINTERFACEPARAMS.idInterfaceParams RIGHT OUTER JOIN ");
                sql.Append(" BAINTERFACEINSTANCE ON BAINTERFACEPARAMS.idInterfaceInstance = BAINTERFACEINSTANCE.idInterfaceInstance ");
                sql.Append(" WHERE BAINTERFACEINSTANCE.guidBAInterfaceInstance = @guidBAInterfaceInstance ");
                sql.Append(" Order by BAINTERFACEERROR.idInterfaceError");

                databaseProvider.AddParameter("@guidBAInterfaceInstance", EDataType.VarChar, 100, guidValue);
                tmpDS = databaseProvider.RunQuery(sql.ToString(), "BAINTERFACEERROR");
                dsInterfaceInstance.Tables.Add(tmpDS.Tables[0].Copy());

                // Three tables, in the order instance, parameters, errors.
                return dsInterfaceInstance;
            }
            catch (ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DatabaseUnknown
                    , ex.Message, ex);
            }
            finally
            {
                if (databaseProvider != null)
                {
                    databaseProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Looks up the BAINTERFACE row with this id and wraps a ProviderException in
        /// DataAccessException. The table is picked by the name passed to RunQuery, so the two
        /// INTERFACE strings must stay equal.
        /// </summary>
        public DataTable getInterface(int iInterfaceId)
        {
            IDataProvider databaseProvider = null;

            try
            {
                databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(
                    CConfiguration.DefaultConfiguration);

                var sql = new StringBuilder("SELECT I.idInterface, I.intName, I.intDisplayName, I.intDescription, I.idInterfaceType, ");
                sql.Append("I.guidSystem, I.intXMLAsString, I.intPropperObjs, I.dplyBAInterface, I.WSType, I.ContentType ");
                sql.Append("FROM BAINTERFACE I ");
                sql.Append("WHERE I.idInterface = @iInterfaceId");

                databaseProvider.AddParameter("@iInterfaceId", EDataType.Int, 4, iInterfaceId);
                // The table is read out before the finally block disposes the provider; a
                // DataTable holds its rows in memory, so it stays usable afterwards.
                return databaseProvider.RunQuery(sql.ToString(), "INTERFACE").Tables["INTERFACE"];
            }
            catch (ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DatabaseUnknown
                    , ex.Message, ex);
            }
            finally
            {
                if (databaseProvider != null)
                {
                    databaseProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Finds schemas by the entity's name and the schema's name together. The comma join with
        /// idEnt in the WHERE clause acts as an inner join, so a schema whose entity row is missing
        /// is never returned, and several rows come back if several schemas share both names.
        /// </summary>
        public DataTable getXSD(string entityName, string xsdName)
        {
            IDataProvider databaseProvider = null;

            try
            {
                databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(
                    CConfiguration.DefaultConfiguration);

                var sql = new StringBuilder("SELECT ENTITYSCHEMA.* ");
                sql.Append("FROM ENTITYSCHEMA, ENTITY ");
                sql.Append("WHERE ENTITYSCHEMA.idEnt = ENTITY.idEnt ");
                sql.Append("AND ENTITYSCHEMA.entSchName = @xsdName AND ENTITY.entName = @entityName ");

                // Null names become empty strings, which match only rows whose names are empty.
                databaseProvider.AddParameter("@xsdName", EDataType.VarChar, 100, xsdName ?? string.Empty);
                databaseProvider.AddParameter("@entityName", EDataType.VarChar, 100, entityName ?? string.Empty);
                return databaseProvider.RunQuery(sql.ToString(), "ENTITYSCHEMA").Tables["ENTITYSCHEMA"];
            }
            catch (ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DatabaseUnknown
                    , ex.Message, ex);
            }
            finally
            {
                if (databaseProvider != null)
                {
                    databaseProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Walks stylesheet to schema to entity, so a stylesheet is found by its own name and the
        /// name of the entity that owns its schema; the schema's own name plays no part.
        /// </summary>
        public DataTable getXSL(string entityName, string xslName)
        {
            IDataProvider databaseProvider = null;

            try
            {
                databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(
                    CConfiguration.DefaultConfiguration);
                
                var sql = new StringBuilder("SELECT ENTITYSCHEMAXSL.* ");
                sql.Append("FROM ENTITYSCHEMAXSL, ENTITYSCHEMA, ENTITY ");
                sql.Append("WHERE ENTITYSCHEMAXSL.idEntitySchema = ENTITYSCHEMA.idEntitySchema ");
                sql.Append("AND ENTITYSCHEMA.idEnt = ENTITY.idEnt ");
                sql.Append("AND ENTITYSCHEMAXSL.xslName = @xslName AND ENTITY.entName = @entityName ");

                // Same null handling as getXSD: a missing name is sent as an empty string.
                databaseProvider.AddParameter("@xslName", EDataType.VarChar, 100, xslName ?? string.Empty);
                databaseProvider.AddParameter("@entityName", EDataType.VarChar, 100, entityName ?? string.Empty);
                return databaseProvider.RunQuery(sql.ToString(), "ENTITYSCHEMAXSL").Tables["ENTITYSCHEMAXSL"];
            }
            catch (ProviderException ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.DatabaseUnknown
                    , ex.Message, ex);
            }
            finally
            {
                if (databaseProvider != null)
                {
                    databaseProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists the interfaces of one system sorted by display name. It uses the argument-free
        /// createDataProvider overload and has no catch, so a ProviderException reaches the caller
        /// unwrapped.
        /// </summary>
        public DataTable getInterfacesMD(Guid systemGuid)
        {
            // The fragments are joined with a space and a newline, so the statement stays valid
            // even where a fragment has no trailing space.
            string sql = string.Join(" \n",
                                     "SELECT idInterface, intName, intDisplayName, intDescription, intXMLAsString, intPropperObjs, idInterfaceType, dplyBAInterface, WSType, ContentType ",
                                     "FROM BAINTERFACE ",
                                     "WHERE guidSystem = @guidSystem ORDER BY intDisplayName");

            // Created before the try block: if creation fails there is no provider to dispose, and
            // the finally block never sees a null reference.
            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            try
            {
                databaseProvider.AddParameter("@guidSystem", EDataType.Guid, 100, systemGuid);
                return databaseProvider.RunQuery(sql, "INTERFACE").Tables["INTERFACE"];
            }
            finally
            {
                databaseProvider.Dispose();
                databaseProvider = null;
            }
        }

        /// <summary>
        /// Tells whether the interface with this id already has this name. For interface 7 named
        /// Orders, comprobateNameID("Orders", 7) is true and comprobateNameID("Orders", 8) is
        /// false; updateInterfaceMD uses it to let an interface keep its own name.
        /// </summary>
        public bool comprobateNameID(string sName, int iId)
        {
            string sql = string.Join(" \n",
                                     "SELECT COUNT(*) ",
                                     "FROM BAINTERFACE ",
                                     "WHERE intName = @sName ",
                                     "AND idInterface = @iId ");

            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            try
            {
                // Size 26 matches the size used when names are inserted and updated.
                databaseProvider.AddParameter("@sName", EDataType.VarChar, 26, sName);
                databaseProvider.AddParameter("@iId", EDataType.Int, 4, iId);

                // COUNT(*) always yields exactly one value; it is parsed through its string form,
                // which works whatever integer type the driver returns for it.
                if (int.Parse(databaseProvider.RunQueryScalar(sql).ToString()) > 0)
                {
                    return true;
                }

                return false;
            }
            finally
            {
                databaseProvider.Dispose();
                databaseProvider = null;
            }
        }

        /// <summary>
        /// True when any interface already uses this name. The query has no guidSystem filter, so
        /// this check treats names as unique across all systems.
        /// </summary>
        public bool comprobateName(string sName)
        {
            string sql = string.Join(" \n",
                                     "SELECT COUNT(*) ",
                                     "FROM BAINTERFACE ",
                                     "WHERE intName = @sName ");

            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            try
            {
                databaseProvider.AddParameter("@sName", EDataType.VarChar, 26, sName);

                if (int.Parse(databaseProvider.RunQueryScalar(sql).ToString()) > 0)
                {
                    return true;
                }

                return false;
            }
            finally
            {
                databaseProvider.Dispose();
                databaseProvider = null;
            }
        }

        /// <summary>
        /// Inserts a new interface and returns its identity, or returns -1 without writing when the
        /// name is already taken. The name check runs on its own provider inside comprobateName,
        /// separate from the one used for the insert.
        /// </summary>
        public int createInterfaceMD(string sName, string sDisplayName, string sDescription, Guid systemGuid,
                                     bool bXmlAsString, int intPropperObjs, int iInterfaceType, int WSType, string ContentType)
        {
            string sql;

            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            try
            {
                // The provider created above is still disposed by the finally block on this early
                // return.
                if (comprobateName(sName))
                {
                    return -1;
                }

                // dplyBAInterface is not in the column list, so the new row gets whatever the
                // table supplies for that column.
                sql = string.Join(" \n",
                                  "INSERT INTO BAINTERFACE (intName, intDisplayName, intDescription, guidSystem, intXMLAsString, intPropperObjs, idInterfaceType, WSType, ContentType) ",
						          "VALUES (@sName, @sDisplayName, @sDescription, @guidSystem, @bXmlAsString, @intPropperObjs, @iInterfaceType, @WSType, @ContentType)");

                databaseProvider.AddParameter("@sName", EDataType.VarChar, 26, sName);
                databaseProvider.AddParameter("@sDisplayName", EDataType.VarChar, 40, sDisplayName);
                databaseProvider.AddParameter("@sDescription", EDataType.VarChar, 100, sDescription);
                databaseProvider.AddParameter("@guidSystem", EDataType.Guid, 100, systemGuid);
                databaseProvider.AddParameter("@bXmlAsString", EDataType.Boolean, 2, bXmlAsString);
                databaseProvider.AddParameter("@intPropperObjs", EDataType.Int, 4, intPropperObjs);
                databaseProvider.AddParameter("@iInterfaceType", EDataType.Int, 4, iInterfaceType);
                databaseProvider.AddParameter("@WSType", EDataType.Int, 4, WSType);
                databaseProvider.AddParameter("@ContentType", EDataType.VarChar, 60, ContentType);

                // RunInsertIdentity is given the table and its identity column, and its int result
                // is returned as the new idInterface.
                return databaseProvider.RunInsertIdentity(sql, new AppTableIdentity("BAInterface", "idInterface"));
            }
            finally
            {
                databaseProvider.Dispose();
                databaseProvider = null;
            }
        }

        /// <summary>
        /// Rewrites every listed column of interface iId and returns true, or returns false without
        /// writing when the new name belongs to another interface. With interface 1 named A and
        /// interface 2 named B, renaming 1 to A passes the first check, renaming 1 to B fails the
        /// second, and renaming 1 to C passes both.
        /// </summary>
        public bool updateInterfaceMD(int iId, string sName, string sDisplayName, string sDescription,
                                      Guid systemGuid, bool bXmlAsString, int intPropperObjs, int iInterfaceType, int WSType, string ContentType)
        {
            string sql;

            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            try
            {
                // The first check lets an interface keep its current name; the second runs only
                // when the name is changing.
                if (!comprobateNameID(sName, iId))
                {
                    if (comprobateName(sName))
                    {
                        return false;
                    }
                }

                sql = string.Join(" \n",
                                  "UPDATE BAINTERFACE SET ",
                                    "\tintName = @sName, ",
                                    "\tintDisplayName = @sDisplayName, ",
                                    "\tintDescription = @sDescription, ",
                                    "\tguidSystem = @guidSystem, ",
                                    "\tintXMLAsString = @bXmlAsString, ",
                                    "   intPropperObjs = @intPropperObjs, ",
                                    "\tidInterfaceType = @iInterfaceType, ",
                                    "\tWSType = @WSType, ",
                                    "   ContentType = @ContentType ",
                                   "   WHERE idInterface = @iId ");

                databaseProvider.AddParameter("@sName", EDataType.VarChar, 26, sName);
                databaseProvider.AddParameter("@sDisplayName", EDataType.VarChar, 40, sDisplayName);
                databaseProvider.AddParameter("@sDescription", EDataType.VarChar, 100, sDescription);
                databaseProvider.AddParameter("@guidSystem", EDataType.Guid, 100, systemGuid);
                databaseProvider.AddParameter("@bXmlAsString", EDataType.Boolean, 2, bXmlAsString);
                databaseProvider.AddParameter("@intPropperObjs", EDataType.Int, 4, intPropperObjs);
                databaseProvider.AddParameter("@iInterfaceType", EDataType.Int, 4, iInterfaceType);
                databaseProvider.AddParameter("@WSType", EDataType.Int, 4, WSType);
                databaseProvider.AddParameter("@ContentType", EDataType.VarChar, 60, ContentType);
                databaseProvider.AddParameter("@iId", EDataType.Int, 4, iId);

                // The UPDATE's result is not read, so true is returned even when no row has iId.
                databaseProvider.RunQuery(sql);
                return true;
            }
            finally
            {
                databaseProvider.Dispose();
                databaseProvider = null;
            }
        }

        /// <summary>
        /// Deletes an interface and its instances, clearing TASKEVENT rows that refer to each
        /// instance first. Children are removed before the rows they reference. Any exception is
        /// passed on to the caller, and the steps are not run inside one transaction.
        /// </summary>
        public void deleteInterfaceMD(int iId)
        {
            string sql;
            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            try
            {
                // Instance ids are collected first, since TASKEVENT rows are keyed by instance
                // rather than by interface.
                sql = "SELECT idInterfaceInstance FROM BAINTERFACEINSTANCE WHERE idInterface = @iId ";
                databaseProvider.AddParameter("@iId", EDataType.Int, 4, iId);

                DataSet DsOut = databaseProvider.RunQuery(sql, "INTERFACEINSTANCE");

                foreach (DataRow dr in DsOut.Tables[0].Rows)
                {
                    // Convert.ToInt32 accepts whatever numeric type the driver returns for the id
                    // column.
                    int iIdInterfaceInstance = Convert.ToInt32(dr["idInterfaceInstance"]);

                    // @iId is rebound to each instance id before its DELETE runs; with instances 3
                    // and 4 the loop issues two deletes, and none when the interface has no
                    // instances.
                    sql = "DELETE FROM TASKEVENT WHERE idInterfaceInstance = @iId ";
                    databaseProvider.AddParameter("@iId", EDataType.Int, 4, iIdInterfaceInstance);
                    databaseProvider.RunQuery(sql);
                }

                sql = "DELETE FROM BAINTERFACEINSTANCE WHERE idInterface = @iId ";
                // @iId is bound back to the interface id here, since inside the loop it was last
                // bound to an instance id.
                databaseProvider.AddParameter("@iId", EDataType.Int, 4, iId);
                databaseProvider.RunQuery(sql);

                sql = "DELETE FROM BAINTERFACE WHERE idInterface = @iId ";
                databaseProvider.AddParameter("@iId", EDataType.Int, 4, iId);
                databaseProvider.RunQuery(sql);
            }
            finally
            {
                databaseProvider.Dispose();
                databaseProvider = null;
            }
        }

        /// <summary>
        /// Copies an existing instance: the new instance row is built from interfaceInstance
        /// itself, while the parameters, schemas, stylesheets and error handlers come from the
        /// stored data loaded for interfaceInstance.Id. The instance is inserted first because
        /// every parameter row needs its new id. Each insert uses its own provider, so rows written
        /// before a failure stay written.
        /// </summary>
        public int DuplicateButtonInterfaceInstance(InterfaceInstance interfaceInstance, Guid idForm)
        {
            CInterfacesManager expManager = new CInterfacesManager();
            CInterfaceInstance oData = new CInterfaceInstance();
            // Only InterfaceParams of the loaded data is used below; the new instance row is built
            // from the argument.
            oData = expManager.getInterfaceInstanceData(interfaceInstance.Id, false);

            // Insert interface instance
            int idInterfaceInstance = this.CreateInterfaceInstance(interfaceInstance);

            // Insert interface params
            this.CreateInterfaceParams(oData.InterfaceParams, idInterfaceInstance);

            return idInterfaceInstance;
        }

        /// <summary>
        /// Inserts one BAINTERFACEINSTANCE row from the object and returns its identity;
        /// idTransition is written by a second statement afterwards.
        /// </summary>
        private int CreateInterfaceInstance(InterfaceInstance interfaceInstance)
        {
            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            String strSql;
            int idInterfaceInstance;

            try
            {
                strSql = "INSERT INTO BAINTERFACEINSTANCE (intInstName, intInstDisplayName, idInterface, intInstSaveResponse, BAAction, idTask, OutputMapping, InputMapping, WSDL, RESTServiceURL, QueryParamsMapping, OutputCustomTable, InputCustomTable) VALUES " +
                         "(@intInstName, @intInstDisplayName, @idInterface, @intInstSaveResponse, @BAAction, @idTask, @OutputMapping, @InputMapping, @WSDL, @RESTServiceURL, @QueryParamsMapping, @OutputCustomTable, @InputCustomTable)";

                databaseProvider.AddParameter("@intInstName", EDataType.VarChar, 26, interfaceInstance.Name);
                databaseProvider.AddParameter("@intInstDisplayName", EDataType.VarChar, 40, interfaceInstance.DisplayName);
                databaseProvider.AddParameter("@idInterface", EDataType.Int, 0, interfaceInstance.IdInterface);
                databaseProvider.AddParameter("@intInstSaveResponse", EDataType.Int, 0, false);
                // BAAction is nullable and read with .Value, so a missing action throws
                // InvalidOperationException before any SQL runs.
                databaseProvider.AddParameter("@BAAction", EDataType.Int, 0, interfaceInstance.BAAction.Value);

                // The extra bool argument is true exactly when the value is missing; the same
                // pattern is used for each byte array below.
                databaseProvider.AddParameter("@idTask", EDataType.Int, 0, !interfaceInstance.IdTask.HasValue, interfaceInstance.IdTask);
                // Size is the array length, or 1 when the array is null or empty: a 250-byte
                // mapping is bound with size 250, an empty one with size 1.
                databaseProvider.AddParameter("@OutputMapping", EDataType.Image, interfaceInstance.OutputMapping == null ? 1 : (interfaceInstance.OutputMapping.Length > 0 ? interfaceInstance.OutputMapping.Length : 1),
                    interfaceInstance.OutputMapping == null, interfaceInstance.OutputMapping);
                databaseProvider.AddParameter("@InputMapping", EDataType.Image, interfaceInstance.InputMapping == null ? 1 : (interfaceInstance.InputMapping.Length > 0 ? interfaceInstance.InputMapping.Length : 1),
                    interfaceInstance.InputMapping == null, interfaceInstance.InputMapping);
                databaseProvider.AddParameter("@WSDL", EDataType.Image, interfaceInstance.WSDL == null ? 1 : (interfaceInstance.WSDL.Length > 0 ? interfaceInstance.WSDL.Length : 1),
                    interfaceInstance.WSDL == null, interfaceInstance.WSDL);
                // A null URL is sent as DBNull.Value; the cast to object gives both branches of
                // the conditional one type.
                databaseProvider.AddParameter("@RESTServiceURL", EDataType.VarChar, 2000
                                             , (interfaceInstance.RESTServiceURL != null) ? interfaceInstance.RESTServiceURL : (object)DBNull.Value);

                databaseProvider.AddParameter("@QueryParamsMapping", EDataType.Image, interfaceInstance.QueryParamsMapping == null ? 1 : (interfaceInstance.QueryParamsMapping.Length > 0 ? interfaceInstance.QueryParamsMapping.Length : 1),
                    interfaceInstance.QueryParamsMapping == null, interfaceInstance.QueryParamsMapping);
                databaseProvider.AddParameter("@OutputCustomTable", EDataType.Image, interfaceInstance.OutputCustomTable == null ? 1 : (interfaceInstance.OutputCustomTable.Length > 0 ? interfaceInstance.OutputCustomTable.Length : 1),
                    interfaceInstance.OutputCustomTable == null, interfaceInstance.OutputCustomTable);
                databaseProvider.AddParameter("@InputCustomTable", EDataType.Image, interfaceInstance.InputCustomTable == null ? 1 : (interfaceInstance.InputCustomTable.Length > 0 ? interfaceInstance.InputCustomTable.Length : 1),
                    interfaceInstance.InputCustomTable == null, interfaceInstance.InputCustomTable);

                // The new identity is needed both as the return value and for the idTransition
                // update just below.
                idInterfaceInstance = databaseProvider.RunInsertIdentity(strSql, new AppTableIdentity("BAInterfaceInstance", "idInterfaceInstance"));
                if (interfaceInstance.IdTransition > 0)
	            {
		            // Runs only for a positive transition id; zero or a negative value leaves the
		            // column as the insert left it. Both values are integers formatted into the
		            // statement text.
		            strSql = string.Format("UPDATE BAINTERFACEINSTANCE SET idTransition = {0} WHERE idInterfaceInstance = {1}", interfaceInstance.IdTransition, idInterfaceInstance);
                    databaseProvider.RunQuery(strSql);
	            }
                
                return idInterfaceInstance;
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace; the finally block still disposes the
                // provider.
                throw;
            }
            finally
            {
                if (databaseProvider != null)
                {
                    databaseProvider.Dispose();
                    databaseProvider = null;
                }
            }
        }

        /// <summary>
        /// Copies each source parameter under the new instance id. For each one it may copy an
        /// output schema and stylesheet and an input stylesheet, then inserts the parameter, links
        /// the copied rows to it, and inserts its error handlers. A null array inserts nothing.
        /// </summary>
        private void CreateInterfaceParams(CInterfaceInstanceParam[] cInterfaceInstanceParams, int idInterfaceInstance)
        {
            int idEntitySchema = 0;
            int idEntitySchemaXslOut = 0;
            int idEntitySchemaXslIn = 0;
            string sql = string.Empty;
            int lastInsertedInterfaceParamId = 0;
            int idEnt = 0;
            Object idObj = null;

            if (cInterfaceInstanceParams != null)
            {
                foreach (CInterfaceInstanceParam param in cInterfaceInstanceParams)
                {
                    // Reset for every parameter so ids from the previous one are never linked to
                    // this one; zero means nothing was copied in the updates further down.
                    idEntitySchema = 0;
                    idEntitySchemaXslOut = 0;
                    idEntitySchemaXslIn = 0;
                    // A fresh provider for each parameter; it is disposed after the parameter
                    // insert, and each error handler later gets a provider of its own.
                    IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                    // Obtain the xml schema and the xsl stylesheets to insert in table entityschema
                    if (!PrireNor.Defs.UtilServer.IsEmptyDB(param.OutputSchema))
                    {
                        // Obtain idEnt from the sent idInterfaceParams in param.ID
                        try
                        {
                            // param.Id still holds the source parameter's id here and is
                            // overwritten only after the insert, so these lookups have to come
                            // first. Any failure in this block is swallowed, and the parameter is
                            // still inserted without output links.
                            sql = "SELECT ENTITYSCHEMA.IdEnt FROM ENTITYSCHEMA JOIN BAINTERFACEPARAMS ON ENTITYSCHEMA.idEntitySchema = BAINTERFACEPARAMS.idEntitySchema "
                                    + "WHERE BAINTERFACEPARAMS.idInterfaceParams = " + param.Id;
                            idObj = databaseProvider.RunQueryScalar(sql);

                            // When the scalar is null, no output schema or stylesheet is copied
                            // for this parameter.
                            if (idObj != null)
                            {
                                idEnt = Convert.ToInt32(idObj);

                                // Insert in table entityschema xsd file
                                idEntitySchema = CreateXSD(param.OutputSchema, idEnt, param.Name);

                                // Insert in table entityschemaxsl xsl file
                                if (!PrireNor.Defs.UtilServer.IsEmptyDB(param.OutputXSL))
                                {
                                    // The output stylesheet is stored with direction 2, and the
                                    // input one below with 1. If this call throws after CreateXSD
                                    // succeeded, idEntitySchema keeps its new value, so the
                                    // parameter is linked to the new schema but not to a
                                    // stylesheet.
                                    idEntitySchemaXslOut = CreateXSL(param.OutputXSL, idEntitySchema, param.Name, 2);
                                }
                            }
                        }
                        catch
                        {
                            // Just catch error. No Exception thrown
                        }
                    }

                    // This block has no try, so a failure here propagates and the parameter is not
                    // inserted. When an output schema was already copied, the input stylesheet is
                    // stored under it; otherwise an empty schema is made here and the parameter is
                    // linked to that one.
                    if (!PrireNor.Defs.UtilServer.IsEmptyDB(param.InputXSL))
                    {
                        // Obtain idEnt from the sent idInterfaceParams in param.ID
                        sql = "SELECT ENTITYSCHEMA.IdEnt FROM ENTITYSCHEMA JOIN BAINTERFACEPARAMS ON ENTITYSCHEMA.idEntitySchema = BAINTERFACEPARAMS.idEntitySchema "
                                + "WHERE BAINTERFACEPARAMS.idInterfaceParams = " + param.Id;
                        // Looked up again because idObj is set above only when the parameter has
                        // an output schema.
                        idObj = databaseProvider.RunQueryScalar(sql);

                        if (idObj != null)
                        {
                            idEnt = Convert.ToInt32(idObj);

                            // Insert in table entityschema empty xml
                            if (idEntitySchema == 0)
                            {
                                // An empty string encodes to zero bytes, which CreateXSD binds
                                // with size 1.
                                idEntitySchema = CreateXSD(string.Empty, idEnt, param.Name);
                            }

                            // Insert in table entityschemaxsl xsl file
                            idEntitySchemaXslIn = CreateXSL(param.InputXSL, idEntitySchema, param.Name, 1);
                        }
                    }

                    try
                    {
                        // Schema and stylesheet ids are not part of this insert; separate updates
                        // set them once the new parameter id is known.
                        sql = "INSERT INTO BAINTERFACEPARAMS (idInterfaceInstance, paramName, ParamType, entityOutputXPath, " +
                            " entityInputXPath, BAParamDirection, defaultValue, " +
                            " inputSchema) VALUES (@idInterfaceInstance, @paramName, @ParamType, @entityOutputXPath, " +
                            " @entityInputXPath, @BAParamDirection, @defaultValue, " +
                            " @inputSchema)";

                        databaseProvider.AddParameter("@idInterfaceInstance", EDataType.Int, 0, idInterfaceInstance);
                        databaseProvider.AddParameter("@paramName", EDataType.VarChar, 200, param.Name);
                        databaseProvider.AddParameter("@ParamType", EDataType.VarChar, 30, param.Type);
                        // Null strings are sent as empty strings, so these columns get empty text
                        // rather than NULL; the input XPath and default value are handled the same
                        // way.
                        if (param.OutputXPath != null)
                        {
                            databaseProvider.AddParameter("@entityOutputXPath", EDataType.VarChar, 600, param.OutputXPath);
                        }
                        else
                        {
                            databaseProvider.AddParameter("@entityOutputXPath", EDataType.VarChar, 600, string.Empty);
                        }
                        if (param.InputXPath != null)
                        {
                            databaseProvider.AddParameter("@entityInputXPath", EDataType.VarChar, 600, param.InputXPath);
                        }
                        else
                        {
                            databaseProvider.AddParameter("@entityInputXPath", EDataType.VarChar, 600, string.Empty);
                        }
                        if (param.DefaultValue != null)
                        {
                            databaseProvider.AddParameter("@defaultValue", EDataType.VarChar, 200, param.DefaultValue);
                        }
                        else
                        {
                            databaseProvider.AddParameter("@defaultValue", EDataType.VarChar, 200, string.Empty);
                        }

                        string sInputSchema = string.Empty;
                        if (param.InputSchema != null)
                        {
                            sInputSchema = param.InputSchema;
                        }
                        // Stored as UTF-8 bytes: an input schema of "<a/>" becomes 4 bytes bound
                        // with size 4, and a null or empty schema becomes a zero-length array
                        // bound with size 1.
                        byte[] data = System.Text.Encoding.UTF8.GetBytes(sInputSchema);
                        databaseProvider.AddParameter("@inputSchema", EDataType.Image, data.Length == 0 ? 1 : data.Length, data);

                        // The direction enum is cast to Int32 and stored as its numeric value.
                        databaseProvider.AddParameter("@BAParamDirection", EDataType.Int, 0, (Int32)param.Direction);

                        // The identity replaces param.Id on the caller's object. Assigning a
                        // member through the foreach variable compiles only when
                        // CInterfaceInstanceParam is a class, so the caller's array sees the new
                        // ids.
                        lastInsertedInterfaceParamId = databaseProvider.RunInsertIdentity(sql, new AppTableIdentity("BAInterfaceParams", "idInterfaceParams"));

                        // Assign the new id to interface param
                        param.Id = lastInsertedInterfaceParamId;

                        // Each link is written only when the matching copy was made; a zero id
                        // leaves that column as the insert left it.
                        if (idEntitySchema > 0)
                        {
                            sql = "UPDATE BAINTERFACEPARAMS SET idEntitySchema = @idSchema WHERE idInterfaceParams = @idInterfaceParams";
                            databaseProvider.AddParameter("@idSchema", EDataType.Int, 0, idEntitySchema);
                            databaseProvider.AddParameter("@idInterfaceParams", EDataType.Int, 0, lastInsertedInterfaceParamId);
                            databaseProvider.RunQuery(sql);
                        }

                        if (idEntitySchemaXslOut > 0)
                        {
                            sql = "UPDATE BAINTERFACEPARAMS SET idEntitySchemaXslOut = @idEntitySchemaXslOut WHERE idInterfaceParams = @idInterfaceParams " ;

                            databaseProvider.AddParameter("@idEntitySchemaXslOut", EDataType.Int, 0, idEntitySchemaXslOut);
                            databaseProvider.AddParameter("@idInterfaceParams", EDataType.Int, 0, lastInsertedInterfaceParamId);
                            databaseProvider.RunQuery(sql);
                        }

                        if (idEntitySchemaXslIn > 0)
                        {
                            sql = "UPDATE BAINTERFACEPARAMS SET idEntitySchemaXslIn = @idEntitySchemaXslIn WHERE idInterfaceParams = @idInterfaceParams";
                            databaseProvider.AddParameter("@idEntitySchemaXslIn", EDataType.Int, 0, idEntitySchemaXslIn);
                            databaseProvider.AddParameter("@idInterfaceParams", EDataType.Int, 0, lastInsertedInterfaceParamId);
                            databaseProvider.RunQuery(sql);
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        // The variable is disposed and cleared here, so the error loop below
                        // creates its own providers; lastInsertedInterfaceParamId carries the new
                        // parameter id into that loop.
                        if (databaseProvider != null)
                        {
                            databaseProvider.Dispose();
                            databaseProvider = null;
                        }
                    }

                    // Here manage the error handling
                    if (param.ErrorHandlers != null)
                    {
                        // Runs after the parameter insert so each error row can point at the new
                        // parameter id. A failing error insert propagates, leaving the parameter
                        // and any earlier error rows already written.
                        foreach (CInterfaceParamError error in param.ErrorHandlers)
                        {
                            try
                            {
                                databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                                sql = "INSERT INTO BAINTERFACEERROR (idInterfaceParams, errorName, xmlXPathToCheck, xmlXPathToDisplay, " +
                                        " BAOperator, ValueToCheck, BAAction) VALUES (@idInterfaceParams, @errorName, @xmlXPathToCheck, @xmlXPathToDisplay, " +
                                        " @BAOperator, @ValueToCheck, @BAAction)";

                                databaseProvider.AddParameter("@idInterfaceParams", EDataType.Int, 0, lastInsertedInterfaceParamId);
                                // errorName is always stored as an empty string; the source
                                // error's name is not copied.
                                databaseProvider.AddParameter("@errorName", EDataType.VarChar, 300, string.Empty);
                                if (error.XmlPathToCheck != null)
                                {
                                    databaseProvider.AddParameter("@xmlXPathToCheck", EDataType.VarChar, 600, error.XmlPathToCheck);
                                }
                                else
                                {
                                    databaseProvider.AddParameter("@xmlXPathToCheck", EDataType.VarChar, 600, string.Empty);
                                }
                                if (error.XmlPathToDisplay != null)
                                {
                                    databaseProvider.AddParameter("@xmlXPathToDisplay", EDataType.VarChar, 600, error.XmlPathToDisplay);
                                }
                                else
                                {
                                    databaseProvider.AddParameter("@xmlXPathToDisplay", EDataType.VarChar, 600, string.Empty);
                                }
                                // Operator and action enums are stored as their integer values;
                                // null XPath and value strings become empty strings, as for
                                // parameters.
                                databaseProvider.AddParameter("@BAOperator", EDataType.Int, 0, (Int32)error.Operator);
                                if (error.ValueToCheck != null)
                                {
                                    databaseProvider.AddParameter("@ValueToCheck", EDataType.VarChar, 100, error.ValueToCheck);
                                }
                                else
                                {
                                    databaseProvider.AddParameter("@ValueToCheck", EDataType.VarChar, 100, string.Empty);
                                }
                                databaseProvider.AddParameter("@BAAction", EDataType.Int, 0, (Int32)error.Action);

                                // The new id is written back to the caller's error object and used
                                // as the key for the transition update.
                                int iErrorId = databaseProvider.RunInsertIdentity(sql, new AppTableIdentity("BAInterfaceError" , "idInterfaceError"));

                                error.Id = iErrorId;

                                if (error.TransitionId > 0)
                                {
                                    // The transition update runs on a fresh provider: the one used
                                    // for the insert is disposed first, and the finally block
                                    // disposes the new one.
                                    databaseProvider.Dispose();
                                    databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                                    sql = "UPDATE BAINTERFACEERROR SET idTransition = @idTransition WHERE idInterfaceError = @idInterfaceError";
                                    databaseProvider.AddParameter("@idTransition", EDataType.Int, 0, error.TransitionId);
                                    databaseProvider.AddParameter("@idInterfaceError", EDataType.Int, 0, iErrorId);
                                    databaseProvider.RunQuery(sql);

                                }
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                            finally
                            {
                                if (databaseProvider != null)
                                {
                                    databaseProvider.Dispose();
                                    databaseProvider = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one ENTITYSCHEMA row for entity idEnt named sName, with an empty description and
        /// entSchDefault false, and returns its identity. A null xsd makes Encoding.UTF8.GetBytes
        /// throw ArgumentNullException before the insert.
        /// </summary>
        private int CreateXSD(string xsd, int idEnt, string sName)
        {
            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string sql = string.Empty;

            try
            {
                // The ? markers are positional, so the AddParameter calls must stay in the column
                // order idEnt, entSchName, entSchDescription, entSchXml, entSchDefault; the @
                // names do not reorder them.
                sql = "INSERT INTO ENTITYSCHEMA (idEnt, entSchName, entSchDescription, entSchXml, entSchDefault) " +
                      "VALUES (?, ?, ?, ?, ?)";

                databaseProvider.AddParameter("@idEnt", EDataType.Int, 4, idEnt);
                databaseProvider.AddParameter("@entSchName", EDataType.VarChar, 26, sName);
                databaseProvider.AddParameter("@entSchDescription", EDataType.VarChar, 100, string.Empty);
                byte[] data = System.Text.Encoding.UTF8.GetBytes(xsd);
                // An empty text is bound with size 1, as the parameter copy does for input
                // schemas.
                databaseProvider.AddParameter("@entSchXml", EDataType.Image, data.Length == 0 ? 1 : data.Length, data);
                databaseProvider.AddParameter("@entSchDefault", EDataType.Boolean, 1, false);
                return databaseProvider.RunInsertIdentity(sql, new AppTableIdentity("EntitySchema", "idEntitySchema"));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (databaseProvider != null)
                {
                    databaseProvider.Dispose();
                    databaseProvider = null;
                }
            }
        }

        /// <summary>
        /// Inserts one ENTITYSCHEMAXSL row under schema idXSD and returns its identity. Callers in
        /// this class pass iDirection 2 for an output stylesheet and 1 for an input one, bound as a
        /// TinyInt of size 1.
        /// </summary>
        private int CreateXSL(string xsl, int idXSD, string sName, int iDirection)
        {
            IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            try
            {
                // Positional ? markers again, so the five AddParameter calls below must keep the
                // column order.
                string sql = "INSERT INTO ENTITYSCHEMAXSL (idEntitySchema, xslName, xslDescription, xslFile, xslDirection) " +
                    "VALUES (?, ?, ?, ?, ?)";

                databaseProvider.AddParameter("@idEntitySchema", EDataType.Int, 4, idXSD);
                databaseProvider.AddParameter("@xslName", EDataType.VarChar, 26, sName);
                databaseProvider.AddParameter("@xslDescription", EDataType.VarChar, 100, string.Empty);
                // The stylesheet is stored as UTF-8 bytes; a null xsl would make GetBytes throw
                // ArgumentNullException.
                byte[] data = System.Text.Encoding.UTF8.GetBytes(xsl);
                databaseProvider.AddParameter("@xslFile", EDataType.Image, data.Length == 0 ? 1 : data.Length, data);
                databaseProvider.AddParameter("@xslDirection", EDataType.TinyInt, 1, iDirection);
                return databaseProvider.RunInsertIdentity(sql, new AppTableIdentity("EntitySchemaXsl", "idEntitySchemaXsl"));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (databaseProvider != null)
                {
                    databaseProvider.Dispose();
                    databaseProvider = null;
                }
            }
        }
    }
}
