/*
 * Entity whose instances are read from a local replicated table through the data-access facade,
 * with every result marked local. Creation is allowed only when a setting is "1", and even then it
 * inserts nothing and returns the current surrogate key. Updates are accepted only for attributes
 * excluded from the external source, and deletes always throw. The business key metadata is built
 * in the constructor, and the same key facade later builds BusinessKey from row values in
 * AssignSurrogateKeyValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;
using Prirenor.Settings;
using Prirenor.Trace;

namespace PrireNor.EntityManager
{
    internal sealed class ReplicatedEntity : EntityClassInterfaceMetadataBase
	{
		/// <summary>
		/// Initializes an instance of ReplicatedEntity by the id of the Entity
		/// </summary>
        internal ReplicatedEntity(int idEntity) : base(idEntity)
        {
            BusinessKeyMetadata = _keyFacadeBuilder.Value.BuildMetadata(((IMetadataEntity)this).KeyAttributesMetadata, BusinessKeyMapping);
        }

        public override DataTable GetIndices(string sEntIndex, string sSource)
		{
            return _entityDAFacade.Value.GetIndices(sEntIndex, sSource);
		}

        /// <summary>
        /// Always false for this class.
        /// </summary>
        internal override bool IsVirtualized
        {
            get { return false; }
        }

        /// <summary>
        /// Instances of replicated entities can only be created when the setting allows it
        /// </summary>
        protected override object AddEntity(Dictionary<string, CAttribData> htAddCols, Dictionary<string, SharedMD.SystemAttrib> sysAttribValues, bool validateBK = true)
        {
            // The setting check comes first; if it fails, the method throws, and if it passes, no
            // row is written and the current m_oSurrogateKeyValue is returned.
            if(!AllowCreationOnXPathOfReplicatedEntities())
                throw new CEntityManagerException(BaseApplicationException.ENumberError.errEntityCannotManipulate,
                    "Instances of Replicated Entities can not be Created");

            return m_oSurrogateKeyValue;
        }

        protected override bool UpdateEntity(Dictionary<string, CAttribData> htUpdateCols, bool bDisabledChange)
        {
            // Every updated column must belong to an attribute marked ExcludeFromExternalSource; a
            // single replicated attribute rejects the whole update before any write.
            foreach (var attribValue in htUpdateCols.Values)
            {
                if(!AttributesID[attribValue.Id].ExcludeFromExternalSource)
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.errEntityCannotManipulate, 
                        "Attributes included with replication cannot be Updated");
            }

            // The disabled column is written only when bDisabledChange is set, and
            // BAInstanceCacheDate gets the local current time only when InstanceCacheTimeOut is
            // above zero.
            return _entityDAFacade.Value.UpdateEntity(this, BusinessKey, htUpdateCols, VirtualEntityMetadata.FromEntity(this),
                new DisabledColumnInfo { UpdateValue = bDisabledChange, Value = m_bDisabled }, 
                new InstanceCacheColumnInfo { ColumnName = "BAInstanceCacheDate", UpdateValue = InstanceCacheTimeOut > 0, Value = DateTime.Now });
        }

        /// <summary>
        /// Delete operations of replicated entities is not implemented yet
        /// </summary>
        protected override bool DeleteEntity()
        {
            throw new CEntityManagerException(BaseApplicationException.ENumberError.errEntityCannotManipulate, 
                "Instances of Replicated Entities can not be Deleted");
        }

        protected override bool GetDisabledFlag(DataRow drAttribValueRow)
        {
            return Convert.ToBoolean(drAttribValueRow[DisabledColumnName]);
        }

        protected override Guid GetGuid(DataRow drAttribValueRow)
        {
            // The GUID is read as text and parsed, so a value that is not in a GUID format makes
            // Guid.Parse throw FormatException.
            return Guid.Parse(drAttribValueRow[SurrogateGuidKey].ToString());
        }

        protected override bool SetEmptyKeyAttribsAndReturnTrueIfAllKeyAttributesAreFilled(Dictionary<string, CAttribData> htAddCols)
        {
            // Returns false whatever is passed and leaves htAddCols untouched, so key attributes
            // are never reported as all filled.
            return false;
        }

        /// <summary>
        /// External sources values
        /// </summary>
        protected override DataTableResult GetAttributesValues(string sColList)
        {
	        DataTable dt;
            try
            {
                // Any failure, from the read or from the decryption below, is wrapped as
                // errExecCommandFailed with the original kept as the inner exception.
                dt = _entityDAFacade.Value.GetEntityInstanceFromTable(
                    this, 
                    VirtualEntityMetadata.FromEntity(this), 
                    sColList,
                    "");
                // Passed by ref because the method may replace dt with a table holding the
                // converted encrypted columns.
                ChangeEncryptedColumnsFromInstances(this, ref dt);
            }
            catch (Exception ex)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.errExecCommandFailed,
                    "CEntity - Replicated Entity Exception", ex);
            }
            // IsLocal true is what AssignSurrogateKeyValue hands to the key builder along with the
            // first row.
            return new DataTableResult { Data = dt, IsLocal = true };
		}

        protected override bool TryGetAttributesValues(string columnList, out DataTableResult result)
        {
            result = null;
            DataTable dt;
            try
            {
                // A false from the facade means no instance was found; result stays null. Unlike
                // GetAttributesValues, the catch below drops the original exception.
                if (!_entityDAFacade.Value.TryGetEntityInstanceFromTable(this,
                    VirtualEntityMetadata.FromEntity(this), columnList, out dt))
                    return false;
                ChangeEncryptedColumnsFromInstances(this, ref dt);
            }
            catch
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.errExecCommandFailed,
                    "CEntity - Entity Replicated: Must not access external source");
            }
            result = new DataTableResult { Data = dt, IsLocal = true };
	        return true;
        }

        protected override DataTable GetEntitySchema(string columnList)
        {
            DataTable schema = _entityDAFacade.Value.GetEntitySchema(this, VirtualEntityMetadata.FromEntity(this), columnList, "");
            // The schema gets the same encrypted-column handling as instance data, so column types
            // line up with the values returned.
            ChangeEncryptedColumnsFromSchemas(this, ref schema);
            return schema;
        }

        public override bool ExistsEntityInstanceFast(Object surrogateKeyValue)
        {
            return _entityDAFacade.Value.ExistsEntityInstanceVirtual(this, surrogateKeyValue);
        }

        private static bool AllowCreationOnXPathOfReplicatedEntities()
        {
            // Only the exact string "1" enables creation.
            return CSettingsFactory.Settings["IgnoreExceptionOnSetXpathForReplicatedEntity"] == "1";
        }
    }
}
