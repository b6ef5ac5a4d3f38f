/*
 * Represents one attribute of an entity instance: its metadata, held in a CAttributeSharedMD
 * filled from a metadata DataRow, and its current value. The Value getter loads the value lazily
 * from the containing entity's source, either a database table or an external provider, the first
 * time it is read for an entity that is not new. The Value setter converts the incoming value,
 * flags Changed when it differs from the previous one, clears cached related entities, and pushes
 * the change to key attributes that share the same external source column. InternalValue stores a
 * value without change tracking. Most other properties read straight through to the shared
 * metadata record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA;
using System.Drawing;
using Prirenor.Expression;
using Prirenor.BusinessEntities.Entities;
using System.Runtime.InteropServices;
using Prirenor.UtilCommon;
using Prirenor.Metadata;
using Prirenor.Interfaces.Entities;
using System.Runtime.Remoting;
using Prirenor.Metadata.Provider;
using System.IO;
using Prirenor.Injection;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.Metadata.Assembly;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager
{
    public class CAttribute: IDisposable, ICloneable, IMetadataAttribute
    {
        #region Attributes
        /// <summary>
        /// Metadata record filled by SetFieldsFromDataRow or passed to the cloning constructor.
        /// Nearly every descriptive property reads from it.
        /// </summary>
        protected CAttributeSharedMD m_AttSharedMD;
        /// <summary>
        /// Cached attribute value. It starts as DBNull after InitializeFields and reflects the
        /// source only once m_bValueSet is true or the entity is new.
        /// </summary>
        protected Object m_oValue;
        /// <summary>
        /// Set to true only by the Value setter when the converted value differs. It is cleared
        /// only on the new-entity null path, so setting a value back to its original keeps Changed
        /// true.
        /// </summary>
        protected bool m_bChanged;
        /// <summary>
        /// Cached related entity instance, resolved on demand by RelatedEntity and cleared by
        /// ResetRelatedEntities.
        /// </summary>
        protected CEntity m_oRelatedEntity;
        protected CEntity m_oEntity;
        /// <summary>
        /// When true, the Value setter returns immediately and ignores the assignment.
        /// </summary>
        protected bool m_bSetValueDisabled;
        protected bool m_bDisposed;
        /// <summary>
        /// Marks m_oValue as already loaded or assigned, so GetValue is not called again.
        /// </summary>
        protected bool m_bValueSet;
        #endregion Attributes

        #region IMetadataAttribute pass-through members
        /// <summary>
        /// Returns null when IdRelatedEntity is zero or negative. Otherwise it returns the cached
        /// related entity if one exists, or falls back to a metadata lookup by id; ?? binds tighter
        /// than ?:, so the fallback applies only in the positive branch.
        /// </summary>
        IMetadataEntity IMetadataAttribute.RelatedEntity 
        {
            get {
                return IdRelatedEntity > 0 
                    ? (IMetadataEntity) m_oRelatedEntity ?? CEntityManager.GetEntityForMetadata(IdRelatedEntity)
                    : null;
            }
        }

        // Explicit interface member definition
        IMetadataEntity IMetadataAttribute.ContainingEntity { get { return ContainingEntity; } }
        #endregion IMetadataAttribute pass-through members

        #region Public Properties

        public virtual int Id { get { return m_AttSharedMD.m_idAttrib; } }

        public Guid GuidAttrib { get { return m_AttSharedMD._guidAttrib; } }

        public Guid? IdContentType { get { return m_AttSharedMD.m_idContentType; } }

        public string Name { get { return m_AttSharedMD.m_sName; } }

        /// <summary>Whether the attribute's values are localized (read from its metadata).</summary>
        public bool Localizable { get { return new CEntityMD(null, m_oEntity.Id).Attributes[Name]?.Localizable ?? false; } }

        public string DisplayName { get { return m_AttSharedMD.m_sDisplayName; } }

        public string Description { get { return m_AttSharedMD.m_sDescription; } }

        public string HelpText { get { return m_AttSharedMD.m_sHelpText; } }

        /// <summary>
        /// Maps the attribute's data type to a .NET type, defaulting to string for any type not
        /// listed. For example, BigInt gives Int64, Money gives Decimal, RelOneToMany gives Guid,
        /// and NBool gives string.
        /// </summary>
        public Type PlatformType
        {
            get
            {
                Type result = typeof(string);

                switch (this.AttributeType.DataType)
                {
                    case EDataType.NVarChar:
                    case EDataType.NText:
                    case EDataType.NChar:
                    case EDataType.Varchar2:
                    case EDataType.Raw:
                    case EDataType.Clob:
                        result = typeof(string);
                        break;
                    case EDataType.NBool:
                        result = typeof(string);
                        break;
                    case EDataType.SmallInt:
                        result = typeof(Int16);
                        break;
                    case EDataType.Int:
                        result = typeof(Int32);
                        break;
                    case EDataType.BigInt:
                        result = typeof(Int64);
                        break;
                    case EDataType.Money:
                    case EDataType.Float:
                    case EDataType.Numeric:
                    case EDataType.Decimal:
                    case EDataType.Float40:
                        result = typeof(Decimal);
                        break;
                    case EDataType.DateTime:
                    case EDataType.NDateTime:
                        result = typeof(DateTime);
                        break;
                    case EDataType.Boolean:
                        result = typeof(Boolean);
                        break;
                    case EDataType.Bytes:
                    case EDataType.Image:
                    case EDataType.LongRaw:
                        result = typeof(byte[]);
                        break;
                    case EDataType.RelOneToMany:
                        result = typeof(Guid);
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Comes from the attribute type read from attribAttributeType. AttribDataType, by
        /// contrast, comes from the optional DATA_TYPE column.
        /// </summary>
        public virtual EDataType Type { get { return m_AttSharedMD._attributeType.DataType; } }

        /// <summary>
        /// Null when the metadata row had no DATA_TYPE column or its value did not parse as an
        /// EAttributeType.
        /// </summary>
        public virtual EDataType? AttribDataType
        {
            get
            {
                if (m_AttSharedMD._attributeDataType != null)
                {
                    return m_AttSharedMD._attributeDataType.DataType;
                }
                else
                {
                   return null; 
                }
            }
        }

        public PrireNor.Defs.EntityManager.MD.IAttributeTypeMD AttributeType { get { return m_AttSharedMD._attributeType; } }

        /// <summary>
        /// Maps Upload to RenderType.Upload and Image to RenderType.Image. GetDisplayType differs:
        /// it maps Upload to Link and has no Image case.
        /// </summary>
        public RenderType DisplayType
        {
            get
            {
                RenderType displayType = Prirenor.BusinessEntities.Forms.RenderType.None;

                switch (m_AttSharedMD._attributeType.AttributeType)
                {
                    case EAttributeType.ATTEMAIL:
                        displayType = Prirenor.BusinessEntities.Forms.RenderType.eMail;
                        break;
                    case EAttributeType.Web:
                        displayType = Prirenor.BusinessEntities.Forms.RenderType.Link;
                        break;
                    case EAttributeType.Upload:
                        displayType = Prirenor.BusinessEntities.Forms.RenderType.Upload;
                        break;
                    case EAttributeType.Image:
                        displayType = Prirenor.BusinessEntities.Forms.RenderType.Image;
                        break;
                }
                return displayType;
            }
        }

        public int MaxLength { get { return m_AttSharedMD.m_iMaxLength; } }

        public string Source { get { return m_AttSharedMD.m_sSource; } }
        
        public bool Automapped { get { return m_AttSharedMD._automapped; } }

        public int IdEnt { get { return m_AttSharedMD.m_idEntity; } }

        public virtual int IdRelatedEntity { get { return m_AttSharedMD.m_idRelatedEntity; } }

        public Object DefaultValue { get { return m_AttSharedMD.m_oDefaultValue; } }

        public String QuotedSource{get{return CDAUtil.DefaultDP.GetQuotedName(Source);}}

        public String ExternalSource{get{return m_AttSharedMD.m_sExternalSource;}}

        public Boolean ExcludeFromExternalSource { get { return m_AttSharedMD.m_bExcludeFromExternalSource; } }

        public Boolean AutoFillFromExternalSource { get { return m_AttSharedMD.m_bAutoFillFromExternalSource; } }

        /// <summary>
        /// Uses ExternalSource when it is not blank, otherwise Source. Splits on commas and spaces,
        /// drops empty pieces, and unquotes each column through the containing entity, e.g. "C1,
        /// C2" yields two unquoted column names.
        /// </summary>
        string[] IMetadataAttribute.ExternalSourceAsUnquotedColumnArray { get {
            return (!String.IsNullOrWhiteSpace(ExternalSource) ? ExternalSource : Source)
                   .Split(new char[] {',', ' '}, StringSplitOptions.RemoveEmptyEntries)
                   .Select(column => UnuoteOnExternalSource(column.Trim()))
                   .ToArray();
            }
        }
        /// <summary>
        /// Precomputed in SetFieldsFromDataRow by splitting ExternalSource on commas only and
        /// quoting each trimmed column.
        /// </summary>
        public String[] ExternalSourceAsQuotedColumnArray { get { return m_AttSharedMD._externalSourceAsQuotedColumnArray; } }

        /// <summary>
        /// Only relation attributes whose related entity is external-source or replicated are
        /// checked. Returns the name of the first attribute in the containing entity that is not
        /// excluded from the external source, is not a relation, and has an ExternalSource string
        /// exactly equal to this one. Returns an empty string otherwise.
        /// </summary>
        public String AttribWithSameExtSrc 
        { 
            get 
            {
                string sameExtSrcAttribName = string.Empty;

                if (m_AttSharedMD.m_idRelatedEntity > 0)
                {
                    CEntity relatedEntity = CEntityManager.GetEntity(m_AttSharedMD.m_idRelatedEntity);
                    if (relatedEntity.SourceType == EntitySourceType.ExternalSource || relatedEntity.Replicated)
                    {
                        // Checking if exists an attribute with the same external source
                        string relatedExternalSourceForAttribName = m_AttSharedMD.m_sExternalSource;
                        foreach (CAttribute Attrib in m_oEntity.Attributes.Values)
                        {
                            if (!Attrib.ExcludeFromExternalSource
                                && Attrib.ExternalSource == relatedExternalSourceForAttribName 
                                && Attrib.IdRelatedEntity == 0)
                            {
                                sameExtSrcAttribName = Attrib.Name;
                                break;
                            }
                        }
                    }

                }

                return sameExtSrcAttribName;
            } 
        }

        /// <summary>
        /// Null when there is no related entity. For each quoted column of this attribute's
        /// external source, it adds the Id of the first non-excluded, non-relation attribute whose
        /// first quoted column matches case-insensitively. Columns with no match are skipped, so
        /// the array can be shorter than the column list. It is empty when the related entity is
        /// neither external-source nor replicated.
        /// </summary>
        internal int[] RelatedAttributesId
        {
            get
            {
                if (m_AttSharedMD.m_idRelatedEntity <= 0)
                {
                    return null;
                }

                CEntity relatedEntity = CEntityManager.GetEntity(m_AttSharedMD.m_idRelatedEntity);
                List<int> relatedKeyAttribs = new List<int>();

                if (relatedEntity.SourceType == EntitySourceType.ExternalSource || relatedEntity.Replicated)
                {
                    List<string> relatedExternalSourceForAttribNameCollection = new List<string>(
                        ExternalSourceAsQuotedColumnArray);

                    foreach (string relatedExternalSourceForAttribName in relatedExternalSourceForAttribNameCollection)
                    {
                        foreach (CAttribute Attrib in m_oEntity.Attributes.Values)
                        {
                            if (!Attrib.ExcludeFromExternalSource
                                && Attrib.IdRelatedEntity == 0
                                && String.Compare(
                                        relatedExternalSourceForAttribName,
                                        Attrib.ExternalSourceAsQuotedColumnArray[0],
                                        StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                relatedKeyAttribs.Add(Attrib.Id);
                                break;
                            }
                        }
                    }
                }
                return relatedKeyAttribs.ToArray();
            }
        }

        public virtual Object Value
        {
            get
            {
                // For a new entity nothing is loaded, so the getter returns m_oValue as it stands,
                // initially DBNull.
                if (!m_bValueSet && !m_oEntity.NewEntity)
                {
                    m_oValue = GetValue();
                    m_bValueSet = true;
                }
                return m_oValue;
            }
            set
            {
                // Assignments are ignored entirely while disabled or when the attribute is
                // auto-filled from the external source.
                if (m_bSetValueDisabled) return;
                // Avoid fill external source value since an overwrite is not possible
                if (AutoFillFromExternalSource) return;

                // If not loaded, load value from source
                if (!m_bValueSet && !m_oEntity.NewEntity)
                {
                    m_oValue = GetValue();
                    m_bValueSet = true;
                }

                // Determine the previous value of the attribute
                Object previousValue = (UtilCommons.IsNull(m_oValue) || m_oValue.ToString().Length <= 0)
                    ? DBNull.Value : m_oValue;

                // Determine the new value of the attribute
                Object newValue = CEMUtil.GetNewValue(value, AttributeType.DataType, Name);
                m_oValue = newValue;

                // Is null value and entity is new => old code comparing is calling unnecessarily the containing entity loading
                if (UtilCommons.IsNull(newValue) && m_oEntity.NewEntity)
                {
                    m_bChanged = false;
                    return;
                }

                // Determine if the new value is different from the old one
                if (!newValue.Equals(previousValue))
                {
                    // Update the attribute value and flag it as modified
                    m_bChanged = true;
                    // The related-entity caches must be cleared before propagation, so that
                    // RelatedEntity, read in UpdateSameExternalSourceAttributes, resolves again
                    // using the new key in m_oValue.
                    ResetRelatedEntities();

                    UpdateSameExternalSourceAttributes();
                }
                m_bValueSet = true;
            }
        }

        public Object ValueLocalized
        {
            get
            {
                // Only Parameter entities with a non-null text value are translated. The resource
                // catalog is queried by attribute Id, entity surrogate key and the current text.
                // Every other case returns Value unchanged.
                if (m_oEntity.Type == EntityType.Parameter && Value != null && Value != DBNull.Value && AttributeType.IsText)
                {
                    // It is a string, then look for it translation
                    return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringEntity(this.Id, m_oEntity.SurrogateKeyValue, Value.ToString());
                }
                return this.Value;
            }
        }

        public virtual CEntity RelatedEntity
        {
            get
            {
                if (IdRelatedEntity > 0)
                {
                    // Resolved from m_oValue directly rather than Value, so reading it does not
                    // trigger a load. With no value it asks for the entity by id only; otherwise
                    // it asks for the instance keyed by the value. The result is cached until
                    // ResetRelatedEntities.
                    if (m_oRelatedEntity == null)
                    {
                        m_oRelatedEntity = UtilCommons.IsNull(m_oValue)
                            ? CEntityManager.GetEntity(IdRelatedEntity) 
                            : CEntityManager.GetEntity(IdRelatedEntity, m_oValue);
                    }
                    return m_oRelatedEntity;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool Changed { get { return m_bChanged; } }

        internal object InternalValue
        {
            get { return m_oValue; }
            set {
                    // Converts and stores the value and marks it loaded, but skips the
                    // SetValueDisabled and auto-fill checks. It leaves m_bChanged untouched and
                    // does not propagate to attributes sharing the external source.
                    Object newValue = CEMUtil.GetNewValue(value, AttributeType.DataType, Name);
                    m_oValue = newValue;
                    m_bValueSet = true;

                    ResetRelatedEntities();
                } 
        }

        internal bool InternalChanged
        {
            get { return m_bChanged; }
            set { m_bChanged = value; }
        }

        internal bool ValueSet
        {
            get { return m_bValueSet; }
            set { m_bValueSet = value; }
        }

        internal CEntity ContainingEntity 
        {
            get { return m_oEntity; }
            set { m_oEntity = value; }
        }

        internal Boolean SetValueDisabled 
        {
            get { return m_bSetValueDisabled; }
            set { m_bSetValueDisabled = value; }
        }

#endregion Public Properties

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        internal CAttribute() { }



        internal CAttribute(CEntity continingEntity, DataRow drAttributeMD)
        {
            // The containing entity must be set before SetFieldsFromDataRow, because quoting the
            // external source columns goes through it. InitializeFields creates the shared record
            // that SetFieldsFromDataRow fills.
            m_oEntity = continingEntity;
            InitializeFields();
            SetFieldsFromDataRow(drAttributeMD);
        }

        /// <summary>
        /// Create a cloned attribute using existing data.
        /// </summary>
        internal CAttribute(CAttributeSharedMD attributeSharedMD, Object testValue,
            CEntity testContainingEntity, CEntity testRelatedEntity)
        {
            // m_bValueSet is set to true here, so the Value getter returns the given value and
            // never loads from the source.
            m_AttSharedMD = attributeSharedMD;
            m_oValue = testValue;
            m_oEntity = testContainingEntity;
            m_oRelatedEntity = testRelatedEntity;
            m_bValueSet = true;
        }

        public void Dispose()
        {
            if (!m_bDisposed)
            {
                // Only records that Dispose was called. Nothing else is released here.
                m_bDisposed = true;
            }
        }


        #endregion Constructors

        #region ICloneable interface

        /// <summary>
        /// Creates a copy of the current object. 
        /// </summary>
        /// <returns>Cloned CAttribute object.</returns>
        public object Clone()
        {
            // After the memberwise copy, CloneReferences reads the source's Value. That read may
            // load the source attribute's value from its entity's source first.
            CAttribute clonedAttribute = (CAttribute)this.MemberwiseClone();
            clonedAttribute.CloneReferences(this);
            return clonedAttribute;
        }
        #endregion ICloneable interface
     

        #region Public Methods
        /// <summary>
        /// Maps email to eMail, and both Web and Upload to Link. Every other attribute type gives
        /// None.
        /// </summary>
        public RenderType GetDisplayType()
        {
            RenderType displayType = Prirenor.BusinessEntities.Forms.RenderType.None;
            switch (this.AttributeType.AttributeType)
            {
                case EAttributeType.ATTEMAIL:
                    displayType = Prirenor.BusinessEntities.Forms.RenderType.eMail;
                    break;
                case EAttributeType.Web:
                case EAttributeType.Upload:
                    displayType = Prirenor.BusinessEntities.Forms.RenderType.Link;
                    break;
            }
            return displayType;
        }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Sets atribute fields based on the entity meta data
        /// </summary>
        /// <param name="drAttributeMD">Attribute record meta data</param>
        protected void SetFieldsFromDataRow(DataRow drAttributeMD)
        {
		    // idAttrib, attribName, attribDisplayName, attribSrc, idEnt, attribExclExtSrc,
		    // attribAutoExtSrc, automapped and guidAttrib are read by direct cast or conversion,
		    // so these must be present and non-null. Description and help text default to "".
		    m_AttSharedMD.m_idAttrib = Convert.ToInt32(drAttributeMD["idAttrib"]);
		    m_AttSharedMD.m_sName = (string)drAttributeMD["attribName"];
		    m_AttSharedMD.m_sDisplayName = (string)drAttributeMD["attribDisplayName"];
		    m_AttSharedMD.m_sDescription = UtilCommons.NullToString(drAttributeMD["attribDescription"], "");
		    m_AttSharedMD.m_sHelpText = UtilCommons.NullToString(drAttributeMD["attribHelpText"], "");
		    m_AttSharedMD.m_idContentType =  drAttributeMD["idContentType"] != System.DBNull.Value ? Guid.Parse(drAttributeMD["idContentType"].ToString()): new Guid?();

		    // When attribAttributeType is null the attribute type stays null. Otherwise it is
		    // fetched from the attribute type manager.
		    var attributeTypeId = UtilCommons.NullToEnum(typeof(EAttributeType), drAttributeMD["attribAttributeType"], null);
		    m_AttSharedMD._attributeType = attributeTypeId != null
		        ? ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.EntityManager.MD.IAttributeTypeManager>.Service.GetAttributeType((EAttributeType) attributeTypeId)
		        : null;

            // DATA_TYPE is optional. "NVARCHAR2" is mapped to "NVARCHAR" before a case-insensitive
            // enum parse, and a value that does not parse leaves the data type unset.
            if (drAttributeMD.Table.Columns.Contains("DATA_TYPE"))
            {
                EAttributeType attributeTypeValue;
                var type = drAttributeMD["DATA_TYPE"].ToString().Equals("NVARCHAR2") ? "NVARCHAR" : drAttributeMD["DATA_TYPE"].ToString();

                if (Enum.TryParse(type, true, out attributeTypeValue))
                {
                    m_AttSharedMD._attributeDataType = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.EntityManager.MD.IAttributeTypeManager>.Service.GetAttributeType(attributeTypeValue);
                }
            }

            m_AttSharedMD.m_sSource = (string)drAttributeMD["attribSrc"];
		    m_AttSharedMD.m_idEntity = Convert.ToInt32(drAttributeMD["idEnt"]);
            m_AttSharedMD.m_idRelatedEntity = UtilCommons.NullToInt(drAttributeMD["idEntRelated"], 0);
            // Uses attribSize when it is present, otherwise CHARACTER_MAXIMUM_LENGTH, and 0 when
            // that is null too.
            m_AttSharedMD.m_iMaxLength = UtilCommons.IsNull(drAttributeMD["attribSize"]) ? UtilCommons.NullToInt(drAttributeMD["CHARACTER_MAXIMUM_LENGTH"], 0) : UtilCommons.NullToInt(drAttributeMD["attribSize"], 0);
            object objExternalSource = drAttributeMD["attribExtSrc"];
		    // Falls back to Source when attribExtSrc is null or blank. This relies on m_sSource
		    // having been assigned just above.
		    m_AttSharedMD.m_sExternalSource = objExternalSource == null || UtilCommons.IsEmpty((Object)(objExternalSource.ToString().Trim()))
		        ? Source
		        : (string) objExternalSource;
		    // Each flag is true only when the stored number is exactly 1.
		    m_AttSharedMD.m_bExcludeFromExternalSource = Convert.ToInt32(drAttributeMD["attribExclExtSrc"]) == 1;
		    m_AttSharedMD.m_bAutoFillFromExternalSource = Convert.ToInt32(drAttributeMD["attribAutoExtSrc"]) == 1;

		    // Without COLUMN_DEFAULT, the default value stays DBNull as set by InitializeFields.
		    // Otherwise it is parsed from the column's default expression for the attribute's data
		    // type.
		    if (!UtilCommons.IsNull(drAttributeMD["COLUMN_DEFAULT"]))
		    {
		        m_AttSharedMD.m_oDefaultValue = CEMUtil.GetDefaultValueFromExpression(drAttributeMD["COLUMN_DEFAULT"].ToString(),
		            AttributeType.DataType);
		    }

		    // Splits on commas only and quotes each trimmed column through the containing entity,
		    // e.g. "C1, C2" gives two quoted names.
		    var tempColumn = ExternalSource.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
		    m_AttSharedMD._externalSourceAsQuotedColumnArray = tempColumn.Select(column => QuoteOnExternalSource(column.Trim())).ToArray();

		    m_AttSharedMD._automapped = Convert.ToBoolean(drAttributeMD["automapped"]);

            m_AttSharedMD._guidAttrib = Guid.Parse(drAttributeMD["guidAttrib"].ToString());
	    }


        /// <summary>
        /// Gets the value of this attibute's field from the database
        /// </summary>
        /// <returns>Value of the actual field</returns>
        protected object GetValue()
        {
            Object oReturn = null;

            // Get the value based on the entity source type
            if (m_oEntity.SourceType == EntitySourceType.DBTable)
            {
                oReturn = CEntityDA.GetAttributeValue(m_oEntity.Source, m_oEntity.SurrogateKey, m_oEntity.EntityKeySource, m_oEntity.KeyAttributeColumns, m_oEntity.SurrogateKeyValue, this.Source, m_oEntity.Type, m_oEntity.ClosedInstancesTable, CEntityManager.BuildInheritanceJoin(m_oEntity.Id));
                if(this.AttributeType.IsEncrypted) oReturn = Cryptography.CryptographyFacade.Instance.DecryptData(Type, oReturn);

                return oReturn ;
            }
            else if (m_oEntity.SourceType == EntitySourceType.ExternalSource)
            {
                // When the entity uses a new class instance cache, nothing is fetched, and the
                // null result only passes through optional decryption.
                if (!ContainingEntity.NewClassInstanceCache)
                {
                    bool usingGlobalCache = false;
                    if (m_oEntity.InstanceCacheTimeOut > 0 || m_oEntity.GlobalCacheTimeOut > 0)
                    {
                        // When the global timeout is at least the instance timeout, only the
                        // global cache timeout check decides. Otherwise the instance cache date is
                        // compared first, and the global check runs only when the elapsed ticks do
                        // not exceed the instance timeout and a global timeout is set.
                        if (m_oEntity.GlobalCacheTimeOut >= m_oEntity.InstanceCacheTimeOut)
                        {
                            usingGlobalCache = CEMUtil.CheckGlobalCacheTimeout(m_oEntity);
                            if (!usingGlobalCache && m_oEntity.InstanceCacheTimeOut > 0)
                            {
                                usingGlobalCache = false;
                            }
                        }
                        else
                        {
                            DataTable table = ((PublicBusinessKey)ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).EntityDAFacade.GetEntityKeyInfoFromSurrogateKeyValue(m_oEntity, m_oEntity.SurrogateKeyValue);
                            if (DateTime.Now.Ticks - CEMUtil.GetInstanceCacheDate(table.Rows[0]["BAInstanceCacheDate"]).Ticks > m_oEntity.InstanceCacheTimeOut)
                            {
                                usingGlobalCache = true;
                            }
                            if (!usingGlobalCache && m_oEntity.GlobalCacheTimeOut > 0)
                            {
                                usingGlobalCache = CEMUtil.CheckGlobalCacheTimeout(m_oEntity);
                            }
                        }
                    }
                    // Excluded, inexistent or replicated entities, or usingGlobalCache being
                    // false, read through the entity DA facade by surrogate key value and Source.
                    // Only when usingGlobalCache is true and none of the other conditions hold is
                    // the value fetched through the custom provider's virtualization class, using
                    // the business key and ExternalSource.
                    if ((((ExcludeFromExternalSource || (m_oEntity.VirtualStatus == InstanceVirtualStatus.Inexistent)) || m_oEntity.Replicated) || !usingGlobalCache))
                    {
                        oReturn = ((PublicBusinessKey)ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).EntityDAFacade.GetAttributeValue(m_oEntity, m_oEntity.SurrogateKeyValue, this.Source);

                    }
                    else {
                        using (ICustomProviderDA providerDA = CEntityAssemblyManager.GetCustomProviderDAClass(new Provider
                        {
                            CatalogName = m_oEntity.ProviderName,
                            Id = m_oEntity.GuidProvider
                        }, new Assembly
                        {
                            CatalogName = m_oEntity.AssemblyProviderName
                        }, new AssemblyClass
                        {
                            CatalogName = m_oEntity.ClassProviderName,
                            Id = m_oEntity.GuidAssemblyClass
                        }, m_oEntity.ProviderMetadata))
                        {
                            var virtualizationDA = CEntityAssemblyManager.GetCustomVirtualizationDAClass(providerDA, new Assembly
                            {
                                CatalogName = m_oEntity.AssemblyEntityName
                            }, m_oEntity.ClassEntityName, m_oEntity.FullClassEntityName, m_oEntity.EntityMetadata);
                            oReturn = virtualizationDA.GetAttributeValue(m_oEntity.ExternalSource, Implementation.Adapters.CustomAdapterUtils.CustomizeKey(m_oEntity.BusinessKey), this.ExternalSource);
                        }
                    }
                        
                }
                if (this.AttributeType.IsEncrypted) oReturn = Cryptography.CryptographyFacade.Instance.DecryptData(Type, oReturn);
                return oReturn; 
            }

            else if (m_oEntity.SourceType == EntitySourceType.Memory)
            {
                // Memory entities are rejected with an exception. Any other source type falls
                // through and returns null.
                throw new CEntityManagerException(PrireNor.Defs.BaseApplicationException.ENumberError.errEntityManagerEntityNotSupported,
                    String.Format(CResources.GetResourceString("CAttributeDA_TypeNotSupported", "CEntityManager (Table {0}) - Entity source type not supported."), m_oEntity.Name));
            }

            // Not return null values
            return null;
        }


        /// <summary>
        /// Initializes class fields
        /// </summary>
        protected void InitializeFields()
        {
            m_AttSharedMD = new CAttributeSharedMD();
            // Both the current value and the default value start as DBNull, and the changed,
            // loaded and disabled flags start as false.
            m_oValue = m_AttSharedMD.m_oDefaultValue = DBNull.Value;
            m_bChanged = false;
            m_bValueSet = false;
            m_bSetValueDisabled = false;            
        }

        /// <summary>
        ///  Clone reference objects
        /// </summary>
        protected void CloneReferences(CAttribute oSourceAttribute)
        {
            m_oValue = oSourceAttribute.Value;
        }

        /// <summary>
        /// Clears this attribute's own cached related entity. For every Single_Multiple fact of the
        /// containing entity whose right entity's surrogate key column equals this attribute's
        /// Source, it drops the cached right entity so it reloads with the new key.
        /// </summary>
        protected void ResetRelatedEntities() {
            m_oRelatedEntity = null;
            foreach (CFact relFact in m_oEntity.Facts.Values) {
                // Invalidate cached entities on update of local (FK) attribute
                if (relFact.RelationType == FactRelationType.Single_Multiple
                    && relFact.InternalRightEntity != null
                    && CEntityManager.GetEntity(relFact.IdRightEntity).SurrogateKey == Source)
                {
                    relFact.InternalRightEntity = null;
                }
            }
        }

        protected void UpdateSameExternalSourceAttributes()
        {
            // If attribute is part of a virtual entity, then show to Rule about the change, but also update any other attribute with the same external source
            if (ContainingEntity.SourceType == EntitySourceType.ExternalSource 
                && ExternalSource.Length > 0 
                && IdRelatedEntity > 0)
            {
                // For column i of this attribute's external source, every other key attribute
                // whose ExternalSource equals that trimmed column gets the value of the related
                // entity's key attribute i, or null when this value is null. For example, with
                // "C1,C2" a key attribute with ExternalSource "C2" receives KeyAttributes[1].
                // These assignments go through the Value setter, so they obey its checks and can
                // propagate further.
                string[] splittedExternalSource = ExternalSource.Split(',');

                for (int index = 0; index < splittedExternalSource.Length; index++ )
                {
                    foreach (CAttribute currentAttrib in ContainingEntity.KeyAttributes) {
                        if (ReferenceEquals(currentAttrib, this)) {
                            continue;
                        }

                        if (currentAttrib.ExternalSource == splittedExternalSource[index].Trim()) {
                            if (!UtilCommons.IsNull(Value)) {
                                currentAttrib.Value = RelatedEntity.KeyAttributes[index].Value;
                            }
                            else {
                                currentAttrib.Value = null;
                            }
                        }
                    }
                }
            }
        }

        internal String QuoteOnExternalSource(String column)
        {
            // Both helpers delegate to the containing entity, so ContainingEntity must already be
            // set when they are called.
            return ContainingEntity.QuoteDBNameOnExternalSource(column);
        }
        internal String UnuoteOnExternalSource(String column)
        {
            return ContainingEntity.UnquoteDBNameOnExternalSource(column);
        }
        #endregion Internal Methods
    }
}
