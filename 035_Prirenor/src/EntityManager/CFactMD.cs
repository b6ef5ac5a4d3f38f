#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.BusinessEntities.Entities;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.MD.Migrator;
using Prirenor.Interfaces;
using Prirenor.Metadata.Adapter.Migrator.Entities.Relational;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using Vision.Util;
using Prirenor.Injection;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Maneja los metadatos de una instancia de Fact
    /// </summary>
    public class CFactMD : IDisposable
    {
        #region Atributos

        /// <summary>
        /// Guarda el ID del Fact
        /// </summary>
        private int m_idFact;
        /// <summary>
        /// Guarda el nombre del Fact
        /// </summary>
        private string m_sName;
        /// <summary>
        /// Guarda el DisplayName del Fact
        /// </summary>
        private string m_sDisplayName;
        /// <summary>
        /// Guarda el tipo de relación del Fact
        /// </summary>
        private FactRelationType m_eRelationType;
        /// <summary>
        /// Guarda la fuente del Fact
        /// </summary>
        private string m_sSource;
        /// <summary>
        /// Guarda el ID de la entidad izquierda
        /// </summary>
        private int m_idLeftEntity;
        /// <summary>
        /// Guarda el ID de la entidad derecha
        /// </summary>
        private int m_idRightEntity;
        /// <summary>
        /// Guarda la entidad izquierda (fuente)
        /// </summary>
        protected CEntityMD m_oLeftEntity;
        /// <summary>
        /// Guarda la entidad derecha (destino)
        /// </summary>
        protected CEntityMD m_oRightEntity;
        /// <summary>
        /// Indicates if the entity logging mechanism is enabled, avaliable only for MxM facts
        /// </summary>
        protected bool m_IsMMFactLogEnabled;
                
        /// <summary>
        /// Related parent relation, available only for MxM facts
        /// </summary>
        protected int m_IdParentRelation;

        /// <summary>
        /// Is bidirectional, available only for MxM facs
        /// </summary>
        protected bool m_IsBidirectional;
        
        /// <summary>
        /// Related parent Fact, available only for MxM facs
        /// </summary>
        protected CFactMD m_ParentFact;

        /// <summary>
        /// Display order of the fact
        /// </summary>
        protected int m_iDisplayOrder;

        /// <summary>
        /// Fact ID from other companies in a multiproject scenario
        /// </summary>
        private Guid _guidFact;

        /// <summary>
        /// Indicates if the fact is visible or protected
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Deployment state field
        /// </summary>
        private Prirenor.MD.Deployment.MetadataState _mtdState;

        #endregion

        #region Atributos complementarios

        /// <summary>
        /// Atributo que contendrá si se realizarón cambios
        /// </summary>
        private bool m_bChanged;
        /// <summary>
        /// Indica si es un nuevo objeto
        /// </summary>
        private bool m_bIsNew;
        
        /// <summary>
        /// Indicates if the new attribute source should be used or preserved when doing changes in the fact
        /// </summary>
        private bool m_useNewAttribSrc;
        
        /// <summary>
        /// Guarda la referencia a la DA de facts
        /// </summary>
        private CFactDA m_oFactDA;
        /// <summary>
        /// Valor antiguo del tipo de relación
        /// </summary>
        private FactRelationType m_eOldRelationType;
        /// <summary>
        /// Valor antiguo de la relación bidireccional
        /// </summary>
        private bool m_eOldBidirectional;        
        /// <summary>
        /// Valor antiguo de la entidad destino
        /// </summary>
        private int m_iOldRightEntity;
        /// <summary>
        /// Valor antiguo de la fuente
        /// </summary>
        private string m_sOldSource;
        /// <summary>
        /// Indica si el fact fue automapeado
        /// </summary>
        private bool m_automapped;

        #endregion

        #region Constructores

        /// <summary>
        /// Inicializar las variables del objeto
        /// </summary>
        internal CFactMD()
        {
            InitializeMembers();
            m_bIsNew = true;
        }
        /// <summary>
        /// Inicializar las variables del objeto partiendo de un DataRow de la metadata.Fact
        /// </summary>
        /// <param name="drFactData">Datarow de la metadata.Fact</param>
        internal CFactMD(DataRow drFactData)
        {
            InitializeMembers();
            SetFieldsFromDataRow(drFactData);
        }

        #endregion

        #region IDisposable
        /// <summary>
        ///     Destroys the object
        /// </summary>
        public void Dispose()
        {

        }
        #endregion

        #region Propiedades

        /// <summary>
        /// Obtiene el ID del Fact
        /// </summary>
        public int Id
        {
            get { return m_idFact; }
        }

        /// <summary>
        /// Carga y actualiza el nombre del Fact
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set
            {
                m_sName = value;
                m_bChanged = true;
            }
        }
        /// <summary>
        /// Carga y actualiza el DisplayName del Fact
        /// </summary>
        public string DisplayName
        {
            get { return m_sDisplayName; }
            set
            {
                m_sDisplayName = value;
                m_bChanged = true;
            }
        }
        /// <summary>
        /// Carga y actualiza el tipo de relación del Fact
        /// </summary>
        public FactRelationType RelationType
        {
            get { return m_eRelationType; }
            set
            {
                if (m_eRelationType != value)
                {
                    m_eRelationType = value;

                    // Many-to-many and one-to-one facts carry no attribute source. The source is
                    // cleared here so that the later validation in internalUpdate does not reject
                    // a stale value left over from one-to-many.
                    if( m_eRelationType == FactRelationType.Multiple_Multiple || m_eRelationType == FactRelationType.Single_Single )
                    {
                        m_sSource = string.Empty;
                    }

                    m_bChanged = true;
                }
            }
        }
        /// <summary>
        /// Carga y actualiza la fuente del Fact
        /// </summary>
        public string Source
        {
            get { return m_sSource; }
            set
            {
                // Assigning empty or null over an already empty source is a no-op. This keeps an
                // empty assignment from marking the fact as changed.
                if ((UtilCommons.IsNull(m_sSource) || m_sSource.Length == 0) &&
                    (UtilCommons.IsNull(value) || value.Length == 0))
                {
                    return;
                }

                if (m_sSource != value)
                {
                    // Only one-to-many facts take a free source, and any other relation type is
                    // left untouched. The source names the attribute on the right entity that
                    // holds the left key.
                    if (m_eRelationType == FactRelationType.Single_Multiple)
                    {
                        m_sSource = value;
                        m_bChanged = true;
                    }
                    else if (m_eRelationType == FactRelationType.Multiple_Multiple)
                    {
                        // A non-empty source on a many-to-many fact always throws. An empty one is
                        // stored only while the fact is new. For a saved fact the value (the
                        // link-table name) is kept.
                        if (!string.IsNullOrEmpty(value))
                        {   //If the fact multiple - multiple and it's trying to set source = error
                            throw new CEntityManagerException(
                                BaseApplicationException.ENumberError.CEM_INVALID_FACT_SOURCE_MM,
                                CResources.GetResourceString("CEntityMD_InvalidFactSourceMM",
                                "CFactMD - Invalid fact source, multiple-multiple facts don't have source defined."));
                        }
                        else if (m_bIsNew)
                        {   //Only if it's new fact and it's multiple - multiple
                            m_sSource = value;
                        }
                    }
                    else if (m_eRelationType == FactRelationType.Single_Single)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            throw new CEntityManagerException(
                                BaseApplicationException.ENumberError.CEM_INVALID_FACT_SOURCE_SS,
                                CResources.GetResourceString("CEntityMD_InvalidFactSourceSS",
                                "CFactMD - Invalid fact source, single-single facts don't have source defined."));
                        }
                        else if (m_bIsNew)
                        {
                            m_sSource = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Obtiene el ID de la entidad izquierda
        /// </summary>
        public int IdLeftEntity
        {
            get { return m_idLeftEntity; }
        }
        /// <summary>
        /// Obtiene el ID de la entidad derecha
        /// </summary>
        public int IdRightEntity
        {
            get { return m_idRightEntity; }
            set
            {
                m_idRightEntity = value;
                // Dropping the cached right entity makes the RightEntity getter reload it for the
                // new id.
                m_oRightEntity = null;
                m_bChanged = true;
            }
        }
        /// <summary>
        /// Indica si el objeto se cargó, modificó o es nuevo
        /// </summary>
        public bool Changed
        {
            get { return m_bChanged; }
        }
        /// <summary>
        /// Indica si es un objeto del tipo nuevo
        /// </summary>
        public bool IsNew
        {
            get { return m_bIsNew; }
        }

        /// <summary>
        /// Use new attribute source
        /// </summary>
        public bool UseNewAttribSrc
        {
            get { return m_useNewAttribSrc; }
            set { m_useNewAttribSrc = value; }
        }

        /// <summary>
        /// Obtiene la entidad izquierda (fuente)
        /// </summary>
        public CEntityMD LeftEntity
        {
            get
            {
                if (m_oLeftEntity == null)
                {
                    m_oLeftEntity = CEntityManagerMD.GetEntityMD(m_idLeftEntity);
                }

                return m_oLeftEntity;
            }
        }
        /// <summary>
        /// Obtiene la entidad derecha (destino)
        /// </summary>
        public CEntityMD RightEntity
        {
            get
            {
                if (m_oRightEntity == null)
                {
                    m_oRightEntity = CEntityManagerMD.GetEntityMD(m_idRightEntity);
                }

                return m_oRightEntity;
            }
        }
        /// <summary>
        /// Indicates if the entity logging mechanism is enabled, avaliable only for MxM facts
        /// </summary>
        public bool IsMMFactLogEnabled
        {
            get
            {
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    return m_IsMMFactLogEnabled;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Logging, bidirectionality and the parent are kept only for many-to-many facts.
                // For other types the setters force the default. The getters also hide any stored
                // value whenever the type is not many-to-many.
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    m_IsMMFactLogEnabled = value;
                } else {
                    m_IsMMFactLogEnabled = false;
                }
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Bidirectional Fact, available only for MxM facts
        /// </summary>
        public int IdMxMBidirectionalParentRelation
        {
            get
            {
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    return m_IdParentRelation;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    m_IdParentRelation = value;
                }
                else
                {
                    m_IdParentRelation = 0;
                }
                m_bChanged = true;
            }
        }
        
        /// <summary>
        /// Is MxM Bidirectional, available only for MxM facs
        /// </summary>
        public bool IsMxMBidirectional
        {
            get
            {
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    return m_IsBidirectional;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    m_IsBidirectional = value;
                }
                else
                {
                    m_IsBidirectional = false;
                }
                m_bChanged = true;
            }
        }

        /// <summary>
        /// Related parent Fact, available only for MxM facs
        /// </summary>
        public CFactMD ParentFact
        {
            get
            {
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    return m_ParentFact;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    m_ParentFact = value;
                    if (m_ParentFact == null)
                    {
                        // With no parent, the parent id is set to -1 rather than 0. Checks
                        // elsewhere use "<= 0", so both values mean "no parent".
                        IdMxMBidirectionalParentRelation = -1;
                    }
                    else
                    {
                        IdMxMBidirectionalParentRelation = m_ParentFact.Id;
                    }

                }
                else
                {
                    m_ParentFact = null;
                }

                m_bChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the display order of the fact
        /// </summary>
        public int DisplayOrder
        {
            get { return m_iDisplayOrder; }
            set { m_iDisplayOrder = value; m_bChanged = true; }
        }

        /// <summary>
        /// This is used when the metadata is imported and all the facts are not created, specially on bidirectional fact
        /// </summary>
        public string NameFactDestinationOrigin { get; set; }

        /// <summary>
        /// Allows load and update fact guid
        /// </summary>
        public Guid GuidFact
        {
            get { return _guidFact; }
            set { _guidFact = value;  m_bChanged = true; }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether Is Visible
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value;  m_bChanged = true; }
        }

        /// <summary>
        /// {> Metadata state <}
        /// </summary>
        public Prirenor.MD.Deployment.MetadataState MtdState
        {
            get { return _mtdState; }
        }

        /// <summary>
        /// Flag that tells if this Fact was automapped 
        /// </summary>
        public bool Automapped
        {
            get { return m_automapped; }
            set { m_automapped = value; m_bChanged = true; }
        }

        /// <summary>
        /// Internal Set method intended to create Entity graphs. For internal use only.
        /// </summary>
        internal int InternalIdLeftEntity
        {
            get
            {
                return m_idLeftEntity;
            }

            set
            {
                m_idLeftEntity = value;
            }
        }

        #endregion

        #region Métodos Generales

        /// <summary>
        /// Actualiza la información de la instancia en la DB
        /// </summary>
        /// <returns>True si se realizaron cambios</returns>
        public bool Update()
        {
            // Nothing is written, and no DDL is issued, unless a tracked property changed since
            // the last load or save.
            if (!m_bChanged)
            {
                return false;
            }


            return internalUpdate();
        }

        /// <summary>
        /// Verifica si el fact es usado
        /// </summary>
        public bool IsUsed()
        {
            return m_oFactDA.SearchFact(m_idFact);
        }

        /// <summary>
        ///  MigratorAdapter
        ///  Returns an object of type FactRelational from this Fact
        /// </summary>
        /// <returns>
        ///  new FactRelational with this Fact members
        /// </returns>
        public FactRelational GetRelationalObject()
        {
            return MigratorUtil.GetFactRelational(this);
        }

        #endregion

        #region Métodos Internos

        /// <summary>
        /// Genera el nombre interno de un fact
        /// </summary>
        /// <param name="sLeftEntitySource">Nombre de la fuente de la entidad izquierda</param>
        /// <param name="sRightEntitySource">Nombre de la fuente de la entidad derecha</param>
        /// <param name="sCurrentSource">Fuente actual del fact</param>
        /// <returns>Nombre de la fuente (interno) del fact</returns>
        private string GetFactInternalTableName(string sLeftEntitySource, string sRightEntitySource, string sCurrentSource)
        {
            // Builds the link-table name as "Left_Right". If that exceeds 26 characters, each side
            // is cut to at most 12 characters. For example, "CustomerOrders" and
            // "ProductCatalogue" give "CustomerOrde_ProductCatal", which is 25 characters.
            string InternalName = string.Format("{0}_{1}", sLeftEntitySource, sRightEntitySource);

            if (InternalName.Length > 26)
            {
                InternalName = sLeftEntitySource.Substring(0, Math.Min(12, sLeftEntitySource.Length)) + "_" + sRightEntitySource.Substring(0, Math.Min(12, sRightEntitySource.Length));
            }

            // The uniqueness probe runs only when there is no current source or the candidate
            // differs from it. Keeping the same name skips the existence check, so an existing
            // table is not treated as a clash with itself.
            if (sCurrentSource.Length == 0 || InternalName != sCurrentSource)
            {
                int iTemp = 1;
                string sNameTemp = InternalName;
                // Appends 1, 2, 3... until no table with the name exists. When the suffix would
                // push past 26 characters, the base is trimmed so that base plus suffix is exactly
                // 26. For example, a 26-character base with suffix 1 becomes its first 25
                // characters plus "1".
                while (m_oFactDA.ExistsTable(InternalName))
                {
                    InternalName = sNameTemp + iTemp.ToString();
                    if (InternalName.Length > 26)
                    {
                        // The base is trimmed from the untouched stem, so suffixes do not
                        // accumulate. The name goes "X1", then "X2", never "X12".
                        InternalName = sNameTemp.Substring(0, Math.Min(sNameTemp.Length, 26 - iTemp.ToString().Length)) + iTemp.ToString();
                    }
                    iTemp++;
                }
            }

            return InternalName;
        }
        /// <summary>
        /// Inicializa las variables para esta clase
        /// </summary>
        private void InitializeMembers()
        {
            //Inicializar variables de la clase
            m_sName = m_sDisplayName = m_sSource = String.Empty;
            m_eRelationType = FactRelationType.Single_Multiple;
            m_idLeftEntity = m_idRightEntity = -1;
            m_bChanged = false;

            //Variables complementarias
            m_oFactDA = new CFactDA();
            m_IsMMFactLogEnabled = false;
            m_IdParentRelation = 0;
        }
        /// <summary>
        /// Carga los campos del objeto a partir de un DataRow de la tabla MD_Fact
        /// </summary>
        /// <param name="drFactMD">Datarow de la tabla MD_Fact</param>
        private void SetFieldsFromDataRow(DataRow drFactMD)
        {
            //Cargar valores desde el DataRow
            m_idFact = Convert.ToInt32(drFactMD["idFact"]);
            m_sName = (string)drFactMD["factName"];
            m_sDisplayName = (string)drFactMD["factDisplayName"];
            m_eRelationType =
                (FactRelationType)UtilCommons.NullToEnum(typeof(FactRelationType), drFactMD["idFactRelationType"], null);
            m_sSource = UtilCommons.NullToString(drFactMD["factSrc"], "");
            m_idLeftEntity = Convert.ToInt32(drFactMD["idLeftEntity"]);
            m_idRightEntity = Convert.ToInt32(drFactMD["idRightEntity"]);
            m_IsMMFactLogEnabled = UtilCommons.NullToBool(drFactMD["factLogged"], false);
            m_IsBidirectional = UtilCommons.NullToBool(drFactMD["bidirectional"], false);
            m_IdParentRelation = UtilCommons.NullToInt(drFactMD["idParentRelation"], 0);
            // A null display order is read as -1.
            m_iDisplayOrder = UtilCommons.IsNull(drFactMD["factDisplayOrder"]) ? -1 : Convert.ToInt32(drFactMD["factDisplayOrder"]);

            m_eOldRelationType = m_eRelationType;
            m_iOldRightEntity = m_idRightEntity;
            m_sOldSource = m_sSource;
            m_eOldBidirectional = m_IsBidirectional;
            // This throws if guidFact is null or not a valid GUID.
            _guidFact = new Guid(drFactMD["guidFact"].ToString());
            _isVisible = Prirenor.UtilCommon.UtilCommons.NullToBool(drFactMD["isVisible"], false);
            _mtdState = (Prirenor.MD.Deployment.MetadataState)Convert.ToInt32(drFactMD["dplyFact"]);
            m_automapped = UtilCommons.NullToBool(drFactMD["automapped"], false);
        }

        /// <summary>
        /// Gets the related fact of another entity based on internal parent fact
        /// </summary>
        /// <param name="rightEntity">Right entity to look for</param>
        /// <param name="create">Create related fact if does not exist</param>
        /// <returns>CFact related to current Internal Parent Fact</returns>
        private CFactMD getRelatedFact(CEntityMD rightEntity, bool create)
        {            
            CFactMD relatedFact = null;
            // The mirror is the fact on the given entity whose parent relation id equals this
            // fact's id. The first match is used.
            foreach (CFactMD relfc in rightEntity.Facts.Values)
            {
                if (relfc.IdMxMBidirectionalParentRelation == this.Id)
                {
                    relatedFact = relfc;
                    break;
                }
            }
           
            // The non-short-circuit "&" evaluates both operands. With bool operands the result is
            // the same as "&&".
            if (relatedFact == null & create)
            {
                // The mirror fact is created on the right entity pointing back to this fact's left
                // entity. It uses this fact as its parent and the imported destination name cut to
                // 26 characters.
                relatedFact = RightEntity.AddFact(CString.FormatName(NameFactDestinationOrigin, 26), NameFactDestinationOrigin,
                       RelationType, null, InternalIdLeftEntity, IsMMFactLogEnabled, IsMxMBidirectional, this, NameFactDestinationOrigin, false);
            }
            return relatedFact;
        }

        /// <summary>
        /// Actualiza la información de la instancia en la DB
        /// </summary>
        /// <returns>True si se realizaron cambios</returns>
        private bool internalUpdate()
        {
            // This holds the right entity as it was before the change (falling back to the current
            // one), so old indexes, attributes and link tables can be removed from the correct
            // table.
            CEntityMD rightEntity;


            System.Diagnostics.Debug.WriteLine("Update of FACT metadata ---------->" + Name);
            switch (m_eRelationType)
            {
                case FactRelationType.Single_Multiple:

                    //If attribute is not found in right entity, refresh right entity attributes
                    if (!RightEntity.Attributes.Contains(m_sSource))
                    {
                        //Refresh entity's attributes from database
                        RightEntity.RefreshAttributes();

                        //If attribute still not found, throw exception
                        if (!RightEntity.Attributes.Contains(m_sSource))
                        {
                            throw new CEntityManagerException(
                                BaseApplicationException.ENumberError.
                                    CEM_INVALID_FACT_SOURCE,
                                CResources.GetResourceString(
                                    "CEntityMD_InvalidFactSource",
                                    "CFactMD - Invalid fact source, please check source is an attribute of fact's right entity."));
                        }
                    }

                    //La llave de la entidad origen tiene que tener el mismo tipo de dato que la fuente en la entidad destino
                    if (RightEntity.Attributes[m_sSource].Type != CEMUtil.GetDataTypeFromKeyType(LeftEntity.SurrogateKeyType) &&
                        (EDataType.Int) != CEMUtil.GetDataTypeFromKeyType(LeftEntity.SurrogateKeyType))
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_SOURCE_TYPE,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactSourceType",
                                "CFactMD - Invalid fact source, related attribute's type does not match entity key type."));
                    }
                    break;

                case FactRelationType.Multiple_Multiple:
                    if (m_bIsNew && !UtilCommons.IsEmpty(m_sSource))
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_SOURCE_MM,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactSourceMM",
                                "CFactMD - Invalid fact source, multiple-multiple facts don't have source defined."));
                    }
                    // Many-to-many link tables and one-to-one mappings need integer keys, so
                    // GUID-keyed entities are rejected on either side.
                    if (LeftEntity.SurrogateKeyType == EntityKeyType.Guid)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_KEYTYPE_LEFT,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactKeyTypeLeft",
                                "CFactMD - Invalid fact, related key for left entity must have data type Int."));
                    }
                    if (RightEntity.SurrogateKeyType == EntityKeyType.Guid)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_KEYTYPE_RIGHT,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactKeyTypeRight",
                                "CFactMD - Invalid fact, related key for right entity must have data type Int."));
                    }

                    break;

                case FactRelationType.Single_Single:
                    if (m_bIsNew && !UtilCommons.IsEmpty(m_sSource))
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_SOURCE_SS,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactSourceSS",
                                "CFactMD - Invalid fact source, single-single facts don't have source defined."));
                    }

                    //Check there's no other single-single fact with the same entity pair
                    foreach (CFactMD fact in LeftEntity.Facts.Values)
                    {
                        if (fact.Id != m_idFact && fact.RelationType == m_eRelationType &&
                            fact.IdRightEntity == m_idRightEntity)
                        {
                            throw new CEntityManagerException(
                                BaseApplicationException.ENumberError.
                                    CEM_INVALID_FACT_SOURCE_ALREADY_SS,
                                CResources.GetResourceString(
                                    "CEntityMD_InvalidFactSourceAlreadySS",
                                    "CFactMD - Invalid fact, there's already a single-single fact with the specified entity."));
                        }
                    }

                    //If exists, check the attribute mapping the source entity key is type INT or BIGINT
                    if (LeftEntity.Attributes.Contains(RightEntity.SurrogateKey) &&
                        LeftEntity.Attributes[RightEntity.SurrogateKey].Type !=
                        EDataType.Int &&
                        LeftEntity.Attributes[RightEntity.SurrogateKey].Type !=
                        EDataType.BigInt)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_INT,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactInt",
                                "CFactMD - Invalid fact, related attribute for left entity must have data type Int or BigInt."));
                    }

                    //If exists, check the attribute mapping the origin entity key is type INT or BIGINT
                    if (RightEntity.Attributes.Contains(LeftEntity.SurrogateKey) &&
                        RightEntity.Attributes[LeftEntity.SurrogateKey].Type !=
                        EDataType.Int &&
                        RightEntity.Attributes[LeftEntity.SurrogateKey].Type !=
                        EDataType.BigInt)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_INT_RIGHT,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactIntRight",
                                "CFactMD - Invalid fact, related attribute for right entity must have data type Int or BigInt."));
                    }

                    //Check both entities' key types
                    if (LeftEntity.SurrogateKeyType == EntityKeyType.Guid)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_KEYTYPE_LEFT,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactKeyTypeLeft",
                                "CFactMD - Invalid fact, related key for left entity must have data type Int."));
                    }
                    if (RightEntity.SurrogateKeyType == EntityKeyType.Guid)
                    {
                        throw new CEntityManagerException(
                            BaseApplicationException.ENumberError.
                                CEM_INVALID_FACT_KEYTYPE_RIGHT,
                            CResources.GetResourceString(
                                "CEntityMD_InvalidFactKeyTypeRight",
                                "CFactMD - Invalid fact, related key for right entity must have data type Int."));
                    }

                    break;
            }

            //Datos de la entidad destino antigua
            rightEntity = (m_iOldRightEntity > 0) ? CEntityManagerMD.GetEntityMD(m_iOldRightEntity) : RightEntity;

            //Si el tipo de relación cambió, hay que realizar operaciones DDL con fact
            if (m_eOldRelationType != m_eRelationType)
            {
                switch (m_eOldRelationType)
                {
                    case FactRelationType.Single_Multiple:
                        if (rightEntity.Attributes.Contains(m_sOldSource))
                        {
                            m_oFactDA.DeleteFactIndex(rightEntity.QuotedSource,
                                                      rightEntity.Attributes[m_sOldSource].QuotedSource);
                        }
                        break;
                    case FactRelationType.Multiple_Multiple:
                        //Determine if there's another fact with the same source
                        bool bOtherMMFacts = false;
                        //If there's no parent relation
                        if (m_IdParentRelation <= 0)
                        {
                            foreach (CFactMD relFc in RightEntity.Facts.Values)
                            {
                                // The table is kept while another fact on the right entity still
                                // uses the same table, excluding this fact's own mirror.
                                if (relFc.Source == m_sOldSource && relFc.m_IdParentRelation != this.Id)
                                {
                                    bOtherMMFacts = true;
                                    break;
                                }
                            }
                            if (!bOtherMMFacts && m_sOldSource.Length > 0)
                            {
                                m_oFactDA.DeleteFactInternalTable(m_sOldSource);
                            }
                        }
                        break;
                    case FactRelationType.Single_Single:

                        //Remove "old" attribute mapping from the left entity to the right entity
                        var ALeft = LeftEntity.Attributes[rightEntity.SurrogateKey];
                        ALeft.IdRelatedEntity = -1;
                        ALeft.Update();

                        //Remove "old" attribute mapping from the right entity to the left entity
                        var ARight = rightEntity.Attributes[LeftEntity.SurrogateKey];
                        ARight.IdRelatedEntity = -1;
                        ARight.Update();

                        m_oFactDA.DeleteFactIndex(LeftEntity.QuotedSource, rightEntity.SurrogateKey);
                        m_oFactDA.DeleteFactIndex(rightEntity.QuotedSource, LeftEntity.SurrogateKey);
                        break;
                }

                switch (m_eRelationType)
                {
                    case FactRelationType.Single_Multiple:
                        if (RightEntity.Attributes.Contains(m_sSource))
                        {
                            //Actualizar atributo (Entidad origen)
                            CAttributeMD attributeOM = RightEntity.Attributes[m_sSource];
                            attributeOM.IdRelatedEntity = m_idLeftEntity;
                            attributeOM.Update();

                            //Crear índice sobre la fuente (Entidad origen)
                            m_oFactDA.CreateFactIndex(RightEntity.QuotedSource,
                                                      RightEntity.Attributes[m_sSource].QuotedSource,
                                                      false);
                        }
                        break;
                    case FactRelationType.Multiple_Multiple:
                        // A mirror reuses its parent's link table. Only a fact without a parent
                        // creates a new table.
                        if (ParentFact == null)
                        {
                            m_sSource = GetFactInternalTableName(LeftEntity.Source, RightEntity.Source, string.Empty);
                            m_oFactDA.CreateFactInternalTable(m_sSource, LeftEntity, RightEntity);
                        }
                        else
                        {
                            m_sSource = ParentFact.Source;
                        }

                        break;
                    case FactRelationType.Single_Single:

                        //Actualizar atributo y crear índice (Entidad origen)
                        var aLeft = LeftEntity.Attributes.Contains(RightEntity.SurrogateKey)?
                            LeftEntity.Attributes[RightEntity.SurrogateKey] :
                            LeftEntity.AddAttribute(RightEntity.SurrogateKey, RightEntity.SurrogateKey, RightEntity.SurrogateKeyTypeReal, RightEntity.SurrogateKey);

                        aLeft.IdRelatedEntity = m_idRightEntity;
                        aLeft.Update();

                        //Actualizar atributo y crear índice (Entidad destino)
                        var aRight = RightEntity.Attributes.Contains(LeftEntity.SurrogateKey) ?
                            RightEntity.Attributes[LeftEntity.SurrogateKey] :
                            RightEntity.AddAttribute(LeftEntity.SurrogateKey, LeftEntity.SurrogateKey,
                            LeftEntity.SurrogateKeyTypeReal, LeftEntity.SurrogateKey);

                        aRight.IdRelatedEntity = m_idLeftEntity;
                        aRight.Update();
                        

                        m_oFactDA.CreateFactIndex(LeftEntity.QuotedSource, RightEntity.SurrogateKey, false);
                        m_oFactDA.CreateFactIndex(RightEntity.QuotedSource, LeftEntity.SurrogateKey, false);

                        break;
                    case FactRelationType.Internal:
                        updateRelatedFact(rightEntity);
                        // The Internal type saves no metadata and does not reset the old-value
                        // tracking. It returns straight after syncing the mirror.
                        return true;
                }
            }
            else
            {   //Si los datos principales cambiaron, es necesario actualizar cosas específicas dependiendo del código anterior
                switch (m_eRelationType)
                {
                    case FactRelationType.Single_Multiple:
                        //Si cambió la fuente o la entidad destino
                        if ((m_sOldSource != m_sSource) || (m_iOldRightEntity != m_idRightEntity))
                        {

                            //Actualizar atributo (Entidad origen)
                            CAttributeMD attributeOM = RightEntity.Attributes[m_sSource];
                            attributeOM.IdRelatedEntity = m_idLeftEntity;
                            attributeOM.Update();

                            if (rightEntity.Attributes.Contains(m_sOldSource))
                            {
                                m_oFactDA.DeleteFactIndex(rightEntity.QuotedSource,
                                                          rightEntity.Attributes[m_sOldSource].QuotedSource);
                            }

                            //Actualizar índice
                            m_oFactDA.CreateFactIndex(RightEntity.QuotedSource,
                                                      RightEntity.Attributes[m_sSource].QuotedSource,
                                                      false);
                        }
                        break;
                    case FactRelationType.Multiple_Multiple:
                        // A new right entity renames the link table and swaps its right-key
                        // column. The table is then emptied, because existing rows refer to the
                        // old entity's keys.
                        if (m_iOldRightEntity != m_idRightEntity)
                        {
                            //Calcular nueva fuente
                            m_sSource = GetFactInternalTableName(LeftEntity.Source, RightEntity.Source, m_sOldSource);

                            //Actualizar tabla interna
                            m_oFactDA.UpdateFactInternalTable(m_sOldSource, m_sSource,
                                                              rightEntity.SurrogateKey,
                                                              RightEntity.SurrogateKey);
                            m_oFactDA.TruncateFactInternalTable(m_sSource);
                        }
                        break;

                    case FactRelationType.Single_Single:
                        //Si cambió la entidad destino
                        if (m_iOldRightEntity != m_idRightEntity)
                        {
                            //Remover atributo mapping a la llave de la entidad destino
                            CAttributeMD aOldRight = rightEntity.Attributes[LeftEntity.SurrogateKey];
                            aOldRight.IdRelatedEntity = -1;
                            aOldRight.Update();

                            //Actualizar atributo mapping a la llave de la entidad origen
                            var aRight = RightEntity.Attributes.Contains(LeftEntity.SurrogateKey) ?
                                RightEntity.Attributes[LeftEntity.SurrogateKey] :
                                RightEntity.AddAttribute(LeftEntity.SurrogateKey, LeftEntity.SurrogateKey, 
                                                            EDataType.Int, LeftEntity.SurrogateKey);

                            aRight.IdRelatedEntity = m_idLeftEntity;
                            aRight.Update();
                            
                            //Remover índice anterior
                            m_oFactDA.DeleteFactIndex(rightEntity.QuotedSource, LeftEntity.SurrogateKey);

                            //Actualizar índice
                            m_oFactDA.CreateFactIndex(RightEntity.QuotedSource,
                                                      LeftEntity.SurrogateKey,
                                                      false);
                        }
                        break;
                }
            }

            // An id of 0 or less means the fact has no row yet. The insert assigns the id and a
            // new GUID, and clears the new flag.
            if (m_idFact <= 0)
            {
                var guidNew = Guid.NewGuid();
                m_idFact = m_oFactDA.AddFactMetadata(m_sName, m_sDisplayName, m_eRelationType,
                                               (!UtilCommons.IsEmpty(m_sSource) ? m_sSource : null),
                                               m_idLeftEntity, m_idRightEntity, IsMMFactLogEnabled,
                                               IsMxMBidirectional, IdMxMBidirectionalParentRelation, m_iDisplayOrder, guidNew,this._isVisible);
                _guidFact = guidNew;

                m_bIsNew = false;
                m_automapped = true;
            }
            else
            {
                m_oFactDA.UpdateFactMetadata(m_idFact, m_sName, m_sDisplayName, m_eRelationType,
                                             (!UtilCommons.IsEmpty(m_sSource) ? m_sSource : null),
                                             m_idLeftEntity, m_idRightEntity, IsMMFactLogEnabled,
                                             IsMxMBidirectional, m_iDisplayOrder, m_automapped, this._isVisible);
            }




            //Actualizar Fact si es necesario tener el fact relacionado
            updateRelatedFact(rightEntity);

            //Cambiar vars relacionadas con los datos antiguos
            m_eOldRelationType = m_eRelationType;
            m_iOldRightEntity = m_idRightEntity;
            m_sOldSource = m_sSource;
            m_eOldBidirectional = m_IsBidirectional;
            m_bChanged = false;

            //Save changes in standalone meta-model services if there are relational intances
            Prirenor.Injection.ServiceLocator
                .GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Adapter.Migrator.IMigratorServices>
                .Service.Save(GetRelationalObject());
            
            return true;
        }

        /// <summary>
        /// Create or Update the Internal Fact destination
        /// </summary>
        private void updateRelatedFact(CEntityMD oldRightEntity)
        {
            CFactMD relatedFact = null;
            // Only the owning side of a bidirectional pair manages its mirror. Mirrors have a
            // parent id above 0 and are skipped, which prevents them from recursing back.
            if (IdMxMBidirectionalParentRelation <= 0)
            {
                if (m_eOldBidirectional != IsMxMBidirectional)
                {
                    if (IsMxMBidirectional)
                    {
                        relatedFact = getRelatedFact(RightEntity, true);

                        updateRelatedFactInfo(relatedFact);

                        relatedFact.Update();

                    }
                    else
                    {
                        // When bidirectionality is turned off, the mirror is looked for on the old
                        // right entity and deleted there.
                        relatedFact = getRelatedFact(oldRightEntity, false);
                        if (relatedFact != null)
                        {
                            oldRightEntity.DeleteFact(relatedFact.Id);
                            
                            //Clean right entity reference in case the bidirectional relation needs an update
                            m_oRightEntity = null;
                        }
                    }
                }
                else if (IsMxMBidirectional)
                {
                    // When the right entity changes on a bidirectional fact, the mirror is moved.
                    // It is deleted from the old entity and found or created on the new one.
                    if (m_iOldRightEntity != m_idRightEntity)
                    {
                        //Remove old fact
                        relatedFact = getRelatedFact(oldRightEntity, false);
                        if (relatedFact != null)
                        {
                            oldRightEntity.DeleteFact(relatedFact.Id);

                            //Clean right entity reference in case the bidirectional relation needs an update
                            m_oRightEntity = null;
                        }
                        
                    }
                    relatedFact = getRelatedFact(RightEntity, true);
                    if (relatedFact != null)
                    {
                        updateRelatedFactInfo(relatedFact);
                        relatedFact.Update();
                    }                   

                }
            }
        }
        
        /// <summary>
        /// Update the related fact 
        /// </summary>
        /// <param name="relatedFact">fact to update</param>
        private void updateRelatedFactInfo(CFactMD relatedFact)
        {
            if (relatedFact != null)
            {
                // The source and log flag are copied only when they differ, which avoids marking
                // the mirror changed for no reason.
                if (relatedFact.Source != this.Source)
                {
                    relatedFact.Source = this.Source;
                }
                if (relatedFact.IsMMFactLogEnabled != this.IsMMFactLogEnabled)
                {
                    relatedFact.IsMMFactLogEnabled = this.IsMMFactLogEnabled;
                }
            }

        }

        /// <summary>
        /// Gets all Facts by EntityGuid
        /// </summary>
        /// <param name="entityGUID">Entity Guid to query the Facts</param>
        /// <returns>Facts List</returns>
        public List<Fact> GetAllFactsByEntityGUID(Guid entityGUID)
        {
            var dSet = this.m_oFactDA.GetAllFactsByEntityGUID(entityGUID);
            dSet.TableName = "FACT";
            // The table is removed from its owning DataSet. That frees it to be renamed and keyed
            // on its own.
            dSet.DataSet.Tables.Remove(dSet);
            // The primary key on idFact makes duplicate fact ids fail here.
            dSet.PrimaryKey = new DataColumn[] {dSet.Columns["idFact"]};

            return ConvertDataTableToFact(dSet);
        }

        /// <summary>
        /// Converts a DataTable to a Fact object
        /// </summary>
        /// <param name="dataTable">The data table</param>
        /// <returns>The fact</returns>
        private static List<Fact> ConvertDataTableToFact(DataTable dataTable)
        {
            var factList = new List<Fact>();
            foreach (DataRow fact in dataTable.Rows)
            {
                var factObj = new Fact();
                factObj.Id = Convert.ToInt32(fact["idFact"]);
                factObj.Name = (string)fact["factName"];
                factObj.DisplayName = (string)fact["factDisplayName"];
                factObj.FactRelationType = (FactRelationType)UtilCommons.NullToEnum(typeof(FactRelationType), fact["idFactRelationType"], null);
                factObj.Source = UtilCommons.NullToString(fact["factSrc"], "");
                factObj.IdLeftEntity = Convert.ToInt32(fact["idLeftEntity"]);
                factObj.IdRightEntity = Convert.ToInt32(fact["idRightEntity"]);
                factObj.IsShow = UtilCommons.NullToBool(fact["isVisible"], false);
                factObj.GuidFact =  Guid.Parse(fact["guidFact"].ToString());
                // A null display order maps to -1, the same as when a single fact is loaded.
                factObj.DisplayOrder = UtilCommons.IsNull(fact["factDisplayOrder"]) ? -1 : Convert.ToInt32(fact["factDisplayOrder"]);
                factObj.Logged = UtilCommons.NullToBool(fact["factLogged"], false);
                factObj.Bidirectional = UtilCommons.NullToBool(fact["bidirectional"], false);
                factObj.IdParentRelation = UtilCommons.NullToInt(fact["idParentRelation"], 0);
                factList.Add(factObj);
            }

            return factList;
        }

        #endregion
    }
}

#pragma warning restore 1591
