/*
 * Manages entity metadata rows in the ENTITY table and the extra columns and constraints that an
 * entity table needs when it holds parameter data. AddEntityMetadata and UpdateEntityMetadata
 * write the ENTITY row and then refresh dictionary values for the entity's source; the update also
 * runs a table-renaming command before it writes the row. IsValidTypeChange queries facts and
 * attributes that link the entity to others, and it throws with a listing of them when a type
 * change would conflict. The add methods create three nullable columns named from a prefix plus
 * the entity source, then set defaults, fill nulls, make the columns NOT NULL and add guid checks
 * and keys; the remove methods drop the constraints before dropping the same columns. Each public
 * or internal method gets its own provider and disposes it in a finally block, so a nested call to
 * another such method runs on a separate provider.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Prirenor.DA;
using Prirenor.DA.Defs;

using PrireNor.EntityManager.DA;
using PrireNor.Defs;
using Prirenor.DA.AppTablesSchema;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Interfaces.Entities;
using Prirenor.DataServices;
using Prirenor.UtilCommon;

namespace PrireNor.EntityManager.DA
{
    public partial class CEntityDA : IDisposable
    {
        #region Entity support
        /// <summary>
        /// Adds an entity into the UEM schema
        /// </summary>
        /// <param name="sName"></param>
        /// <param name="sDescription"></param>
        /// <returns></returns>
        public static int AddEntityMetadata(
            int extend,
            string sName,
            string sDisplayName, string sDescription,
            EntityType eType,
            string sSource, EntitySourceType eSourceType,
            string sSurrogateKey,
            int idParentEntity,
            string sDisplayAttrib,
            bool bAdministrable, EntityContentType eContentType,
            bool bLogged, int formsVersion, Guid guidEntity)
        {
            // The provider is local to this call and is disposed in the finally block whether the
            // insert succeeds or throws, including when the missing-identity exception below is
            // thrown.
            IDataProvider m_oDataProvider = getDataProvider();

            try
            {
                string sSQL = "INSERT INTO ENTITY " +
                                " (entName, entDisplayName, entDescription,  " +
                                "  entType, entSrc, entSrcType,  " +
                                "  entSurrogateKey, idParentEnt,  " +
                                "  entDisplayAttrib, entAdministrable, entContentType,  " +
                                "  entLogged, guidEnt, formsVersion, extend) " +
                                "VALUES " +
                                " (@entName, @entDisplayName, @entDescription,  " +
                                "  @entType, @entSrc, @entSrcType,  " +
                                "  @entSurrogateKey, @idParentEnt,  " +
                                "  @entDisplayAttrib, @entAdministrable, @entContentType,  " +
                                "  @entLogged, @guidEnt, @formsVersion,@extend )";

                m_oDataProvider.AddParameter("@entName", EDataType.NVarChar, 80, sName);
                // The flag argument is true when the display name is empty; the same pattern is
                // used for the description and display attribute. Length is read directly, so
                // these three strings must not be null.
                m_oDataProvider.AddParameter("@entDisplayName", EDataType.NVarChar, 80, !(sDisplayName.Length > 0), sDisplayName);
                m_oDataProvider.AddParameter("@entDescription", EDataType.NVarChar, 4000, !(sDescription.Length > 0), sDescription);

                m_oDataProvider.AddParameter("@entType", EDataType.Int, 4, (int)eType);
                m_oDataProvider.AddParameter("@entSrc", EDataType.NVarChar, 80, sSource);
                m_oDataProvider.AddParameter("@entSrcType", EDataType.Int, 4, (int)eSourceType);

                m_oDataProvider.AddParameter("@entSurrogateKey", EDataType.NVarChar, 80, sSurrogateKey);
                // A parent id of zero or less sets the flag, so callers can pass 0 or -1 to mean
                // no parent entity.
                m_oDataProvider.AddParameter("@idParentEnt", EDataType.Int, 4, (idParentEntity <= 0), idParentEntity);

                m_oDataProvider.AddParameter("@entDisplayAttrib", EDataType.NVarChar, 80, !(sDisplayAttrib.Length > 0), sDisplayAttrib);
                m_oDataProvider.AddParameter("@entAdministrable", EDataType.Boolean, 4, bAdministrable);
                m_oDataProvider.AddParameter("@entContentType", EDataType.Int, 4, (int)eContentType);
                m_oDataProvider.AddParameter("@entLogged", EDataType.Boolean, 4, bLogged);
                m_oDataProvider.AddParameter("@guidEnt", EDataType.Guid, 4, guidEntity);
                m_oDataProvider.AddParameter("@formsVersion", EDataType.Int, 4, formsVersion);
                m_oDataProvider.AddParameter("@extend", EDataType.Int, 4, extend);

                // The insert returns the identity of the new row, read from the idEnt column of
                // the Entity table.
                int id = m_oDataProvider.RunInsertIdentity(sSQL, new AppTableIdentity("Entity", "idEnt"));

                // Only a positive id counts as success; zero or a negative value falls through to
                // the exception below.
                if (id > 0)
                {
                    // Dictionary values are refreshed for the new source only after the row
                    // exists, because they are keyed by the new id.
                    UpdateDictionaryValues(sSource, id);

                    return id;
                }

                throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityAddedButIdIsUnknown,
                    CResources.GetResourceString("CEntityDA_IdentityUnknown", "CEntityDA - Row Inserted, but identity value is unknown."));

            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }


        /// <summary>
        /// Updates the enitity data from the UEM schema
        /// </summary>
        /// <returns></returns>
        internal static bool UpdateEntityMetadata(int extend, int idEntity,
            string sOldName, string sNewName,
            string sDisplayName, string sDescription,
            EntityType eOldType, EntityType eNewType,
            EntitySourceType oldSourceType, EntitySourceType newSourceType,
            string sOldSource, string sNewSource,
            string sOldEntityKeySource, string sNewEntityKeySource,
            string sOldSurrogateKey, string sNewSurrogateKey,
            int idParentEntity, string sDisplayAttrib,
            bool bAdministrable, EntityContentType eContentType,
            bool bLogged)
        {
            IDataProvider provider = getDataProvider();

            try
            {
                // The name check compares upper-cased names on both sides, so it is
                // case-insensitive.
                provider.AddParameter("@entityName", sNewName.ToUpper());
                int iCount = Convert.ToInt32(provider.RunQueryScalar("SELECT COUNT(*) FROM ENTITY WHERE upper(entName) = @entityName "));
                // The clear removes @entityName so that it is not sent with the parameters for the
                // UPDATE built below.
                provider.Parameters.Clear();

                // The check is skipped when the name is unchanged, because the count then includes
                // this entity's own row. A change of case only, such as Customer to customer,
                // still counts as a change here, and the count then includes this entity's own
                // row, so it is rejected.
                if (sOldName != sNewName && iCount > 0)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.NameUsedAlready,
                        CResources.GetResourceString("CEntityDA_EntityExists", "CEntityDA - An entity with this name already exists."));

                // Any type change into or out of Application is refused; changes between the other
                // types go on to the renamer.
                if (eOldType != eNewType)
                    if (eNewType == EntityType.Application || eOldType == EntityType.Application)
                    {
                        throw new CEntityManagerException(BaseApplicationException.ENumberError.TableTypeChangeIsForbidden,
                            String.Format(CResources.GetResourceString("CEntityDA_ChangeType", "CEntityManager: table {0} - Changing type to Application entity is forbidden."), sNewSource));
                    }

                // An empty surrogate key is replaced by "id" plus the old source, so an old source
                // of Customer gives idCustomer, even if the source is being renamed.
                if (UtilCommons.IsEmpty(sNewSurrogateKey))
                    sNewSurrogateKey = "id" + sOldSource;

                // The source types are reduced to external-or-not flags for the renamer; the
                // UPDATE below writes no source-type column.
                bool wasExternal = oldSourceType == EntitySourceType.ExternalSource;
                bool isExternal = newSourceType == EntitySourceType.ExternalSource;

                // The tables are renamed and default columns are created before the ENTITY row is
                // updated, so if this step throws, the metadata row keeps its old values.
                var renamerTables = new RenameEntityTablesAndCreateDefaultColumnsCommand(new DatabaseServices());
                renamerTables.Execute(provider, eOldType, eNewType, sOldSource, sNewSource, sOldEntityKeySource, sNewEntityKeySource, sOldSurrogateKey, sNewSurrogateKey, wasExternal, isExternal);

                // The statement rewrites every editable column of the row found by idEnt; the GUID
                // and forms version set at insert time are not part of it.
                string sSQL = "UPDATE ENTITY SET entName = @entName, entDisplayName = @entDisplayName, entDescription = @entDescription,  "
                            + "entType = @entType, entSrc = @entSrc,  entSurrogateKey = @entSurrogateKey,  idParentEnt = @idParentEnt, entDisplayAttrib = @entDisplayAttrib, entLogged = @entLogged,  "
                            + " entAdministrable = @entAdministrable, entContentType = @entContentType, entEKSrc = @entEKSrc "
                            + ", extend = @extend "
                            + " WHERE idEnt = @idEnt";


                provider.AddParameter("@entName", EDataType.NVarChar, 80, !(sNewName.Length > 0), sNewName);
                provider.AddParameter("@entDisplayName", EDataType.NVarChar, 80, !(sDisplayName.Length > 0), sDisplayName);
                provider.AddParameter("@entDescription", EDataType.NVarChar, 4000, !(sDescription.Length > 0), sDescription);

                provider.AddParameter("@entType", EDataType.Int, 4, (int)eNewType);
                provider.AddParameter("@entSrc", EDataType.NVarChar, 80, sNewSource);
                provider.AddParameter("@entSurrogateKey", EDataType.NVarChar, 80, sNewSurrogateKey);
                provider.AddParameter("@idParentEnt", EDataType.Int, 4, (idParentEntity <= 0), idParentEntity);

                provider.AddParameter("@entDisplayAttrib", EDataType.NVarChar, 80, !(sDisplayAttrib.Length > 0), sDisplayAttrib);

                provider.AddParameter("@entLogged", EDataType.Boolean, 4, bLogged);
                provider.AddParameter("@entAdministrable", EDataType.Boolean, 4, bAdministrable);
                provider.AddParameter("@entContentType", EDataType.Int, 4, (int)eContentType);
                // The entity key source uses IsNullOrEmpty, so unlike the other strings it may be
                // null.
                provider.AddParameter("@entEKSrc", EDataType.NVarChar, 80, string.IsNullOrEmpty(sNewEntityKeySource), sNewEntityKeySource);

                provider.AddParameter("@idEnt", EDataType.Int, 4, idEntity);
                provider.AddParameter("@extend", EDataType.Int, 4, extend);

                provider.RunQuery(sSQL);

                // Dictionary values are refreshed under the new source name. The method either
                // returns true or throws; it never returns false.
                UpdateDictionaryValues(sNewSource, idEntity);
                return true;
            }
            finally
            {
                DisposeDataProvider(provider);
            }
        }



        /// <summary>
        /// Check if changing entity type won't affect dependent entity attribs and facts
        /// </summary>
        /// <param name="iIdEnt"></param>
        /// <param name="eNewType"></param>
        /// <returns></returns>
        public static bool IsValidTypeChange(int iIdEnt, EntityType eNewType)
        {
            // found, dSet and msgFormat are declared outside the try block because the message is
            // built after the provider has been disposed.
            var provider = getDataProvider();
            var found = false;
            DataSet dSet = null;
            string msgFormat = null;

            try
            {
                string sql;
                // Only Parameter, Master and Application targets are checked; for any other new
                // type no query runs and the method returns true.
                if (eNewType == EntityType.Parameter)
                {
                    // Each query runs only if the previous one found nothing, so a thrown message
                    // lists conflicts from a single source, either facts or attributes.
                    if (!found)
                    {
                        // The query finds facts of relation type 1 whose right side is this entity
                        // and whose left entity has type 0 or 1. Each row carries the left
                        // entity's id and name plus the fact's id and name as idRel and relName.
                        sql = String.Join(" \n",
                            "select el.idEnt, el.entName, f.idFact idRel, f.factName relName",
                            "from fact f, entity el, entity er",
                            "where f.idFactRelationType = 1 and f.idRightEntity = er.idEnt  and  f.idLeftEntity = el.idEnt  and",
                            "	el.entType in (0,1)  and  er.idEnt = {0}");
                        // iIdEnt is an int, so only its digits are formatted into the text.
                        sql = String.Format(sql, iIdEnt);
                        dSet = provider.RunQuery(sql, "tmp");

                        found = dSet.Tables[0].Rows.Count > 0;
                        // msgFormat is set together with the query, so it always matches the rows
                        // that set found. {0} is the fact id, {1} the other entity's id, {2} the
                        // fact name and {3} the other entity's name, filled in that order below.
                        msgFormat = CResources.GetResourceString("CEntityDA_CannotChangeTypeToParamByFact", "Cannot change entity type to Parameter because Fact '{2}' (Id {0}) relates it as Child with Master entity '{3}' (Id {1})");
                    }
                    if (!found)
                    {
                        // The query finds attributes owned by this entity whose related entity has
                        // type 0 or 1.
                        sql = String.Join(" \n",
                            "select el.idEnt, el.entName, a.idAttrib idRel, a.attribName relName",
                            "from attrib a, entity el, entity er",
                            "where er.idEnt = {0}  and  a.idEnt = er.idEnt  and  a.idEntRelated = el.idEnt  and",
                            "	el.entType in (0,1)");
                        sql = String.Format(sql, iIdEnt);
                        dSet = provider.RunQuery(sql, "tmp");

                        found = dSet.Tables[0].Rows.Count > 0;
                        msgFormat = CResources.GetResourceString("CEntityDA_CannotChangeTypeToParamByAttrib", "Cannot change entity type to Parameter because Attribute '{2}' (Id {0}) relates it as Child with Master entity '{3}' (Id {1})");
                    }
                }
                else if (eNewType == EntityType.Master || eNewType == EntityType.Application)
                {
                    if (!found)
                    {
                        // The query mirrors the Parameter fact check in the other direction: facts
                        // of relation type 1 where this entity is on the left and the right entity
                        // has type 2.
                        sql = String.Join(" \n",
                            "select er.idEnt, er.entName, f.idFact idRel, f.factName relName",
                            "from fact f, entity el, entity er",
                            "where f.idFactRelationType = 1 and f.idRightEntity = er.idEnt  and  f.idLeftEntity = el.idEnt  and",
                            "	er.entType in (2)  and  el.idEnt = {0}");
                        sql = String.Format(sql, iIdEnt);
                        dSet = provider.RunQuery(sql, "tmp");

                        found = dSet.Tables[0].Rows.Count > 0;
                        msgFormat = CResources.GetResourceString("CEntityDA_CannotChangeTypeToMasterByFact", "Cannot change entity type to Master because Fact '{2}' (Id {0}) relates it as Parent with Parameter entity '{3}' (Id {1})");
                    }
                    if (!found)
                    {
                        // The query finds attributes owned by any entity of type 2 that relate to
                        // this entity.
                        sql = String.Join(" \n",
                            "select er.idEnt, er.entName, a.idAttrib idRel, a.attribName relName",
                            "from attrib a, entity el, entity er",
                            "where el.idEnt = {0}  and  a.idEnt = er.idEnt  and  a.idEntRelated = el.idEnt  and",
                            "	er.entType in (2)");
                        sql = String.Format(sql, iIdEnt);
                        dSet = provider.RunQuery(sql, "tmp");

                        found = dSet.Tables[0].Rows.Count > 0;
                        msgFormat = CResources.GetResourceString("CEntityDA_CannotChangeTypeToMasterByAttrib", "Cannot change entity type to Master because Attribute '{2}' (Id {0}) relates it as Parent with Parameter entity '{3}' (Id {1})");
                    }
                }
            }
            finally
            {
                DisposeDataProvider(provider);
            }

            {
                // The DataSet is an in-memory copy, so its rows can still be read after the
                // provider is disposed.
                var msg = String.Empty;
                if (found)
                {
                    // Each conflicting row adds one line, and lines are separated by "\n". For
                    // example, two fact rows give two formatted sentences joined by a newline.
                    foreach (DataRow row in dSet.Tables[0].Rows)
                    {
                        if (msg.Length > 0)
                            msg += "\n";
                        msg += String.Format(msgFormat, row["idRel"], row["idEnt"], row["relName"], row["entName"]);
                    }
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.IllegalEntityTypeChange, msg);
                }
                // found is always false here, so the method returns true whenever it does not
                // throw.
                return !found;
            }
        }

        /// <summary>
        /// Adds guid, disabled and deployment columns to an entity table
        /// </summary>
        /// <param name="sTableName"></param>
        public static bool AddParameterColumnsToEntityTable(string sTableName, string sEntSource, string sSurrogateKey,
            bool isEntityKeyTable)
        {
            // This provider only adds the columns. The constraint step opens and disposes its own
            // provider, so the two steps do not share one.
            var m_oDataProvider = getDataProvider();

            try
            {
                // The columns must exist before the constraint step, because that step sets
                // defaults on them, fills them and alters them.
                AddParameterEntityColumns(sTableName, sEntSource, m_oDataProvider);
                AddParameterConstraintsToEntityTable(sTableName, sEntSource, sSurrogateKey, isEntityKeyTable);

                // The method returns true on success; any failure propagates as an exception, and
                // the columns already added stay in place.
                return true;
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Adds guid, disabled and deployment columns to an entity table when a master entity is Change to Parameter
        /// </summary>
        /// <param name="sTableName"></param>
        public static bool AddParameterColumnsToEntityTableWhenMasterEntityChangeToParameter(string sTableName, string sEntSource, string sSurrogateKey,
            bool isEntityKeyTable)
        {
            var m_oDataProvider = getDataProvider();

            try
            {
                // This path differs from AddParameterColumnsToEntityTable only in its final-entity
                // step, which fills nulls without creating a default constraint.
                AddParameterEntityColumns(sTableName, sEntSource, m_oDataProvider);
                AddParameterConstraintsToEntityTableWhenMasterEntityChangeToParameter(sTableName, sEntSource, sSurrogateKey, isEntityKeyTable);

                return true;
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Adds defaults and constraints to the entity table
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sEntSource"></param>
        public static void AddParameterConstraintsToEntityTable(string sTableName, string sEntSource, string sSurrogateKey, bool isEntityKeyTable)
        {
            var m_oDataProvider = getDataProvider();
            try
            {
                // Guid, disabled and deployment constraints are applied first, then the
                // final-entity column is handled.
                AddParameterContraintsColumns(sTableName, sEntSource, sSurrogateKey, m_oDataProvider);

                // The final-entity step looks up the entity by source, so it does nothing when no
                // entity has this source.
                addParameterFinalEntConstraints(m_oDataProvider, sTableName, sEntSource);
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Adds defaults and constraints to the entity table when the master entity change to parameter
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sEntSource"></param>
        public static void AddParameterConstraintsToEntityTableWhenMasterEntityChangeToParameter(string sTableName, string sEntSource, string sSurrogateKey, bool isEntityKeyTable)
        {
            var m_oDataProvider = getDataProvider();
            try
            {
                AddParameterContraintsColumns(sTableName, sEntSource, sSurrogateKey, m_oDataProvider);

                // This variant only fills null final-entity values; it adds no default constraint
                // for that column.
                addParameterFinalEntConstraintsWhenMasterEntityChangeToParameter(m_oDataProvider, sTableName, sEntSource);
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// All three columns are added as NULL so that tables with existing rows accept them; the
        /// constraint step later fills the rows and makes the columns NOT NULL. Each column name is
        /// a prefix joined to the entity source.
        /// </summary>
        private static void AddParameterEntityColumns(string sTableName, string sEntSource, IDataProvider m_oDataProvider)
        {
            // The SQL type comes from CDAUtil.GetDBType, so it matches the type that
            // addColumnNotNullConstraint restates later.
            string sSQL = string.Format("ALTER TABLE {0} ADD {1}{2} {3} NULL ",
                                            sTableName, GuidColumnPrefix, sEntSource, CDAUtil.GetDBType(EDataType.Guid));
            m_oDataProvider.RunQuery(sSQL);

            // Adding deleted column
            sSQL = string.Format("ALTER TABLE {0} ADD {1}{2} {3} NULL ",
                                            sTableName, DisabledColumnPrefix, sEntSource, CDAUtil.GetDBType(EDataType.Boolean));
            m_oDataProvider.RunQuery(sSQL);
            // Adding deployment column
            sSQL = string.Format("ALTER TABLE {0} ADD {1}{2} {3} NULL ",
                                            sTableName, DeploymentColumnPrefix, sEntSource, CDAUtil.GetDBType(EDataType.TinyInt));
            m_oDataProvider.RunQuery(sSQL);
        }

        private static void AddParameterContraintsColumns(string sTableName, string sEntSource, string sSurrogateKey, IDataProvider m_oDataProvider)
        {
            // Guid column
            addParameterGuidConstraints(m_oDataProvider, sTableName, sEntSource, sSurrogateKey);

            // Deleted column
            addParameterDisabledConstraints(m_oDataProvider, sTableName, sEntSource);

            // Deployment column
            addParameterDeploymentConstraints(m_oDataProvider, sTableName, sEntSource);

        }

        /// <summary>
        /// Adds and tunes constraints for the guid column
        /// </summary>
        /// <param name="m_oDataProvider"></param>
        /// <param name="sTableName"></param>
        /// <param name="sEntSource"></param>
        private static void addParameterGuidConstraints(IDataProvider m_oDataProvider, string sTableName, string sEntSource, string sSurrogateKey)
        {
            // The same name is used by every procedure in this method and by
            // RemoveParameterGuidConstraints, so the two stay paired.
            string sColumnName = GuidColumnPrefix + sEntSource;
            // Drop uk for the guid column
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sTableName);
            m_oDataProvider.AddParameter("sGuidColumnName", EDataType.NVarChar, 50, sColumnName);
            // Any existing unique key on the guid column is dropped before the column is filled
            // and altered; a new one is created at the end.
            m_oDataProvider.RunProc("spBA_DB_DropGuidUK");
            // Create default for the guid column
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sTableName);
            m_oDataProvider.AddParameter("sColumnName", EDataType.NVarChar, 50, sColumnName);
            // Each procedure call gets its own full set of parameters, added right before it.
            m_oDataProvider.RunProc("spBA_DB_CreateGuidDefault");
            // Update null default values to the guid column
            setNullValuesToDefault(m_oDataProvider, sTableName, sColumnName, "NEWID()");
            // Change Nullable guid column to not null column
            addColumnNotNullConstraint(m_oDataProvider, sTableName, sColumnName, EDataType.Guid);
            // Add check to format for the guid column
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sTableName);
            m_oDataProvider.AddParameter("sGuidColumnName", EDataType.NVarChar, 50, sColumnName);
            // The format check is added only after every row holds a NEWID() value and the column
            // is NOT NULL.
            m_oDataProvider.RunProc("spBA_DB_CreateGuidFormatCK");
            // uk for the guid column
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sTableName);
            m_oDataProvider.AddParameter("sGuidColumnName", EDataType.NVarChar, 50, sColumnName);
            m_oDataProvider.AddParameter("sIdColumnName", EDataType.NVarChar, 50, sSurrogateKey);
            // The unique key covers the guid column together with the surrogate key column passed
            // in, and it is created last, once all values are present.
            m_oDataProvider.RunProc("spBA_DB_CreateGuidUK");
        }

        /// <summary>
        /// Adds and tunes constraints for the deleted column
        /// </summary>
        /// <param name="m_oDataProvider"></param>
        /// <param name="sTableName"></param>
        /// <param name="sEntSource"></param>
        private static void addParameterDisabledConstraints(IDataProvider m_oDataProvider, string sTableName, string sEntSource)
        {
            // Create default to the deleted column                    
            string sColumnName = DisabledColumnPrefix + sEntSource;
            // The default is passed as the text "0", while the fill step uses the number 0; both
            // end up in SQL as 0.
            AddColumnDefaultConstraint(m_oDataProvider, sTableName, sColumnName, "0");
            // Update null default values to the deleted column
            setNullValuesToDefault(m_oDataProvider, sTableName, sColumnName, 0);
            // Change Nullable deleted column to not null column
            addColumnNotNullConstraint(m_oDataProvider, sTableName, sColumnName, EDataType.Boolean);
        }

        /// <summary>
        /// Adds and tunes constraints for the deployment column
        /// </summary>
        /// <param name="m_oDataProvider"></param>
        /// <param name="sTableName"></param>
        /// <param name="sEntSource"></param>
        private static void addParameterDeploymentConstraints(IDataProvider m_oDataProvider, string sTableName, string sEntSource)
        {
            // Create default to the deployment column                    
            string sColumnName = DeploymentColumnPrefix + sEntSource;
            // The deployment column follows the same default, fill and NOT NULL order as the
            // disabled column, but it is restated as TinyInt rather than Boolean.
            AddColumnDefaultConstraint(m_oDataProvider, sTableName, sColumnName, "0");
            // Update null default values to the deployment column
            setNullValuesToDefault(m_oDataProvider, sTableName, sColumnName, 0);
            // Change Nullable deployment column to not null column
            addColumnNotNullConstraint(m_oDataProvider, sTableName, sColumnName, EDataType.TinyInt);
        }

        private static void addParameterFinalEntConstraints(IDataProvider m_oDataProvider, string sTableName, string sEntSource)
        {
            // FinalEntColumnName is a fixed name, not built from the source, unlike the three
            // parameter columns.
            var sColumnName = FinalEntColumnName;

            // The entity is looked up in DataContext by source. If no match is found, the
            // final-entity column is left untouched.
            Prirenor.BusinessEntities.Entities.Entity entity = DataContext.Entities.GetEntityBySource(sEntSource);
            if (entity != null)
            {
                // The default is set before the fill, so rows added later also get this entity's
                // id.
                AddFinalEntIfIsNotPresent(m_oDataProvider, sTableName, sEntSource, sColumnName, entity);

                // Update null default values to the final ent column
                setNullValuesToDefault(m_oDataProvider, sTableName, sColumnName, entity.Id);
            }
        }

        /// <summary>
        /// This variant leaves out the default constraint and only fills nulls with the entity's
        /// id.
        /// </summary>
        private static void addParameterFinalEntConstraintsWhenMasterEntityChangeToParameter(IDataProvider m_oDataProvider, string sTableName, string sEntSource)
        {
            var sColumnName = FinalEntColumnName;

            // The lookup here is by source, as in addParameterFinalEntConstraints.
            Prirenor.BusinessEntities.Entities.Entity entity = DataContext.Entities.GetEntityBySource(sEntSource);
            if (entity != null)
            {
                // Update null default values to the final ent column
                setNullValuesToDefault(m_oDataProvider, sTableName, sColumnName, entity.Id);
            }
        }

        private static void AddFinalEntIfIsNotPresent(IDataProvider m_oDataProvider, string sTableName, string sEntSource, string sColumnName, Prirenor.BusinessEntities.Entities.Entity entity)
        {
            // The id is passed as text; for example, an id of 42 becomes the default value "42".
            AddColumnDefaultConstraint(m_oDataProvider, sTableName, sColumnName, entity.Id.ToString());
        }

        private static void AddColumnDefaultConstraint(IDataProvider m_oDataProvider, string sTableName, string sColumnName, string sDefaultValue)
        {
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sTableName);
            m_oDataProvider.AddParameter("sColumnName", EDataType.NVarChar, 80, sColumnName);
            // The default value parameter is declared with a length of ten characters.
            m_oDataProvider.AddParameter("sDefaultValue", EDataType.NVarChar, 10, sDefaultValue);
            m_oDataProvider.RunProc("spBA_DB_CreateColumnDefault");
        }

        private static void setNullValuesToDefault(IDataProvider m_oDataProvider, string sTableName, string sColumnName, object sDefaultValue)
        {
            // The value is placed into the SQL text unquoted, so it must be a literal or
            // expression. For example, table T, column C and value 0 give UPDATE T SET C = 0 WHERE
            // C IS NULL, and "NEWID()" becomes a per-row function call.
            string sSQL = string.Format("UPDATE {0} SET {1} = {2} WHERE {1} IS NULL", sTableName, sColumnName, sDefaultValue);
            m_oDataProvider.RunQuery(sSQL);
        }

        private static void addColumnNotNullConstraint(IDataProvider m_oDataProvider, string sTableName, string sColumnName, EDataType eDataType)
        {
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sTableName);
            m_oDataProvider.AddParameter("sColumnName", EDataType.NVarChar, 50, sColumnName);
            m_oDataProvider.AddParameter("sDataType", EDataType.NVarChar, 50, CDAUtil.GetDBType(eDataType));
            // Convert.ToInt32(false) is 0, so the procedure is asked to make the column NOT NULL;
            // this only succeeds once no nulls remain.
            m_oDataProvider.AddParameter("bNull", EDataType.Int, 1, Convert.ToInt32(false));
            m_oDataProvider.RunProc("spBA_DB_AlterColumn");
        }

        /// <summary>
        /// Set standard names to table constraints
        /// </summary>
        /// <param name="sTableName"></param>
        public static void SetStandardNamesToEntityTableConstraints(string sTableName)
        {
            var m_oDataProvider = getDataProvider();
            try
            {
                // Each of the three procedures gets its own table name and a print flag of 0, and
                // they run in order: primary key, NOT NULL names, then default names.
                m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sTableName);
                m_oDataProvider.AddParameter("bPrintMessages", EDataType.Int, 4, 0);
                m_oDataProvider.RunProc("spBA_DB_FixPKName");
                m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sTableName);
                m_oDataProvider.AddParameter("bPrintMessages", EDataType.Int, 4, 0);
                m_oDataProvider.RunProc("spBA_DB_FixTableNotNullNames");
                m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sTableName);
                m_oDataProvider.AddParameter("bPrintMessages", EDataType.Int, 4, 0);
                m_oDataProvider.RunProc("spBA_DB_FixTableDefaultNames");
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }
        /// <summary>
        /// Remove the guid, disabled, and deployment columns on a entity trable
        /// </summary>
        /// <param name="sTableName"></param>
        public static bool RemoveParameterColumnsToEntityTable(string sTableName, string sEntSource,
            bool isEntityKeyTable)
        {
            var m_oDataProvider = getDataProvider();
            try
            {
                // Remove DB constraints
                RemoveParameterConstraintsToEntityTable(sTableName, sEntSource, isEntityKeyTable);
                // Removing guid column
                string sSQL = string.Format("ALTER TABLE {0} DROP COLUMN {1}{2}", sTableName, GuidColumnPrefix, sEntSource);
                // The columns are dropped in the same guid, disabled and deployment order in which
                // they were added.
                m_oDataProvider.RunQuery(sSQL);

                // Removing deleted column
                sSQL = string.Format("ALTER TABLE {0} DROP COLUMN {1}{2}", sTableName, DisabledColumnPrefix, sEntSource);
                m_oDataProvider.RunQuery(sSQL);

                // Removing deployment column
                sSQL = string.Format("ALTER TABLE {0} DROP COLUMN {1}{2}", sTableName, DeploymentColumnPrefix, sEntSource);
                m_oDataProvider.RunQuery(sSQL);
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
            // The method returns true after the provider is disposed; a failure anywhere before
            // this propagates and leaves any earlier drops in place.
            return true;
        }

        /// <summary>
        /// Removes defaults and constraints to the entity table
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sEntSource"></param>
        public static void RemoveParameterConstraintsToEntityTable(string sTableName, string sEntSource,
            bool isEntityKeyTable)
        {
            var m_oDataProvider = getDataProvider();
            try
            {
                // Remove guid constraints
                RemoveParameterGuidConstraints(m_oDataProvider, sTableName, sEntSource);

                // Remove disabled constraints
                RemoveParameterDisabledConstraints(m_oDataProvider, sTableName, sEntSource);

                // Remove deployment constraints
                RemoveParameterDeploymentConstraints(m_oDataProvider, sTableName, sEntSource);

                // The deployment update and delete triggers are dropped only for tables that are
                // not entity key tables.
                if (!isEntityKeyTable)
                {
                    // Remove deployment after update and delete triggers based on table name.
                    m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sTableName);
                    m_oDataProvider.RunProc("spBA_Dply_DropMtdUpdtTrg");
                }
            }
            finally
            {
                DisposeDataProvider(m_oDataProvider);
            }
        }

        /// <summary>
        /// Removes  the defaults and constraints to entity table
        /// </summary>
        /// <param name="m_oDataProvider"></param>
        /// <param name="sTableName"></param>
        /// <param name="sEntSource"></param>
        private static void RemoveParameterGuidConstraints(IDataProvider m_oDataProvider, string sTableName, string sEntSource)
        {
            // The constraints are removed in reverse order of creation: unique key, format check,
            // then default.
            string sColumnName = GuidColumnPrefix + sEntSource;

            // Drop uk for the guid column
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sTableName);
            m_oDataProvider.AddParameter("sGuidColumnName", EDataType.NVarChar, 50, sColumnName);
            m_oDataProvider.RunProc("spBA_DB_DropGuidUK");
            // Drop check format for the guid column
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sTableName);
            m_oDataProvider.AddParameter("sGuidColumnName", EDataType.NVarChar, 50, sColumnName);
            m_oDataProvider.RunProc("spBA_DB_DropGuidFormatCK");

            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sTableName);
            m_oDataProvider.AddParameter("sColumnName", EDataType.NVarChar, 50, sColumnName);
            m_oDataProvider.RunProc("spBA_DB_DeleteGuidDefault");
        }

        private static void RemoveParameterDisabledConstraints(IDataProvider m_oDataProvider, string sTableName, string sEntSource)
        {
            // Remove default constraint for the deleted column
            string sColumnName = DisabledColumnPrefix + sEntSource;
            // Only the default is removed here. The column stays NOT NULL until
            // RemoveParameterColumnsToEntityTable drops it.
            RemoveColumnDefaultConstraint(m_oDataProvider, sTableName, sColumnName);
        }

        private static void RemoveParameterDeploymentConstraints(IDataProvider m_oDataProvider, string sTableName, string sEntSource)
        {
            // Remove default constraint for the deployment column
            string sColumnName = DeploymentColumnPrefix + sEntSource;
            RemoveColumnDefaultConstraint(m_oDataProvider, sTableName, sColumnName);
        }

        private static void RemoveColumnDefaultConstraint(IDataProvider m_oDataProvider, string sTableName, string sColumnName)
        {
            // The table and column names are declared as 80 characters here, while the guid
            // procedures declare them as 50.
            m_oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sTableName);
            m_oDataProvider.AddParameter("sColumnName", EDataType.NVarChar, 80, sColumnName);
            m_oDataProvider.RunProc("spBA_DB_DeleteColumnDefault");
        }
        #endregion
    }
}
