/*
 * Reads and writes attribute rows in the ATTRIB metadata table and changes the physical columns
 * behind those attributes through stored procedures. Most operations without a provider argument
 * get a new provider from GetDataProvider, built from the static configuration that every instance
 * and static member shares, and hand it back through DisposeDataProvider. Adding or updating an
 * attribute follows a fixed order: ECM content-type resolution, parameter binding (including
 * default value and content type id), the INSERT or UPDATE, and then a second UPDATE that copies
 * the column's data type, precision and scale from a catalog view. Lookups of attribute guids and
 * rows by id go through two global cache entries, and each entry is rebuilt whole when a requested
 * id is missing.
 */
using System;
using System.Data;
using System.Text;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.UtilCommon;
using Prirenor.Metadata.ECM;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.Metadata;
using Prirenor.Injection;
using PrireNor.Cache;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.ContentManager;
using System.Collections.Generic;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Metadata manipulation for Attribute elements
    /// </summary>
    public class CAttributeDA : IDisposable
    {
        /// <summary>
        /// A flag indicating if this object has been disposed or not
        /// </summary>
        private bool m_bDisposed = false;
        /// <summary>
        /// CConfiguration where user, password, datasource, catalog ... are passed
        /// </summary>
        private static CConfiguration _configuration;

        /// <summary>
        /// Constructor for the CAttributeDA instances
        /// </summary>
        public CAttributeDA() { }

        #region IDispose Implementation

        /// <summary>
        /// Disposes this instance
        /// </summary>
        public void Dispose()
        {
            // Only the flag changes; no provider is held between calls, so there is nothing else
            // to release here.
            if (!m_bDisposed)
            {
                // Marks this instance as disposed
                m_bDisposed = true;
            }
        }
        #endregion
        /// <summary>
        /// Static, so a value set here is used by every CAttributeDA instance and by the static
        /// helpers until it is replaced.
        /// </summary>
        public static CConfiguration Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                _configuration = value;
            }
        }
        /// <summary>
        /// Gets the data provider
        /// </summary>
        private static IDataProvider GetDataProvider()
        {
            // Loads configuration
            if (_configuration == null)
            {
                // The default is stored in the shared field on first use, so later calls skip this
                // branch unless Configuration is set back to null.
                _configuration = CConfiguration.DefaultConfiguration;
            }

            // A new provider is created on every call; callers own it and must pass it to
            // DisposeDataProvider or dispose it themselves.
            var oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration);
            return oDataProvider;
        }

        /// <summary>
        /// Disposes the data provider when it is not in a transaction
        /// </summary>
        private void DisposeDataProvider(IDataProvider oDataProvider)
        {
            // A provider that is inside a transaction is left open so the transaction's owner can
            // commit or roll back; a null provider is ignored.
            if (oDataProvider != null)
            {
                // Disposes the provider
                if (!oDataProvider.InTransaction)
                    oDataProvider.Dispose();
            }
        }

        /// <summary>
        /// Gets the Metadata for the given attribute
        /// </summary>
        /// <param name="idAttribute">Attribute Id</param>
        /// <returns>Metadata for the given attribute</returns>
        public DataTable GetAttributeMetadata(int idAttribute)
        {
            // The provider is obtained before the try, so if creating it throws, the finally block
            // never runs.
            var oDataProvider = GetDataProvider();
            try
            {
                #region Retrieve attribute's info
                // Returns at most the row for one idAttrib; an unknown id gives an empty table
                // rather than an exception.
                string sSQLAttribInfo = "SELECT ATTRIB.idAttrib, ATTRIB.attribName,  ATTRIB.attribDisplayName, ATTRIB.attribDescription, ATTRIB.attribHelpText,  ATTRIB.attribType, ATTRIB.attribAttributeType, ATTRIB.attribSrc, ATTRIB.idEnt, ATTRIB.automapped,  ATTRIB.idEntRelated, ATTRIB.attribExtSrc, ATTRIB.attribExclExtSrc, ATTRIB.attribAutoExtSrc,  ATTRIB.AttribDisplayOrder  FROM ATTRIB  WHERE ATTRIB.idAttrib = @idAttribute";

                //Sets selection criterion
                oDataProvider.AddParameter("@idAttribute", EDataType.Int, 4, idAttribute);

                // The table is read by the name "ATTRIBDATA", the same name passed to RunQuery.
                DataTable tbAttributeInfo = oDataProvider.RunQuery(sSQLAttribInfo, "ATTRIBDATA").Tables["ATTRIBDATA"];

                #endregion
                return tbAttributeInfo;
            }
            catch (System.Exception)
            {
                // Rethrowing with a bare throw keeps the original stack trace; the finally block
                // still disposes the provider.
                throw;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Returns all attributes of one entity, with the precision and scale columns aliased to
        /// NUMERIC_PRECISION and NUMERIC_SCALE, sorted by display name.
        /// </summary>
        public DataTable GetAllAttributesInfoByIdEnt(int idEnt)
        {
            var oDataProvider = GetDataProvider();

            var sSQLAttribInfo = new StringBuilder();
            sSQLAttribInfo.Append(" SELECT idAttrib, attribName, attribDisplayName, attribType, idEnt, idEntRelated, guidAttrib, dplyAttrib");
            sSQLAttribInfo.Append(", attribDescription, attribHelpText, attribSrc, defaultValue, attribDisplayOrder, attribAttributeType");
            // The aliases give these two columns the upper-case names that the catalog view
            // VWBA_SYNC_ATTRIBDESCCOLUMNS uses in UpdateAttribColumnData.
            sSQLAttribInfo.Append(", NumericPrecision NUMERIC_PRECISION, NumericScale NUMERIC_SCALE, automapped ");
            sSQLAttribInfo.Append(" FROM ATTRIB ");
            sSQLAttribInfo.Append(" WHERE idEnt = @idEnt");
            // Since every row shares the same idEnt, ordering by idEnt first has no effect and the
            // rows come out by attribDisplayName.
            sSQLAttribInfo.Append(" ORDER BY idEnt, attribDisplayName");

            string sql = sSQLAttribInfo.ToString();
            try
            {
                //Sets selection criterion
                oDataProvider.AddParameter("@idEnt", EDataType.Int, 4, idEnt);
                // Tables[0] is used here, not a lookup by name, so this relies on the query
                // yielding a single table.
                DataTable tbAttributeInfo = oDataProvider.RunQuery(sql, "ATTRIB").Tables[0];

                return tbAttributeInfo;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Builds a CAttributeMD from separate values and delegates to the object overload.
        /// Automapped is not set here, and the insert always writes true for it.
        /// </summary>
        public int AddAttributeMetadata(String sName, String sDisplayName, String sDescription,
            String sHelpText, IAttributeTypeMD attributeType, String sSource, int idEnt,
            int idEntRelated, int iDisplayOrder, EcmContentType ecmAttrib, int iMaxLength, string defaultValue)
        {
            CAttributeMD oAttr = new CAttributeMD();

            // A fresh guid is created for each call, so calling this twice with the same values
            // gives two attributes with different guids.
            oAttr.GuidAttrib = Guid.NewGuid();
            oAttr.Name = sName;
            oAttr.DisplayName = sDisplayName;
            oAttr.Description = sDescription;
            oAttr.HelpText = sHelpText;
            oAttr.AttributeType = attributeType;
            oAttr.Source = sSource;
            oAttr.InternalIdEntity = idEnt;
            oAttr.IdRelatedEntity = idEntRelated;
            oAttr.DisplayOrder = iDisplayOrder;
            oAttr.ECMAttribData = ecmAttrib;
            oAttr.MaxLength = iMaxLength;

            // The identity returned by the insert comes back unchanged; a non-positive identity
            // surfaces as the exception thrown there.
            return AddAttributeMetadata(oAttr, defaultValue);
        }

        /// <summary>
        /// Adds a new attribute metadata
        /// </summary>
        /// <param name="oAttr">CAttributeMD containing the required info</param>
        /// <returns>The identity of the inserted row</returns>
        public int AddAttributeMetadata(CAttributeMD oAttr, string defaultValue)
        {
            // Inserts one ATTRIB row and returns the new idAttrib. The caller's CAttributeMD must
            // already have GuidAttrib, Name, DisplayName, Description, HelpText, AttributeType and
            // Source set, because each is read without a null check.
            var oDataProvider = GetDataProvider();
            try
            {                
                // This must run before AddIdContentTypeWhenECM, because it fills in the ECM Id
                // that is later bound to @idContentType.
                LoadECMDataWhenApplies(oAttr);

                #region Insert attribute's info
                string sInsert = "INSERT INTO ATTRIB ( attribName, attribDisplayName, attribDescription, attribHelpText,   attribType, attribAttributeType, attribSrc, idEnt,   idEntRelated, guidAttrib, attribExclExtSrc,   AttribDisplayOrder, attribSize, hasDefaultValue, defaultValue, idContentType , automapped )";
                sInsert += " VALUES ( @attribName, @attribDisplayName, @attribDescription, @attribHelpText,   @attribType, @attribAttributeType, @attribSrc, @idEnt,   @idEntRelated, @guidAttrib, @attribExclExtSrc,   @attribDisplayOrder, @attribSize, @hasDefaultValue, @defaultValue, @idContentType, @automapped)";

                //Sets selection criterion
                oDataProvider.AddParameter("@attribName", EDataType.NVarChar, 80, (oAttr.Name.Length == 0), oAttr.Name);
                // The boolean argument is true for an empty string, the same kind of flag that
                // UpdateAttribColumnData builds with UtilCommons.IsNull. Display name is bound as
                // NText here, while the update binds it as NVarChar.
                oDataProvider.AddParameter("@attribDisplayName", EDataType.NText, 80, (oAttr.DisplayName.Length == 0), oAttr.DisplayName);
                oDataProvider.AddParameter("@attribDescription", EDataType.NVarChar, 80, (oAttr.Description.Length == 0), oAttr.Description);
                oDataProvider.AddParameter("@attribHelpText", EDataType.NVarChar, 80, (oAttr.HelpText.Length == 0), oAttr.HelpText);
                oDataProvider.AddParameter("@attribType", EDataType.Int, 4, (int)oAttr.AttributeType.DataType);
                oDataProvider.AddParameter("@attribAttributeType", EDataType.Int, 4, (int)oAttr.AttributeType.AttributeType);
                oDataProvider.AddParameter("@attribSrc", EDataType.NVarChar, 80, oAttr.Source);
                // For ids and display order, any value of zero or below sets the flag, so 0 and -1
                // are treated alike.
                oDataProvider.AddParameter("@idEnt", EDataType.Int, 4, (oAttr.InternalIdEntity <= 0), oAttr.InternalIdEntity);
                oDataProvider.AddParameter("@idEntRelated", EDataType.Int, 4, (oAttr.IdRelatedEntity <= 0), oAttr.IdRelatedEntity);
                oDataProvider.AddParameter("@guidAttrib", EDataType.Guid, 4, oAttr.GuidAttrib);
                // Every new attribute starts with attribExclExtSrc set to 1; only
                // UpdateAttributeAdvancedMetadata changes it afterwards.
                oDataProvider.AddParameter("@attribExclExtSrc", EDataType.Int, 4, 1);
                oDataProvider.AddParameter("@attribDisplayOrder", EDataType.Int, 4, (oAttr.DisplayOrder <= 0), oAttr.DisplayOrder);
                oDataProvider.AddParameter("@attribSize", EDataType.Int, 4, oAttr.MaxLength);
                // Inserted rows are always marked automapped, whatever oAttr.Automapped holds.
                oDataProvider.AddParameter("@automapped", EDataType.Boolean, 0, true);

                // Adds both @hasDefaultValue and @defaultValue, which the INSERT text references.
                AddDefaultValueToProvider(oDataProvider, oAttr, defaultValue);

                // Adds @idContentType as the ECM Id or as DBNull.
                AddIdContentTypeWhenECM(oDataProvider, oAttr);

                // Inserts row
                int iIdAttrib = oDataProvider.RunInsertIdentity(sInsert, new AppTableIdentity("Attrib", "idAttrib"));

                // A positive identity is needed before the column data can be written, because
                // that second UPDATE filters on it.
                if (iIdAttrib > 0)
                {
                    // Runs on the same provider, after the insert, so it shares any transaction
                    // the provider is in.
                    UpdateAttribColumnData(oDataProvider, oAttr, iIdAttrib);
                    return iIdAttrib;
                }
                else
                {
                    // Identity value not found exceptions
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.IdentityValueUnknown, CResources.GetResourceString("CAttributeDA_NoIdentity", "CEntityDA - Row Inserted, but identity value is unknown."));
                }
                #endregion
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Updates an existing attribute metadata
        /// </summary>
        /// <returns>True if the operation was succesfull or false otherwise</returns>
        public bool UpdateAttributeMetadata(Int32 idAttrib, String sName, String sDisplayName, String sDescription,
            String sHelpText, IAttributeTypeMD _attributeType, String sSource, int idEnt, int idEntRelated, int iDisplayOrder, EcmContentType newEcmAttrib,
            int iMaxLength, string defaultValue, bool automapped)
        {
            // Automapped is copied here, unlike in the add wrapper, so an update can clear the
            // flag.
            var oAttr = new CAttributeMD();
            oAttr.Name = sName;
            oAttr.DisplayName = sDisplayName;
            oAttr.Description = sDescription;
            oAttr.HelpText = sHelpText;
            oAttr.AttributeType = _attributeType;
            oAttr.Source = sSource;
            oAttr.InternalIdEntity = idEnt;
            oAttr.IdRelatedEntity = idEntRelated;
            oAttr.DisplayOrder = iDisplayOrder;
            oAttr.ECMAttribData = newEcmAttrib;
            oAttr.MaxLength = iMaxLength;
            oAttr.Automapped = automapped;
            return UpdateAttributeMetadata(idAttrib, oAttr, defaultValue);
        }

        /// <summary>
        /// Updates an existing attribute metadata
        /// </summary>
        /// <param name="oAttr">CAttributeMD instance with the necessary data</param>
        /// <returns>True if the operation was succesfull or false otherwise</returns>
        public bool UpdateAttributeMetadata(Int32 idAttrib, CAttributeMD oAttr, string defaultValue)
        {
            // Overwrites every editable ATTRIB column for idAttrib and then refreshes its data
            // type, precision and scale. It returns true or throws; false is never returned.
            var oDataProvider = GetDataProvider();
            try
            {
                // This runs before AddIdContentTypeWhenECM for the same reason as in the insert:
                // the ECM Id must be resolved first.
                LoadECMDataWhenApplies(oAttr);
                #region Update attribute's info

                oDataProvider.AddParameter("@attribName", EDataType.NVarChar, 80, (oAttr.Name.Length == 0), oAttr.Name);
                oDataProvider.AddParameter("@attribDisplayName", EDataType.NVarChar, 80, (oAttr.DisplayName.Length == 0), oAttr.DisplayName);
                // Description and help text are bound with a size of 4000 here, compared with 80
                // in the insert.
                oDataProvider.AddParameter("@attribDescription", EDataType.NVarChar, 4000, (oAttr.Description.Length == 0), oAttr.Description);
                oDataProvider.AddParameter("@attribHelpText", EDataType.NVarChar, 4000, (oAttr.HelpText.Length == 0), oAttr.HelpText);
                oDataProvider.AddParameter("@attribType", EDataType.Int, 4, (int)oAttr.AttributeType.DataType);
                oDataProvider.AddParameter("@attribAttributeType", EDataType.Int, 4, (int)oAttr.AttributeType.AttributeType);
                oDataProvider.AddParameter("@attribSrc", EDataType.NVarChar, 80, oAttr.Source);
                oDataProvider.AddParameter("@idEnt", EDataType.Int, 4, (oAttr.InternalIdEntity <= 0), oAttr.InternalIdEntity);
                oDataProvider.AddParameter("@idEntRelated", EDataType.Int, 4, (oAttr.IdRelatedEntity <= 0), oAttr.IdRelatedEntity);
                oDataProvider.AddParameter("@attribDisplayOrder", EDataType.Int, 4, (oAttr.DisplayOrder <= 0), oAttr.DisplayOrder);
                oDataProvider.AddParameter("@attribSize", EDataType.Int, 4, oAttr.MaxLength);
                oDataProvider.AddParameter("@idAttrib", EDataType.Int, 4, idAttrib);
                // The parameters are bound before the SQL text is built; the provider keeps them
                // until RunQuery executes.
                oDataProvider.AddParameter("@automapped", EDataType.Boolean, 0, oAttr.Automapped);

                AddDefaultValueToProvider(oDataProvider, oAttr, defaultValue);

                // The UPDATE below writes idContentType on every call, so an attribute with no ECM
                // data has the column set back to null.
                AddIdContentTypeWhenECM(oDataProvider, oAttr);


                // Update
                string sUpdate = "UPDATE ATTRIB SET attribName = @attribName, attribDisplayName = @attribDisplayName, attribDescription = @attribDescription, attribHelpText = @attribHelpText, attribType = @attribType, attribAttributeType = @attribAttributeType, attribSrc = @attribSrc, idEnt = @idEnt, idEntRelated = @idEntRelated, attribDisplayOrder = @attribDisplayOrder, attribSize = @attribSize, hasDefaultValue = @hasDefaultValue, defaultValue = @defaultValue, idContentType = @idContentType, automapped = @automapped WHERE idAttrib = @idAttrib";
                // An idAttrib that matches no row updates nothing and raises no error; the method
                // still goes on to UpdateAttribColumnData.
                oDataProvider.RunQuery(sUpdate);

                // Uses the idAttrib argument, because a CAttributeMD passed in here may not carry
                // the id.
                UpdateAttribColumnData(oDataProvider, oAttr, idAttrib);

                #endregion
                return true;
            }
            catch (System.Exception)
            {
                throw ;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Updates de extended information of an existing Attribute
        /// </summary>
        /// <param name="idAttrib">Attribute identifier</param>
        /// <param name="sExternalSource">External Source of the attribute</param>
        /// <param name="bExcludeFromExternalSource">Indicates if the attribute is excluded from external source</param>
        /// <param name="bAutoFillFromExternalSource">Indicates if the attribute will be autofilled from external source</param>
        /// <returns>True if the operation was succesfull or false otherwise</returns>
        public bool UpdateAttributeAdvancedMetadata(Int32 idAttrib, String sExternalSource,
            bool bExcludeFromExternalSource, bool bAutoFillFromExternalSource)
        {
            var oDataProvider = GetDataProvider();
            try
            {
                #region Update attribute's info
                // Touches only the three external-source columns, so it does not affect the values
                // written by UpdateAttributeMetadata.
                string sUpdate = "UPDATE ATTRIB SET attribExtSrc = @attribExtSrc, attribExclExtSrc = @attribExclExtSrc ";
                sUpdate += ", attribAutoExtSrc = @attribAutoExtSrc WHERE idAttrib = @idAttrib";

                //Sets selection criterion
                oDataProvider.AddParameter("@attribExtSrc", EDataType.NVarChar, 128, string.IsNullOrEmpty(sExternalSource), sExternalSource);
                // The boolean parameters are bound with size 4, while the insert binds @automapped
                // as Boolean with size 0.
                oDataProvider.AddParameter("@attribExclExtSrc", EDataType.Boolean, 4, bExcludeFromExternalSource);
                oDataProvider.AddParameter("@attribAutoExtSrc", EDataType.Boolean, 4, bAutoFillFromExternalSource);
                oDataProvider.AddParameter("@idAttrib", EDataType.Int, 4, idAttrib);

                // Update
                oDataProvider.RunQuery(sUpdate);
                #endregion

                // Always true on success; any failure propagates as an exception.
                return true;
            }
            catch (System.Exception)
            {
                throw ;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider( oDataProvider );
            }
        }

        /// <summary>
        /// Deletes the metadata information for the attribute with the given Id
        /// </summary>
        /// <param name="idAttrib">Attribute's id</param>
        /// <returns>True if the operation was succesfull or false otherwise</returns>
        public bool DeleteAttributeMetadata(Int32 idAttrib)
        {
            // Deletes the attribute's rows from ATTRIBLOG, ENTITYKEY and ENTITYBIZKEY before its
            // ATTRIB row. Deleting ATTRIB first would leave rows in those tables that point at an
            // idAttrib that no longer exists.
            var oDataProvider = GetDataProvider();
            try
            {
                // Removes the attributes
                const string deleteLogAttribute = "DELETE FROM ATTRIBLOG WHERE idAttrib = ";
                // idAttrib is an Int32, so appending it to the SQL yields only digits and an
                // optional minus sign.
                oDataProvider.RunQuery(deleteLogAttribute + idAttrib);

                const string deleteEntityKey = "DELETE FROM ENTITYKEY WHERE idAttrib = ";
                oDataProvider.RunQuery(deleteEntityKey + idAttrib);

                const string deleteEntityBizKey = "DELETE FROM ENTITYBIZKEY WHERE idAttrib = ";
                oDataProvider.RunQuery(deleteEntityBizKey + idAttrib);

                const string deleteSQLAttribute = "DELETE FROM ATTRIB WHERE idAttrib = ";
                // The attribute row itself goes last, once no log or key rows refer to it.
                oDataProvider.RunQuery(deleteSQLAttribute + idAttrib);

                return true;
            }
            catch (System.Exception)
            {
                throw ;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Checks if given attribute name exists
        /// </summary>
        /// <param name="idEntity">Entity of attribute</param>
        /// <param name="sAttribName">Attribute name</param>
        /// <returns>True if exists or False if not</returns>
        public bool ExistsAttrName(Int32 idEntity, String sAttribName)
        {
            // Passing empty strings for source and display name skips those two checks, so only
            // the name and the surrogate key are compared.
            return ExistsAttrName(idEntity, sAttribName, string.Empty, string.Empty);
        }

        /// <summary>
        /// Adds the source check, but the display-name check is still skipped.
        /// </summary>
        public bool ExistsAttrName(Int32 idEntity, String sAttribName, String sAttribSource)
        {
            return ExistsAttrName(idEntity, sAttribName, sAttribSource, string.Empty);
        }

        /// <summary>
        /// Checks if given attribute name exists
        /// </summary>
        /// <param name="idEntity">Entity of attribute</param>
        /// <param name="name">Attribute name</param>
        /// <returns>True if exists or False if not</returns>
        public bool ExistsAttrName(Int32 idEntity, String name, String source, String displayName)
        {
            // Returns true when the name, the source or the display name clashes with the entity's
            // surrogate key or with another attribute of the same entity, comparing without regard
            // to case. The using block disposes the provider even when it is in a transaction.
            using (var oDataProvider = GetDataProvider())
            {
                var sql = "SELECT entName, entSurrogateKey FROM ENTITY WHERE idEnt = " + idEntity;
                // Rows[0] assumes the entity exists; an unknown idEntity throws here before any
                // name check.
                var data = oDataProvider.RunQuery(sql, "ENTITY").Tables[0].Rows[0];
                var entityName = data["entName"].ToString();
                var surrogateKey = data["entSurrogateKey"].ToString();
                // With an empty entSurrogateKey the key defaults to "id" plus the entity name. For
                // entity "Customer" it becomes "idCustomer", so a name of "IDCUSTOMER" counts as
                // taken.
                surrogateKey = (surrogateKey.Length == 0) ? "id" + entityName : surrogateKey;

                //Check repeated name
                oDataProvider.ClearParameters();
                // A null name is bound as an empty string; the surrogate comparison still uses the
                // original null, which never equals a string.
                oDataProvider.AddParameter("@attribName", name ?? string.Empty);
                // The surrogate check comes first and short-circuits, so no query is run when it
                // already matches.
                if (String.Equals(surrogateKey, name, StringComparison.OrdinalIgnoreCase)
                    || Convert.ToInt32(oDataProvider.RunQueryScalar(String.Format("SELECT COUNT(1) FROM ATTRIB WHERE idEnt = {0} AND UPPER(attribName) = UPPER(@attribName)", idEntity))) > 0)
                    return true;

                //Check repeated source
                if (!String.IsNullOrWhiteSpace(source))
                {
                    // The parameters are cleared before each new query so that @attribName is not
                    // sent along with @attribSrc.
                    oDataProvider.ClearParameters();
                    oDataProvider.AddParameter("@attribSrc", source);
                    // A source equal to the surrogate key also counts as a clash, because both
                    // name physical columns of the same table.
                    if (String.Equals(surrogateKey, source, StringComparison.OrdinalIgnoreCase)
                        || Convert.ToInt32(oDataProvider.RunQueryScalar(String.Format("SELECT COUNT(1) FROM ATTRIB WHERE idEnt = {0} AND UPPER(attribSrc) = UPPER(@attribSrc)", idEntity))) > 0)
                        return true;
                }

                //Check repeated display name
                if (!String.IsNullOrWhiteSpace(displayName))
                {
                    //You should not compare to the surrogate key if the surrogate key has been changed, but displayname is the same as the surrogate key
                    //name is always going to be the surrogate key
                    if (String.Equals(surrogateKey, displayName, StringComparison.OrdinalIgnoreCase))
                    {
                        // A display name equal to the surrogate key always counts as a clash, so
                        // no query is run for it.
                        return true;
                    }
                    else
                    {
                        oDataProvider.ClearParameters();
                        oDataProvider.AddParameter("@displayName", displayName);
                        // Only this query counts display names; the name and source checks have
                        // already passed at this point.
                        var queryDispayName = String.Format("SELECT COUNT(1) FROM ATTRIB WHERE idEnt = {0} AND UPPER(attribDisplayName) = UPPER(@displayName)", idEntity);
                        var displayNamRepeated = Convert.ToInt32(oDataProvider.RunQueryScalar(queryDispayName));

                        // True only when more than one row has this display name, so a single
                        // matching row, such as the attribute's own row, gives false.
                        return displayNamRepeated > 1;
                    }

                }
            }
            // Reached only when no check matched and the display name is blank, because a
            // non-blank display name always returns from the branch above.
            return false;
        }

        /// <summary>
        /// Verifies if a attribute is used in other elements (Forms, Tasks)
        /// </summary>
        /// <param name="idAttrib">Attribute's ID</param>
        /// <returns>True if Attribute is used in others elements or false otherwise</returns>
        public bool SearchAttribute(Int32 idAttrib)
        {
            // Returns true when RENDER or TASK refers to the attribute. TASK is queried only when
            // RENDER has no reference.
            bool bResult = false;
            var oDataProvider = GetDataProvider();
            try
            {
                #region Looks for rendering elements
                const string sSQLRender = "SELECT COUNT(1) FROM RENDER WHERE idAttrib = ";
                // A single count covers all three RENDER columns. For idAttrib 7 the WHERE clause
                // is idAttrib = 7 OR idDisplayAttrib = 7 OR idOrderByAttrib = 7.
                bResult = (Convert.ToInt32(oDataProvider.RunQueryScalar(sSQLRender + idAttrib + " OR idDisplayAttrib = " + idAttrib + " OR idOrderByAttrib = " + idAttrib)) > 0);
                #endregion
                #region Look for Task Multi instance
                // Skipped once RENDER has a match, which saves the second query.
                if (!bResult)
                {
                    const string sSQLMultiInstanceRender = "SELECT COUNT(1) FROM TASK WHERE idMultiInstanceGroupByAttrib = ";
                    bResult = (Convert.ToInt32(oDataProvider.RunQueryScalar(sSQLMultiInstanceRender + idAttrib)) > 0);
                }
                #endregion
                return bResult;
            }
            catch (System.Exception)
            {
                throw ;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Changes an attribute type
        /// </summary>
        /// <param name="sSourceTable">Name of ATTRIB source table</param>
        /// <param name="sSourceColumn">Name of source column to change</param>
        /// <param name="eNewAttribType">Type of data to inser in column</param>
        /// <param name="iNewMaxLength">New length value</param>
        /// <returns>TRUE is ok </returns>
        public bool ChangeAttribType(string sSourceTable, string sSourceColumn, Prirenor.DA.Defs.EDataType eNewAttribType, int iNewMaxLength)
        {
            // Changes the physical column type and returns true or throws; the ATTRIB metadata row
            // is left unchanged.
            var oDataProvider = GetDataProvider();
            try
            {
                #region Change column type
                // The work is done by CEntityDA on this class's provider, so it follows the same
                // dispose-unless-in-transaction rule.
                CEntityDA.ChangeColumnTypeInEntityTable(oDataProvider, sSourceColumn, eNewAttribType,
                    iNewMaxLength, sSourceTable, true);
                #endregion

                return true;
            }
            catch (System.Exception)
            {
                throw ;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider( oDataProvider);
            }
        }
        /// <summary>
        /// Opens a provider, renames the column through the internal overload, and disposes the
        /// provider afterwards.
        /// </summary>
        public bool ChangeAttribSource(string sSourceTable, string sOldAttribSrc, string sNewAttribSrc)
        {
            var oDataProvider = GetDataProvider();
            try
            {
                ChangeAttribSource(oDataProvider, sSourceTable, sOldAttribSrc, sNewAttribSrc);

                return true;
            }
            catch (System.Exception)
            {
                throw ;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider(oDataProvider);
            }
        }
        /// <summary>
        /// Uses the caller's provider and does not dispose it, so it can run inside a transaction
        /// the caller owns.
        /// </summary>
        internal static bool ChangeAttribSource(IDataProvider oDataProvider, string sSourceTable, string sOldAttribSrc, string sNewAttribSrc)
        {
            #region Change Column name
            oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sSourceTable);
            // Both column names are quoted by the provider, while the table name is sent as given.
            oDataProvider.AddParameter("sOldColumnName", EDataType.NVarChar, 80, oDataProvider.GetQuotedName(sOldAttribSrc));
            oDataProvider.AddParameter("sNewColumnName", EDataType.NVarChar, 80, oDataProvider.GetQuotedName(sNewAttribSrc));
            // The stored procedure takes its parameters by the names added above, which carry no @
            // prefix.
            oDataProvider.RunProc("spBA_DB_RenameColumn");
            #endregion

            return true;
        }

        /// <summary>
        /// Changes an attribute's default value
        /// </summary>
        /// <param name="sEntSource">Entity Source </param>
        /// <param name="sAttribSource">Attribute Source</param>
        /// <param name="oOldDefaultValue">Old Default Value (necessary to drop usless constraint)</param>
        /// <param name="oDefaultValue">Attribute default value</param>
        public bool ChangeAttribDefaultValue(string sEntSource, string sAttribSource, object oOldDefaultValue, object oDefaultValue)
        {
            var oDataProvider = GetDataProvider();
            try
            {
                return ChangeAttribDefaultValue(oDataProvider, sEntSource, sAttribSource, oOldDefaultValue, oDefaultValue);
            }
            catch (System.Exception)
            {
                throw ;
            }
            finally
            {
                // Disposes the provider
                DisposeDataProvider(oDataProvider);
            }
        }
        /// <summary>
        /// Drops the old column default only when the old value is not null, then creates the new
        /// one only when the new value is not null. With old null and new 5, only the create runs;
        /// with old 5 and new null, only the drop runs.
        /// </summary>
        public static bool ChangeAttribDefaultValue(IDataProvider oDataProvider, string sEntSource, string sAttribSource, object oOldDefaultValue, object oDefaultValue)
        {
            // check if old default value is null, if so, don't delete it 
            if (!UtilCommons.IsNull(oOldDefaultValue))
            {
                #region delete old default value
                // The drop must come before the create so that the column does not end up with two
                // defaults.
                DropAttribDefaultValue(oDataProvider, sEntSource, sAttribSource);
                #endregion
            }
            // check if new default value is null, if so, don't Create it
            if (!UtilCommons.IsNull(oDefaultValue))
            {
                #region Create new default value
                // Passing null for the new value leaves the column with no default after the drop.
                CreateAttribDefaultValue(oDataProvider, sEntSource, sAttribSource, oDefaultValue);
                #endregion
            }

            return true;

        }
        /// <summary>
        /// Creates a column default by calling the stored procedure with a parameter type chosen
        /// from the value's runtime type, and then normalises the table's default names. The
        /// provider is not disposed here.
        /// </summary>
        public static bool CreateAttribDefaultValue(IDataProvider oDataProvider, string sEntSource, string sAttribSource, object oDefaultValue)
        {
            #region Create column default Value

            // Table and column names are bound with size 50 here, while the later rename of
            // defaults binds the table name with size 80.
            oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sEntSource);
            oDataProvider.AddParameter("sColumnName", EDataType.NVarChar, 50, sAttribSource);

            // The runtime type name selects the parameter type. For example, a boxed int has the
            // name "Int32", which has no case of its own and goes to the NVarChar default.
            switch (oDefaultValue.GetType().Name)
            {
                case "Decimal":
                    oDataProvider.AddParameter("sDefaultValue", EDataType.Money, 1000, oDefaultValue);
                    break;
                case "Double?":
                    oDataProvider.AddParameter("sDefaultValue", EDataType.Float, 1000, oDefaultValue);
                    break;
                case "Int64":
                    oDataProvider.AddParameter("sDefaultValue", EDataType.BigInt, 1000, oDefaultValue);
                    break;
                case "Single":
                    oDataProvider.AddParameter("sDefaultValue", EDataType.Float, 1000, oDefaultValue);
                    break;
                case "Double":
                    oDataProvider.AddParameter("sDefaultValue", EDataType.Float, 1000, oDefaultValue);
                    break;
                case "String":
                    // Strings are passed through CDAUtil.GetInsertValue before binding, the same
                    // path as for unlisted types.
                    oDataProvider.AddParameter("sDefaultValue", EDataType.NVarChar, 1000, CDAUtil.GetInsertValue(oDefaultValue));
                    break;
                case "OracleNumber":
                case "OracleNumberImpl":
                    // Both Oracle number type names map to OracleNumber with the size the library
                    // defines for it.
                    oDataProvider.AddParameter("sDefaultValue", EDataType.OracleNumber, Prirenor.DA.Defs.OracleSpecific.OracleNumber.DataLength, oDefaultValue);
                    break;
                default:
                    // Any other type, such as Int32, DateTime or Boolean, is sent as NVarChar
                    // after conversion by CDAUtil.GetInsertValue.
                    oDataProvider.AddParameter("sDefaultValue", EDataType.NVarChar, 1000, CDAUtil.GetInsertValue(oDefaultValue));
                    break;
            }

            // The parameters added above are consumed by this call; the next block adds a new set
            // for the following procedure.
            oDataProvider.RunProc("spBA_DB_CreateColumnDefault");

            #endregion

            #region Updates default names

            oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 80, sEntSource);
            oDataProvider.AddParameter("bPrintMessages", EDataType.Int, 4, 0);
            // bPrintMessages is 0, so the procedure is asked not to print messages while it
            // renames the table's defaults.
            oDataProvider.RunProc("spBA_DB_FixTableDefaultNames");

            #endregion

            return true;
        }
        /// <summary>
        /// Removes the current default of the column through the stored procedure. It always
        /// returns true, and errors propagate as exceptions.
        /// </summary>
        public static bool DropAttribDefaultValue(IDataProvider oDataProvider, string sEntSource, string sAttribSource)
        {
            #region delete old default value
            oDataProvider.AddParameter("sTableName", EDataType.NVarChar, 50, sEntSource);
            oDataProvider.AddParameter("sColumnName", EDataType.NVarChar, 50, sAttribSource);
            // Runs on the caller's provider, so the drop takes part in any transaction open on it.
            oDataProvider.RunProc("spBA_DB_DeleteColumnDefault");

            return true;

            #endregion
        }
        /// <summary>
        /// Gets the defaul value for the attribute in parameters
        /// </summary>
        /// <param name="oDataProvider">Data provider</param>
        /// <param name="sEntSource">Entity source</param>
        /// <param name="sAttribSource">Attribute source</param>
        public static String GetAttribDefaultValue(IDataProvider oDataProvider, string sEntSource, string sAttribSource)
        {
            // A qualified source keeps everything up to and including the first dot as the
            // database prefix. "Db.dbo.Orders" gives "Db.", and a source with no dot, or with its
            // only dot first, gives an empty prefix.
            String databaseName = (sEntSource.LastIndexOf('.') > 0) ? sEntSource.Substring(0, sEntSource.IndexOf('.') + 1) : string.Empty;

            // The table part is the text after the last dot, so "Db.dbo.Orders" gives "Orders" and
            // ".Orders" stays ".Orders" because its dot is at position 0.
            String attribDefaultValue = (sEntSource.LastIndexOf('.') > 0) ?
                    sEntSource.Substring(sEntSource.LastIndexOf('.') + 1) : sEntSource;


            // The prefix is placed in front of both ENTITY and ATTRIB, so the metadata is read
            // from the same database as the entity table.
            var query = String.Format("SELECT A.Defaultvalue FROM {0}ENTITY E INNER JOIN {0}ATTRIB A ON A.Ident = E.Ident" +
                            " WHERE UPPER(E.Entsrc) = @entSrc AND UPPER(A.Attribsrc) = @attribSrc ", 
                            databaseName);
            oDataProvider.AddParameter("@entSrc", attribDefaultValue.ToUpper());
            oDataProvider.AddParameter("@attribSrc", sAttribSource.ToUpper());

            // Both sides are compared in upper case. A missing row makes RunQueryScalar's result
            // null, and calling ToString on it throws.
            return CEMUtil.GetDefaultStringFromExpression(oDataProvider.RunQueryScalar(query).ToString());
        }

        /// <summary>
        /// Gets attribute cache key
        /// </summary>
        public static Guid GetAttributeGuid(int idAttribute)
        {
            //Checks if attributes array is null and retrieves it
            string sGroupId = "AttribsIdsGuids";
            // The cached map links idAttrib to guidAttrib and is stored under key "ATTBIDS" in
            // group "AttribsIdsGuids".
            Dictionary<int, Guid> attributes = (Dictionary<int, Guid>)CCacheManager.GlobalCache.GetData("ATTBIDS", sGroupId);
            // The whole map is reloaded when it is absent or lacks the id, which picks up
            // attributes added after the last load.
            if ((attributes == null) || ((attributes != null) && (!attributes.ContainsKey(idAttribute))))
            {
                //Creates a new cache
                attributes = GetAllAttributes();
                CCacheManager.GlobalCache.Add("ATTBIDS", sGroupId, attributes);
            }

            //Gets the attribute information
            if (!attributes.ContainsKey(idAttribute))
            {
                // The id is still missing after a fresh reload, so it has no ATTRIB row.
                throw new Exception("id Attribute doesn't exist");
            }

            return attributes[idAttribute];
        }

        /// <summary>
        /// Gets the ATTRIB row of the attribute (idAttrib, attribName, attribDisplayName, attribType, idEnt,
        /// idEntRelated, guidAttrib, dplyAttrib) from the global cache, reloaded like GetAttributeGuid's.
        /// </summary>
        public static DataRow GetAttributeRowInCache(int idAttribute)
        {
            // Uses its own cache entry, "ATTBROWS" in group "AttribsRows", separate from the guid
            // map, so the two are reloaded independently.
            string sGroupId = "AttribsRows";
            Dictionary<int, DataRow> attributes = (Dictionary<int, DataRow>)CCacheManager.GlobalCache.GetData("ATTBROWS", sGroupId);
            if ((attributes == null) || (!attributes.ContainsKey(idAttribute)))
            {
                attributes = new Dictionary<int, DataRow>();
                // The rows come from CEntityDA.GetAllAttributesInfo, not from this class's
                // queries.
                foreach (DataRow oRow in CEntityDA.GetAllAttributesInfo().Rows)
                {
                    // Assignment by index means that a repeated idAttrib keeps the last row
                    // instead of throwing.
                    attributes[Convert.ToInt32(oRow["idAttrib"])] = oRow;
                }
                CCacheManager.GlobalCache.Add("ATTBROWS", sGroupId, attributes);
            }

            if (!attributes.ContainsKey(idAttribute))
            {
                throw new Exception("id Attribute doesn't exist");
            }

            return attributes[idAttribute];
        }

        /// <summary>
        /// Gets a Dictionary with Id attribute key and value Guid
        /// </summary>
        private static Dictionary<int, Guid> GetAllAttributes()
        {
            // Loads every idAttrib-to-guid pair from ATTRIB. The provider is not passed to
            // DisposeDataProvider here.
            var oDataProvider = GetDataProvider();
            Dictionary<int, Guid> oAttributes = new Dictionary<int, Guid>();

            try
            {
                #region Retrieve attribute's info
                string sSQLAttribInfo = "SELECT ATTRIB.idAttrib, ATTRIB.guidAttrib FROM ATTRIB";

                DataTable tbAttributeInfo = oDataProvider.RunQuery(sSQLAttribInfo, "ATTRIBDATA").Tables["ATTRIBDATA"];

                foreach (DataRow oRow in tbAttributeInfo.Rows)
                {
                    // Add throws on a repeated idAttrib, and a null guidAttrib becomes an empty
                    // string, which the Guid constructor rejects.
                    oAttributes.Add(Convert.ToInt32(oRow["idAttrib"]), new Guid(oRow["guidAttrib"].ToString()));
                }
                #endregion
            }
            catch (System.Exception)
            {
                throw ;
            }
            return oAttributes;
        }


        /// <summary>
        /// Gets a IdContentType for ECM attributes
        /// </summary>
        /// <param name="idAttribute">Attribute id</param>
        /// <returns>Id Content type</returns>
        public static Guid GetAttributeIdContentType(int idAttribute)
        {
            // Returns the attribute's idContentType, or Guid.Empty when the row is missing or the
            // column is null.
            var oDataProvider = GetDataProvider();
            try
            {
                DataTable tbAttributeInfo;

                #region Retrieve attribute's info
                // idAttribute is an int, so concatenating it yields only a number, for example
                // "WHERE ATTRIB.idAttrib = 12".
                string sSQLAttribInfo = "SELECT ATTRIB.idContentType  FROM ATTRIB";
                sSQLAttribInfo += " WHERE ATTRIB.idAttrib = " + idAttribute;
                tbAttributeInfo = oDataProvider.RunQuery(sSQLAttribInfo, "ATTRIBDATA").Tables["ATTRIBDATA"];

                // Both null and DBNull are checked before parsing, so a null column gives
                // Guid.Empty rather than an exception.
                if (tbAttributeInfo.Rows.Count > 0 && tbAttributeInfo.Rows[0]["idContentType"] != null && tbAttributeInfo.Rows[0]["idContentType"] != DBNull.Value)
                {
                    return new Guid(tbAttributeInfo.Rows[0]["idContentType"].ToString());
                }

                #endregion
            }
            catch (System.Exception)
            {
                throw ;
            }
            // new Guid() is Guid.Empty; an attribute with no content type, and an unknown id, both
            // return it.
            return new Guid();

        }

        /// <summary>
        /// This function loads the ECM-Data property when its needed 
        /// </summary>
        /// <param name="oAttr"></param>
        private void LoadECMDataWhenApplies(CAttributeMD oAttr)
        {
            // Fills in Id, CatalogName and DeployOnParent on the attribute's ECM data and saves
            // it, but only for ECM attributes whose data has both a ParentId and a non-blank
            // ContentType. Other attributes pass through unchanged.
            var oEcmAttrib = oAttr.ECMAttribData;

            // Non-ECM attributes and ECM attributes without ECM data are left alone, so
            // AddIdContentTypeWhenECM later binds whatever Id they already hold, or DBNull.
            if (oAttr.AttributeType.AttributeType == EAttributeType.att_ECM && oEcmAttrib != null)
            {
                //check if the ECM File already exits
                if (oEcmAttrib.ParentId != null && !String.IsNullOrWhiteSpace(oEcmAttrib.ContentType))
                {
                    // Looks up a matching content type by the parent and content of the ECM data,
                    // so reusing a parent and content type shares one record.
                    var existEcmAttrib = ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetEcmContentTypeByTypeByParentByContent(oEcmAttrib);
                    if (existEcmAttrib != null)
                    {
                        //it already exists
                        oEcmAttrib.Id = existEcmAttrib.Id;
                        // Reusing the stored catalog name and deployment flag keeps the saved
                        // record as it was, apart from what SaveEcmContentType writes.
                        oEcmAttrib.CatalogName = existEcmAttrib.CatalogName;
                        oEcmAttrib.DeployOnParent = existEcmAttrib.DeployOnParent;
                    }
                    else
                    {
                        //it doesn't exists, create it
                        oEcmAttrib.Id = Guid.NewGuid();
                        // A new catalog name is built from display name, content type and the new
                        // id. DisplayName "Invoice" and ContentType "Pdf" give "Invoice_Pdf_"
                        // followed by the guid.
                        oEcmAttrib.CatalogName = oEcmAttrib.DisplayName + "_" + oEcmAttrib.ContentType + "_" + oEcmAttrib.Id;
                        oEcmAttrib.DeployOnParent = false;
                    }

                    // Saves in both branches, so an existing content type is written again with
                    // the values copied above.
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.SaveEcmContentType(oEcmAttrib);
                }
            }
        }

        private void AddDefaultValueToProvider(IDataProvider oDataProvider, CAttributeMD oAttr, string defaultValue) 
        {
            // Process when the attribute is NOT NULL and type bool, the default value must be 0 or 1
            bool isDefaultValue = !string.IsNullOrEmpty(defaultValue);
            // @hasDefaultValue is true exactly when the default string has characters; a blank
            // string of spaces still counts as a default.
            oDataProvider.AddParameter("@hasDefaultValue", EDataType.Boolean, 0, isDefaultValue);
            
            if (!isDefaultValue)
            {
                // Size 1 is enough, because only DBNull is sent.
                oDataProvider.AddParameter("@defaultValue", EDataType.NVarChar, 1, DBNull.Value);
            }
            else
            {
                // Boolean defaults are stored as "1" or "0". Only the exact text "True" becomes
                // "1"; every other non-empty text, including "False", becomes "0".
                if (oAttr.AttributeType.AttributeType == EAttributeType.Boolean)
                {
                    if (defaultValue == "True")
                        defaultValue = "1";
                    else
                        defaultValue = "0";
                }

                // The parameter size is the string's own length, so "1" is bound with size 1 and
                // "abc" with size 3.
                oDataProvider.AddParameter("@defaultValue", EDataType.NVarChar, defaultValue.Length, defaultValue);

            }

        }

        private void AddIdContentTypeWhenECM(IDataProvider oDataProvider, CAttributeMD oAttr)
        {
            var oEcmAttrib = oAttr.ECMAttribData;
            // Reads the Id that LoadECMDataWhenApplies may have just assigned, which is why that
            // method runs first.
            if (oEcmAttrib != null && oEcmAttrib.Id != null)
            {
                oDataProvider.AddParameter("@idContentType", EDataType.Guid, 100, oEcmAttrib.Id);
            }
            else
            {
                oDataProvider.AddParameter("@idContentType", EDataType.Guid, 100, DBNull.Value);
            }
        }

        /// <summary>
        /// Refreshes dataType, numericPrecision and numericScale in ATTRIB. User attributes take a
        /// separate path; the others read the values from the catalog view for the entity's table
        /// and the attribute's source column.
        /// </summary>
        private void UpdateAttribColumnData(IDataProvider oDataProvider, CAttributeMD oAttr, int idAttrib)
        { 
            // User attributes skip the catalog lookup and have their column data handled by
            // UpdateAttribColumnDataWhenAssociatedUser.
            if(oAttr.AttributeType.AttributeType == EAttributeType.attUser)
            {
                UpdateAttribColumnDataWhenAssociatedUser(oDataProvider, oAttr, idAttrib);
            }
            else
            { 
                // Reads the entity's physical table name; an unknown InternalIdEntity makes the
                // scalar null, and ToString on it throws.
                var sEntSource = oDataProvider.RunQueryScalar("SELECT EntSrc FROM Entity WHERE idEnt = " + oAttr.InternalIdEntity).ToString();
 
                oDataProvider.ClearParameters();
                // Table and column names are compared in upper case, so the view must expose them
                // in upper case for a row to match.
                oDataProvider.AddParameter("@tableName", EDataType.NVarChar, 120, sEntSource.ToUpper());
                oDataProvider.AddParameter("@columnName", EDataType.NVarChar, 120, oAttr.Source.ToUpper());
 
                const string query = "SELECT DATA_TYPE, NUMERIC_PRECISION, NUMERIC_SCALE FROM VWBA_SYNC_ATTRIBDESCCOLUMNS WHERE TABLE_NAME = @tableName AND COLUMN_NAME = @columnName";
 
                // Rows[0] requires the column to exist in the view; a missing column throws here
                // after the ATTRIB row has already been written.
                var infoQuery = oDataProvider.RunQuery(query, "RESULT").Tables[0].Rows[0];
                // A null precision or scale from the view is stored as 0, since 0 is passed as the
                // fallback.
                oAttr.NumericPrecision = UtilCommons.NullToInt(infoQuery["NUMERIC_PRECISION"], 0);
                oAttr.NumericScale = UtilCommons.NullToInt(infoQuery["NUMERIC_SCALE"], 0);
 
                UpdateAttribColumnData(oDataProvider, oAttr, infoQuery["DATA_TYPE"], idAttrib);                
            }
        }

        /// <summary>
        /// For a user attribute that is not new, clears the data type, precision and scale in
        /// ATTRIB; a new one is left as written.
        /// </summary>
        private void UpdateAttribColumnDataWhenAssociatedUser(IDataProvider oDataProvider, CAttributeMD oAttr, int idAttrib)
        {
            // The write happens only when IsNew is false; otherwise the row keeps whatever the
            // INSERT left in those columns.
            if (!oAttr.IsNew)
            {
                object dataType = null;
                oAttr.NumericPrecision = null;
                oAttr.NumericScale = null;
                UpdateAttribColumnData(oDataProvider, oAttr, dataType, idAttrib);
            }
        }

        /// <summary>
        /// Writes the three column-description values for one idAttrib. Each null value is flagged,
        /// so it is sent as a null value.
        /// </summary>
        private void UpdateAttribColumnData(IDataProvider oDataProvider, CAttributeMD oAttr, object dataType, int idAttrib)
        {
            oDataProvider.ClearParameters();
            // Parameters are cleared first, so values left over from the earlier INSERT or UPDATE
            // are not sent with this statement.
            oDataProvider.AddParameter("@dataType", EDataType.NVarChar, 120, UtilCommons.IsNull(dataType), dataType);
            oDataProvider.AddParameter("@numericPrecision", EDataType.Int, 4, UtilCommons.IsNull(oAttr.NumericPrecision), oAttr.NumericPrecision);
            oDataProvider.AddParameter("@numericScale", EDataType.Int, 4, UtilCommons.IsNull(oAttr.NumericScale), oAttr.NumericScale);
            oDataProvider.AddParameter("@idAttrib", EDataType.Int, 4, idAttrib);
 
            // Only these three columns are touched, so the values just written by the main INSERT
            // or UPDATE stay as they are.
            const string sqlUpdate = "UPDATE Attrib SET dataType = @dataType, numericPrecision = @numericPrecision, numericScale = @numericScale WHERE idAttrib = @idAttrib";
            oDataProvider.RunQuery(sqlUpdate);
        }

        /// <summary>
        /// Method to determine if exists any reference attribute that reference the entity
        /// </summary>
        /// <param name="idEnt">Entity to search for relations</param>
        /// <returns>True, if references are found, False otherwise</returns>
        public static bool ExistsRelatedAttribsToEntity(int idEnt)
        {
            // Returns true when any ATTRIB row has idEntRelated equal to idEnt. The using block
            // disposes the provider directly.
            using (var provider = GetDataProvider())
            {
                // idEnt is an int, so formatting it into the SQL yields only a number.
                var query = String.Format("SELECT COUNT(0) FROM ATTRIB WHERE idEntRelated = {0}", idEnt);

                //Get the result
                var result = provider.RunQueryScalar(query);
                // A null scalar is treated as no references, and any count above zero means the
                // entity is referenced.
                return result != null && Convert.ToInt32(result) > 0;
            }
        }
    }
}
