/*
 * Represents one relationship ("fact") between a left entity instance and a right entity, and
 * keeps it in step with the database and caches. Metadata comes from one fact row and is stored in
 * a CFactSharedMD object, which every metadata property reads. The integer constructors query that
 * row, the DataRow constructor takes it ready-made, and the CFactSharedMD constructor reuses
 * existing metadata. Left and right entities are resolved lazily through CEntityManager. Child
 * entity ids for Single_Multiple and Multiple_Multiple facts are built once into a DataTable
 * guarded by a lock and cleared by Refresh. AddEntityToTable and DeleteEntityFromTable write or
 * remove key pairs in the table named by Source, optionally log the change and drop a cached role
 * list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Interfaces.CustomSource;

using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.Interfaces.Entities;
using PrireNor.Resources;
using Prirenor.Settings;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.UtilCommon;
using Prirenor.Metadata.Provider;
using System.ComponentModel.DataAnnotations;
using Prirenor.Injection;
using Prirenor.MD;
using Prirenor.Metadata.Assembly;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager {

	/// <summary>
	/// Fact clase.
	/// </summary>
	public class CFact : ICloneable, IDisposable {

		// Fact fields
		protected int m_idUser = 0;
		/// <summary>
		/// Every metadata property reads from this object: id, names, relation type, source, entity
		/// ids and flags. Through the CFactSharedMD constructor, several facts can hold the same
		/// instance.
		/// </summary>
		protected CFactSharedMD m_FactSharedMD=null;
		// except, m_sFactSrc is balue in database attribute <factSrc>. Ex. 'ID_PARENT'.  m_attribSourceName contains the source attribute name<Ex 'Padre'> (useful for escape names like 'Font Name').
		private string m_attribSourceName = null;
		// Relations
		protected CEntity m_oLeftEntity = null;
		protected CEntity m_oRightEntity = null;
		/// <summary>
		/// Key of the left entity instance this fact is bound to. It picks the instance that
		/// LeftEntity loads and is the left value in every mapping-table read and write; while it
		/// is null, GetChildEntitiesList returns null.
		/// </summary>
		protected object m_oLeftEntitySurrogateKey = null;

		// auxiliary 
		protected CEntitiesList m_oChildEntities = null;
		/// <summary>
		/// Set once LoadedChildEntities has built the list with all attributes, and reset by
		/// Refresh. Until then the cached id table may hold a list built without all attributes.
		/// </summary>
		protected bool bFullChildEntitiesLoaded = false;

		// cache for child entities id list
		protected DataTable ChildEntityIDs = null;

		// generation lock.
		protected object ChildEntityListGenerationLock = new object();

		/// <summary>
		/// When Source equals _sourceUserRole (ignoring case), adding or deleting a row removes the
		/// cache entry named by _facRoles in a region built from the left key.
		/// </summary>
		private readonly string _facRoles = "Roles";
		private readonly string _sourceUserRole = "USERROLE";

		#region Constructors
		/// <summary>
		/// Loads the fact metadata from the database with no left key, so the child list stays null
		/// until a key is assigned through InternalLeftEntitySurrogateKey.
		/// </summary>
		internal CFact(Int32 idFact) {
			m_FactSharedMD = new CFactSharedMD();
			InternalCreateFact(idFact, null);
		}

		/// <summary>
		/// Same database load as the single-argument constructor, but the fact is bound to the
		/// given left instance key from the start.
		/// </summary>
		internal CFact(Int32 idFact, object oLeftEntityKey) {
			m_FactSharedMD = new CFactSharedMD();
			InternalCreateFact(idFact, oLeftEntityKey);
		}

		/// <summary>
		/// Skips the metadata query. The row must supply idFact plus every column read by
		/// SetFieldsFromDataRow.
		/// </summary>
		internal CFact(DataRow drFactData, object oLeftEntityKey) {
			m_FactSharedMD = new CFactSharedMD();
			InitializeFields();
			m_FactSharedMD.m_idFact = Convert.ToInt32(drFactData["idFact"]);
			SetFieldsFromDataRow(drFactData);
			m_oLeftEntitySurrogateKey = oLeftEntityKey;
		}
		/// <summary>
		/// Takes the metadata object as given without reading any row; the left key and both
		/// entities stay null until set through the internal properties.
		/// </summary>
		internal CFact(CFactSharedMD factSharedMD)
		{
			this.m_FactSharedMD = factSharedMD;
		}
		#endregion


		#region IDisposable Members

		protected bool m_bDisposed = false;
		/// <summary>
		/// Dispose the fact object
		/// </summary>
		public void Dispose() {
			// Only records that Dispose was called; nothing is released here.
			if (!m_bDisposed) {
				m_bDisposed = true;
			}
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// <para>
		/// Database user id, created before call the object,
		/// </para>
		/// </summary>
		public int IdUser {
			get {
				// A value of zero or less triggers a lookup in the operation cache. If the cache
				// returns "15", IdUser becomes 15 and is reused afterwards; if the cache returns
				// nothing, the value stays as it was.
				if (m_idUser <= 0) {
					var oUserId = CCacheManager.OperationCache.GetData("CUS", "CUS".ToString(CultureInfo.InvariantCulture));
					m_idUser = (oUserId != null) ? Convert.ToInt32(oUserId) : m_idUser;
				}
				return m_idUser;
			}
			set { m_idUser = value; }
		}

        /// <summary>
        /// <para>
        /// Unique Fact numeric Id.
        /// </para>
        /// </summary>
        public int Id {
			get {
				return this.m_FactSharedMD.m_idFact;
			}
		}

        public Guid GuidFact
        {
            get
            {
                return m_FactSharedMD._guidFact;
            }
        }

        /// <summary>
        /// <para>
        /// Unique Fact Name.
        /// </para>
        /// </summary>
        [StringLength(500)]
		public string Name {
			get {
				return this.m_FactSharedMD.m_sFactName;
			}
		}

		/// <summary>
		/// <para>
		/// Human readable Fact Name.
		/// </para>
		/// </summary>
		[StringLength(500)]
		public string DisplayName {
			get {
				return this.m_FactSharedMD.m_sFactDisplayName;
			}
		}

		/// <summary>
		/// <para>
		/// Fact RelationType that specifies the relationship type:
		/// Single-Single, Single-Multiple, Multiple-Multiple
		/// </para>
		/// </summary>
		public FactRelationType RelationType {
			get {
				return this.m_FactSharedMD.m_eRelationType;
			}
		}

		/// <summary>
		/// <para>
		/// Fact source id (entity).
		/// In the case of SS and SM this represents the attribute id in child entity.
		/// In the case of MM this represents the mapped table/view name
		/// </para>
		/// </summary>
		[StringLength(500)]
		public string Source {
			get {
				// For Single_Multiple facts, the stored factSrc column is turned into the name of
				// the right entity's attribute that refers to the left entity and whose Source
				// matches factSrc (ignoring case). The name is computed once into
				// m_attribSourceName. GenerateAndSetChildEntityIdList indexes
				// RightEntity.Attributes with this value, so it has to be an attribute name there.
				if( this.RelationType == FactRelationType.Single_Multiple ) {
					// This in fact is a little dirty, find the attribute name, this must be handled by the Entity class. 
					if (m_attribSourceName == null) {
						// If RightEntity or its Attributes is null, or no attribute matches, the
						// chain yields null and the raw factSrc is used instead.
						m_attribSourceName = this.RightEntity?.Attributes?.Values.Cast<IMetadataAttribute>()
											   .Where(a => a.IdRelatedEntity == this.IdLeftEntity)
											   .FirstOrDefault(a => m_FactSharedMD.m_sFactSrc.Equals(a.Source, StringComparison.InvariantCultureIgnoreCase))
											   ?.Name;
						if (m_attribSourceName == null) {
							m_attribSourceName = m_FactSharedMD.m_sFactSrc;
						}
					}
					return m_attribSourceName;
				} else {
					return this.m_FactSharedMD.m_sFactSrc;
				}
			}
		}

		/// <summary>
		/// <para>
		/// Fact Left Entity;
		/// </para>
		/// </summary>
		public int IdLeftEntity {
			get { return this.m_FactSharedMD.m_idLeftEntity; }
		}

		/// <summary>
		/// <para>
		/// Fact Right Entity;
		/// </para>
		/// </summary>
		public int IdRightEntity {
			get { return this.m_FactSharedMD.m_idRightEntity; }
		}
        /// <summary>
        /// Decided by relation type alone: any Multiple_Multiple fact reports true.
        /// </summary>
        public bool IsMxMBidirectional {
            get
            {
                if (RelationType == FactRelationType.Multiple_Multiple)
                {
                    return true;
                }
                return false;
            }
		}

        public bool Automapped
        {
            get
            {
                return m_FactSharedMD._automapped;
            }
        }

        /// <summary>
        /// <para>
        /// Left entity object
        /// </para>
        /// </summary>
        public CEntity LeftEntity {
			get {
				if (m_oLeftEntity == null) {
					// Loaded once and then reused until InternalLeftEntity replaces it. With an
					// empty key only the entity definition is fetched; otherwise the instance with
					// that key is fetched.
					m_oLeftEntity = Prirenor.UtilCommon.UtilCommons.IsEmpty(m_oLeftEntitySurrogateKey) ? 
									CEntityManager.GetEntity(this.IdLeftEntity)
									: CEntityManager.GetEntity(this.IdLeftEntity, m_oLeftEntitySurrogateKey);
				}

				return m_oLeftEntity;
			}
		}

		/// <summary>
		/// <para>
		/// Right entity object
		/// </para>
		/// </summary>
		public CEntity RightEntity {
			get {
				if (m_oRightEntity == null) {
					// Single_Multiple and Multiple_Multiple facts only need the right entity
					// definition, because instances come from the child list. A Single_Single fact
					// with a saved left entity must find exactly one matching right instance. If
					// the left attribute is null, nothing is assigned and null is returned, so the
					// next access tries again.
					switch (this.RelationType) {
						case FactRelationType.Single_Multiple:
						case FactRelationType.Multiple_Multiple:
							m_oRightEntity = CEntityManager.GetEntity(this.IdRightEntity);
							break;
						case FactRelationType.Single_Single:
							if (this.LeftEntity.NewEntity) {
								m_oRightEntity = CEntityManager.GetEntity(this.IdRightEntity);
							} else {
								CEntity rightEntity = CEntityManager.GetEntity(this.IdRightEntity);
								// The left entity holds the right entity's key under an attribute
								// named after the right entity's surrogate key.
								object attributeValue = this.LeftEntity.Attributes[rightEntity.SurrogateKey].Value;

								if (!UtilCommons.IsNull(attributeValue)) {
									// Counts right instances whose column named after the left
									// surrogate key equals the left key value. A count of 1 with
									// an equal key is kept; a count of 1 with a different key, a
									// count of 2, or a count of 0 each throws its own error.
									int numberInstances = CEntityManager.ExistsEntityInstance(rightEntity.Name, this.LeftEntity.SurrogateKey, this.LeftEntity.SurrogateKeyValue);
									if (numberInstances == 1) {
										CEntity possibleRightEntity = CEntityManager.GetEntity(rightEntity.Name, this.LeftEntity.SurrogateKey, this.LeftEntity.SurrogateKeyValue);
										if (possibleRightEntity.SurrogateKeyValue.Equals(attributeValue)) {
											m_oRightEntity = possibleRightEntity;
										} else {
											throw new CEntityManagerException(BaseApplicationException.ENumberError.RIGHT_ENTITY_NO_SPECIFIED,
												String.Format(CResources.GetResourceString("CFact_SSFactRightEntNoMatch", "Right entity does not match for fact {0} in entity {1} key {2}"),
												this.Name, this.LeftEntity.Name, this.LeftEntity.SurrogateKeyValue));
										}
									} else if (numberInstances > 1) {
										throw new CEntityManagerException(BaseApplicationException.ENumberError.RIGHT_ENTITY_MULTIPLE,
											String.Format(CResources.GetResourceString("CFact_SSFactRightEntMultiple", "Multiple right entities found for fact {0} in entity {1} key {2}"),
											this.Name, this.LeftEntity.Name, this.LeftEntity.SurrogateKeyValue));
									} else {
										throw new CEntityManagerException(BaseApplicationException.ENumberError.RIGHT_ENTITY_NOT_FOUND,
											String.Format(CResources.GetResourceString("CFact_SSFactRightEntNotFound", "Right entity not found for fact {0} in entity {1} key {2}"),
											this.Name, this.LeftEntity.Name, this.LeftEntity.SurrogateKeyValue));
									}
								}
							}
							break;
					}
				}
				return m_oRightEntity;
			}
		}


		/// <summary>
		/// <para>
		/// Left entity surrogate key
		/// </para>
		/// </summary>
		public object LeftEntitySurrogateKey {
			get {
				return this.m_oLeftEntitySurrogateKey;
			}
		}


		/// <summary>
		/// <para>
		/// Child entities list related the current entity
		/// </para>
		/// </summary>
		public CEntitiesList ChildEntities {
			get {
				// Built on first access without loading all attributes. After LoadedChildEntities
				// runs, this returns the full list, because both share m_oChildEntities.
				if (m_oChildEntities != null) {
					return m_oChildEntities;
				} else {
					m_oChildEntities = GetChildEntitiesList();
					return m_oChildEntities;
				}
			}
		}

		/// <summary>
		/// <para>
		/// Child entities list related the current entity
		/// </para>
		/// <para>
		/// This property ensure the return a full childEntities
		/// opossed to ChildEntities property that depends on a
		/// lazy initialization and different parameter in 
		/// loading list
		///  
		/// </para>
		/// </summary>
		public CEntitiesList LoadedChildEntities {
			get {
				// The cached id table is cleared first, because GetChildEntitiesList reuses any
				// existing table whatever its bLoadAllAttributes was. The flag makes later calls
				// return the same list without another query.
				if (!bFullChildEntitiesLoaded) {
					lock (ChildEntityListGenerationLock) {
						ChildEntityIDs = null;
					}
					m_oChildEntities = GetChildEntitiesList(true);
					bFullChildEntitiesLoaded = true;
				}
				return m_oChildEntities;
			}
		}

        public bool LogMMEnabled {
            get
            {
                // All three must hold: the relation is Multiple_Multiple, the fact row's logged
                // flag is set, and the EnableMMFactLog setting is on (default false).
                return this.RelationType == FactRelationType.Multiple_Multiple && this.m_FactSharedMD.m_bLogged 
                    && CSettingsFactory.GetBoolean("EnableMMFactLog", false);
                    
            }

        }

		#endregion

		#region internal properties
		/// <summary>
		/// These accessors let other code in the assembly bind a key or entities directly,
		/// bypassing the lazy loads in LeftEntity and RightEntity.
		/// </summary>
		internal object InternalLeftEntitySurrogateKey {
			get {
				return m_oLeftEntitySurrogateKey;
			}
			set {
				m_oLeftEntitySurrogateKey = value;
			}
		}

		internal CEntity InternalLeftEntity {
			get {
				return m_oLeftEntity;
			}
			set {
				m_oLeftEntity = value;
			}
		}

		internal CEntity InternalRightEntity {
			get {
				return m_oRightEntity;
			}
			set {
				m_oRightEntity = value;
			}
		}

		#endregion

		#region Public Methods

		public void Refresh() {
			// Clears the list, the id table and the full-load flag together, so the next
			// ChildEntities or LoadedChildEntities access rebuilds from the database.
			lock (ChildEntityListGenerationLock) {
				m_oChildEntities = null;
				ChildEntityIDs = null;
				bFullChildEntitiesLoaded = false;
				CleanFactChildEntitiesCache();
			}
		}

		private void CleanFactChildEntitiesCache() {
			// The key joins left entity id, key value and fact name: id 12, key 345 and fact
			// "Members" give "12-345-Members". The field m_oLeftEntity is read directly, so it
			// must already be set through LeftEntity or InternalLeftEntity.
			CCacheManager.GlobalCache.Remove("EFCE", m_oLeftEntity.Id + "-" + m_oLeftEntity.SurrogateKeyValue + "-" + Name);
		}

		#endregion

		#region Auxiliary methods
		/// <summary>
		/// <para>
		/// Clone the current Fact and set
		/// entities as null references.
		/// </para>
		/// <para>
		/// You should use Clone method to create an exact copy of the current object.
		/// </para>
		/// </summary>
		public object Clone() {
			// MemberwiseClone copies every field, so the copy shares the metadata object, cached
			// entities, child list, id table and lock object with the original; CloneReferences
			// then reassigns the left key.
			CFact o = (CFact)this.MemberwiseClone();
			o.CloneReferences(this);

			return o;
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// <para>
		/// Add an entity key to the table that implements the fact
		/// </para>
		/// </summary>
		/// <param name="oKeyValue">Entity key</param>
		/// <param name="idUser">User to add</param>
		internal bool AddEntityToTable(object oKeyValue, int idUser) {
			CFactDA daFact = null;
			bool bResult = false;

			daFact = new CFactDA();
			string leftKey = string.Empty;
			string rightKey = string.Empty;
			try
			{
				leftKey = this.LeftEntity.SurrogateKey;
				rightKey = this.RightEntity.SurrogateKey;
				// In a self-relation both columns would get the same name, so they are suffixed:
				// two "idUser" keys become "idUser_1" and "idUser_2".
				if (LeftEntity.SurrogateKey == RightEntity.SurrogateKey)
				{
					leftKey += "_1";
					rightKey += "_2";
				}
				bResult = daFact.AddEntityKeyToFactTable(this.Source, leftKey, this.m_oLeftEntitySurrogateKey, rightKey, oKeyValue);
				// A change to the user-role mapping removes the cached role list of the user on the
				// left of the fact.
				if (Source.Equals(_sourceUserRole, StringComparison.OrdinalIgnoreCase))
				{
					// For left key 7, the region is "WFUSERFACTS_7". This sits inside the try
					// block, so it runs only when the first insert does not throw.
					CCacheManager.GlobalCache.Remove($"{"WFUSERFACTS"}_{m_oLeftEntitySurrogateKey}", _facRoles);
				}
			}
			catch (Exception)
			{
				// After any exception, the insert is retried with column names made of "id" plus
				// at most 22 characters of the entity name. "Customer" gives "idCustomer"; a
				// 30-character name keeps its first 22 characters. Exceptions from this second
				// call propagate.
				leftKey = "id" + this.LeftEntity.Name.Substring(0, this.LeftEntity.Name.Length > 22 ? 22 : this.LeftEntity.Name.Length);
				rightKey = "id" + this.RightEntity.Name.Substring(0, this.RightEntity.Name.Length > 22 ? 22 : this.RightEntity.Name.Length);
				bResult = daFact.AddEntityKeyToFactTable(this.Source, leftKey, this.m_oLeftEntitySurrogateKey, rightKey, oKeyValue);
			}
			if (LogMMEnabled)
			{
                // A positive idUser argument replaces IdUser; otherwise IdUser falls back to its
                // cached lookup.
                if (idUser > 0) {
                    this.IdUser = idUser;
                }
				// The log records fact id, right key, user, action and left key.
				CFactDA.AddFactLog(this.Id, oKeyValue, this.IdUser, FactLogType.Add, this.m_oLeftEntitySurrogateKey);
				
			}
			return bResult;
		}

		/// <summary>
		/// <para>
		/// Delete an entity key from the table that implements the fact
		/// </para>
		/// </summary>
		/// <param name="oKeyValue">Entity key</param>
		/// <param name="idUser">User to add</param>
		internal bool DeleteEntityFromTable(object oKeyValue, int idUser) {
			// Mirrors AddEntityToTable for removal, including clearing the user-role cache.
			CFactDA daFact = null;
			// Uses the same column naming, self-relation suffixes and 22-character fallback as
			// AddEntityToTable.
			bool bResult = false;

			daFact = new CFactDA();
			string sLeftEntity = string.Empty;
			string sRightEntity = string.Empty;
			try {
                sLeftEntity = this.LeftEntity.SurrogateKey;
                sRightEntity = this.RightEntity.SurrogateKey;

                if (LeftEntity.SurrogateKey == RightEntity.SurrogateKey)
                {
                    sLeftEntity += "_1";
                    sRightEntity += "_2";
                }
			    bResult = daFact.DeleteEntityKeyFromFactTable(this.Source, sLeftEntity, m_oLeftEntitySurrogateKey, sRightEntity, oKeyValue);
			} catch (Exception) {
			    sLeftEntity = "id" + this.LeftEntity.Name.Substring(0, this.LeftEntity.Name.Length > 22 ? 22 : this.LeftEntity.Name.Length);
			    sRightEntity = "id" + this.RightEntity.Name.Substring(0, this.RightEntity.Name.Length > 22 ? 22 : this.RightEntity.Name.Length);
			    bResult = daFact.DeleteEntityKeyFromFactTable(this.Source, sLeftEntity, m_oLeftEntitySurrogateKey, sRightEntity, oKeyValue);
			}
			// Unlike in AddEntityToTable, the role cache is cleared after either the first or the
			// fallback delete.
			if (Source.Equals(_sourceUserRole, StringComparison.OrdinalIgnoreCase))
			{
				CCacheManager.GlobalCache.Remove($"{"WFUSERFACTS"}_{m_oLeftEntitySurrogateKey}", _facRoles);
			}

            if(LogMMEnabled)
            {
                if (idUser > 0) {
                    this.IdUser = idUser;
                }
                CFactDA.AddFactLog(this.Id, oKeyValue, this.IdUser, FactLogType.Delete, this.m_oLeftEntitySurrogateKey);
            }
                
			return bResult;
		}

        #endregion


		#region protected Methods
		/// <summary>
		/// Get child entities list 
		/// this method is used when you access to ChildEntities property
		/// </summary>
		/// <returns>Child entities list</returns>
		protected CEntitiesList GetChildEntitiesList() {
			return this.GetChildEntitiesList(false);
		}
		/// <summary>
		/// Get child entities list
		/// this method is used when you access LoadedChildEntities property
		/// or when you call to GetChildEntitiesList() method.
		/// </summary>
		/// <returns>Child entities list</returns>
		/// <remarks> 
		/// Se agrego parametro para indicar si se debe o no cargar todos los atributos de cada entidad.
		/// </remarks>
		protected CEntitiesList GetChildEntitiesList(bool bLoadAllAttributes) {
			// Without a left key there is nothing to look up, so ChildEntities stays null and
			// tries again on the next access.
			if (m_oLeftEntitySurrogateKey == null) {
				return null;
			}
			// Double-checked locking: the table is read outside the lock, then checked again
			// inside it, so only one caller builds the table while the others reuse it.
			System.Data.DataTable dataTbl = ChildEntityIDs;
			if (ChildEntityIDs == null) {
				lock (ChildEntityListGenerationLock) {
					if (ChildEntityIDs == null) {
						dataTbl = GenerateAndSetChildEntityIdList(bLoadAllAttributes);
						ChildEntityIDs = dataTbl;
					}
				}
			}
			// Each call wraps the same cached table in a new CEntitiesList.
			return new CEntitiesList(this, dataTbl);
		}


		/// <summary>
		/// <para>
		/// Set child entities list using different methods
		/// </para>
		/// </summary>
		private DataTable GenerateAndSetChildEntityIdList(bool bLoadAllAttributes) {
			CFactDA daFact = null;
			ICustomProviderDA daCustomProvider = null;
			DataSet customDS = null;
			// Starts as the current cached table; each relation-type branch overwrites it.
			DataTable dtReturn = this.ChildEntityIDs;
			try {
				daFact = new CFactDA();
				switch (this.RelationType) {
					case FactRelationType.Single_Multiple:
						#region SingleMultiple
						// Finds the relating attribute on the right entity by its resolved name,
						// then builds the attribute data from that attribute's Source column and
						// the left key.
						CAttribute singleRelationAttrib = this.RightEntity.Attributes[this.Source];
						CAttribData singleRelationAttribData = CEMUtil.getAttribData(singleRelationAttrib.Source
																					,m_oLeftEntitySurrogateKey
																					,this.RightEntity
																					);
						bool hasExternalSource = !singleRelationAttrib.ExcludeFromExternalSource;

						// External path: both entities are ViewWorkflow, the attribute has an
						// external source, and the right entity is not replicated. Any other case
						// reads ids through the business-key facade further down.
						if (this.LeftEntity.SourceType == EntitySourceType.ViewWorkflow &&
						this.RightEntity.SourceType == EntitySourceType.ViewWorkflow &&
						singleRelationAttrib.ExternalSource.Length > 0 && !this.RightEntity.Replicated) {
							CEntityClassInterface leftReflexion = (CEntityClassInterface)LeftEntity;
							CEntityClassInterface rightReflexion = (CEntityClassInterface)RightEntity;
							// Both entity keys are rebuilt before the filter is built from the
							// left entity's key values.
							leftReflexion.RebuildEntityKeyIfNecessary();
							rightReflexion.RebuildEntityKeyIfNecessary();
							DataTable preloadedInstances = null;

							// When the right entity has an instance or global cache timeout, the
							// locally stored rows are read first; otherwise preloadedInstances
							// stays null for the timeout check.
							if (this.RightEntity.InstanceCacheTimeOut > 0 || this.RightEntity.GlobalCacheTimeOut > 0) {
								preloadedInstances = daFact.GetChildEntitiesIDsForSingleMultiple(singleRelationAttribData,
								RightEntity.Source,
								RightEntity.SurrogateKey,
								RightEntity.EntityKeySource,
								RightEntity.KeyAttributeColumns,
								true);
								CEntity.ChangeEncryptedColumnsFromInstances(this.RightEntity, ref preloadedInstances);
							}

							// When this check returns true, the rows are refreshed from the
							// external provider; otherwise the preloaded rows are used.
							if (CEMUtil.CheckEntityCacheTimeouts(this.RightEntity, preloadedInstances)) {
								string sRelatedEntityFilter = null;

								sRelatedEntityFilter = GetRelatedEntityKeyAttribFilterText(LeftEntity, singleRelationAttrib);
								// A null filter, meaning building it failed, becomes "1=0", so the
								// external query returns no rows. An empty string is left empty,
								// and the deleted-instance check further down is then skipped.
								sRelatedEntityFilter = (sRelatedEntityFilter == null ? "1=0" : sRelatedEntityFilter);

								Provider oProvider = new Provider {
									CatalogName = RightEntity.ProviderName,
									Id = this.RightEntity.GuidProvider
								};
								Assembly oAssemblyDAProvider = new Assembly {
									CatalogName = RightEntity.AssemblyProviderName,
								};
								AssemblyClass oClassDAProvider = new AssemblyClass {
									CatalogName = RightEntity.ClassProviderName,
									Id = this.RightEntity.GuidAssemblyClass
								};

								// Resolves the data-access provider class from the right entity's
								// provider, assembly and class metadata; the finally block
								// disposes it.
								daCustomProvider = CEntityAssemblyManager.GetCustomProviderDAClass(oProvider, oAssemblyDAProvider, oClassDAProvider, this.RightEntity.ProviderMetadata);

								Assembly oAssemblyEntityProvider = new Assembly {
									CatalogName = RightEntity.AssemblyEntityName
								};
								ICustomVirtualizationDA daEntityProvider = CEntityAssemblyManager.GetCustomVirtualizationDAClass(daCustomProvider, oAssemblyEntityProvider, this.RightEntity.ClassEntityName, RightEntity.FullClassEntityName, this.RightEntity.EntityMetadata);
								DataTable externalSourceTable = null;

								// Only the first table of the returned DataSet is used; the
								// DataSet itself is disposed in the finally block.
								customDS = daEntityProvider.GetEntityInstancesTable(RightEntity.ExternalSource,
																						RightEntity.BusinessKeyMetadata.Columns,
																						RightEntity.AllAttributeExternalSources,
																						sRelatedEntityFilter,
																						false,
																						0);
								externalSourceTable = customDS.Tables[0];
								// In batch mode with an external source, the cache is updated
								// through the left entity for the whole fact; otherwise the right
								// entity's cache is updated from the external rows.
								if (!(LoadBatchFact && hasExternalSource)) {
									CEMUtil.UpdateInstancesCache(rightReflexion, externalSourceTable);
								} else {
									CEMUtil.UpdateInstancesCache(leftReflexion, this);
								}
								CEMUtil.SetGlobalCacheDate(this.RightEntity, DateTime.Now);
								// Local ids are read again after the cache update, so the result
								// reflects the refreshed rows.
								DataTable dtPostloadPreloaded = daFact.GetChildEntitiesIDsForSingleMultiple(singleRelationAttribData,
								RightEntity.Source,
								RightEntity.SurrogateKey,
								RightEntity.EntityKeySource,
								RightEntity.KeyAttributeColumns,
								false);
								CEntity.ChangeEncryptedColumnsFromInstances(this.RightEntity, ref dtPostloadPreloaded);
								if (!UtilCommons.IsEmpty(sRelatedEntityFilter)) {
									if (!(LoadBatchFact && hasExternalSource)) {
										CEMUtil.CheckDeletedInstancesInExtSrc(rightReflexion, externalSourceTable, dtPostloadPreloaded);
									} else {
										var dtUpdate = CEMUtil.CheckDeletedInstancesInExtSrc(leftReflexion, this);
										if (dtUpdate != null) {
											dtPostloadPreloaded = dtUpdate; 
										}
									}
								}
								dtReturn = dtPostloadPreloaded;
							} else {
								// Fresh-cache path: outside batch mode, deleted instances are
								// checked and the BAInstanceCacheDate column is dropped before the
								// table is returned. In batch mode the left entity's check may
								// supply a replacement table.
								if (!LoadBatchFact) {
									CEMUtil.CheckDeletedInstancesInExtSrc(rightReflexion, null, preloadedInstances);
									preloadedInstances.Columns.Remove("BAInstanceCacheDate");
								} else {
									var dtUpdate = CEMUtil.CheckDeletedInstancesInExtSrc(leftReflexion, this);
									if (dtUpdate != null) {
										preloadedInstances = dtUpdate;
									}
								}
								dtReturn = preloadedInstances;
							}
						} else {
							// Non-external path: ids come through the business-key facade, and
							// encrypted columns are converted afterwards.
							dtReturn = ((PublicBusinessKey)ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey)
													.EntityDAFacade.GetChildEntitiesIDsForSingleMultiple(this.RightEntity
													, singleRelationAttribData
													, bLoadAllAttributes);
							CEntity.ChangeEncryptedColumnsFromInstances(this.RightEntity, ref dtReturn);
							if (bLoadAllAttributes) {
								// Right-side rows are pushed into the cache only when all
								// attributes are requested and the FROMBROWSE flag is present and
								// false; when the flag is missing, nothing is loaded.
								object objParam = CCacheManager.OperationCache.GetData("FROMBROWSE", "BROWSEXML");
								if (objParam != null) {
									if (!Convert.ToBoolean(objParam)) {
										//Se deben cargar todos los atributos del lado derecho de la relación, por lo cuál se debe cargar los 
										//atributos en caché.
										CEMUtil.LoadAllFactToCache(dtReturn, this.RightEntity.Id, this.RightEntity.SurrogateKey);
									}
								}
							}
						}
						//Hay que eliminar las entidades(para SS y SM) que estan desactivadas
						if (this.RightEntity.Type == EntityType.Collection && bLoadAllAttributes) {
							// DataTable.Select returns an array, so rows can be removed while
							// looping. Each disabled row is also dropped from the instance cache.
							foreach (DataRow row in dtReturn.Select(this.RightEntity.DisabledColumnName + " = 1")) {
								CCacheManager.OperationCache.Remove("EIR", CEMUtil.GetEntityInstanceCacheKey(this.RightEntity.Id, row[this.RightEntity.SurrogateKey].ToString()));
								dtReturn.Rows.Remove(row);
							}
						}
						break;
						#endregion
					case FactRelationType.Multiple_Multiple:
						#region MultipleMultiple

						try {
							// Self-relations use suffixed column aliases and pass the right
							// surrogate key as the final argument; other relations pass null
							// there.
							if (this.LeftEntity.SurrogateKey == this.RightEntity.SurrogateKey) {
								string leftKeyAlias = this.LeftEntity.SurrogateKey + "_1";
								string rightKeyAlias = this.RightEntity.SurrogateKey + "_2";
								dtReturn = daFact.GetChildEntitiesIDsForMultipleMultiple(this.Source, leftKeyAlias,
									m_oLeftEntitySurrogateKey, rightKeyAlias, this.RightEntity.SurrogateKey);
							} else {
								dtReturn = daFact.GetChildEntitiesIDsForMultipleMultiple(
								this.Source, LeftEntity.SurrogateKey, m_oLeftEntitySurrogateKey, this.RightEntity.SurrogateKey, null);
							}
						} catch (Exception) {
							// Fallback column names follow the same "id" plus 22-character rule as
							// AddEntityToTable.
							string sLeftEntity = "id" + this.LeftEntity.Name.Substring(0, this.LeftEntity.Name.Length > 22 ? 22 : this.LeftEntity.Name.Length);
							string sRightEntity = "id" + this.RightEntity.Name.Substring(0, this.RightEntity.Name.Length > 22 ? 22 : this.RightEntity.Name.Length);
							dtReturn = daFact.GetChildEntitiesIDsForMultipleMultiple(
								this.Source, sLeftEntity, m_oLeftEntitySurrogateKey, sRightEntity, this.RightEntity.SurrogateKey);
						}
						break;
					#endregion
					case FactRelationType.Single_Single:
						#region SingleSingle
						// Because GetChildEntitiesList calls this, reading ChildEntities on a
						// Single_Single fact with a left key throws.
						throw new CEntityManagerException(BaseApplicationException.ENumberError.SINGLESINGLE_NO_CHILD,
							CResources.GetResourceString("CFact_SSFactNoChildEntities", "Single-single facts don't have child entities list"));
						#endregion
				}
			} finally {
				// Runs even when a branch throws, so the DataSet and provider are released either
				// way.
				if (customDS != null) {
					customDS.Dispose();
				}
				if (daCustomProvider != null) {
					daCustomProvider.Dispose();
				}
			}
			// Adds a primary-key constraint named "PK_" plus the table name on the right surrogate
			// key column; duplicate ids in the result make this fail.
			dtReturn.Constraints.Add("PK_" + dtReturn.TableName, dtReturn.Columns[RightEntity.SurrogateKey], true);

			return dtReturn;
		}


		/// <summary>
		/// Pairs each right column with the left key value at the same position and joins the pairs
		/// with AND: two columns give "c1 = v1 AND c2 = v2", with the values quoted by CDAUtil. Any
		/// exception, including the two argument checks, returns null; zero key values give an
		/// empty string.
		/// </summary>
		private static string GetRelatedEntityKeyAttribFilterText(CEntity leftEntity, CAttribute relatingAttrib) {
			try {
				object[] leftEntKeyVals = leftEntity.KeyAttributeValues;
				string[] rightAttributes = relatingAttrib.ExternalSourceAsQuotedColumnArray;

				if (leftEntKeyVals == null) {
					throw new ArgumentException("leftEntity is not a Virtual Entity");
				}
				if (leftEntKeyVals.Length != rightAttributes.Length) {
					throw new ArgumentException("inconsistent metadata relation between left and right entities");
				}
				string[] filterPairs = new string[leftEntKeyVals.Length];
				int index = 0;

				foreach (string attribute in rightAttributes) {
					filterPairs[index] = string.Format("{0} = {1}", attribute, CDAUtil.GetQuotedValue(leftEntKeyVals[index]));
					index++;
				}
				return string.Join(" AND ", filterPairs);
			} catch {
				return null;
			}
		}

		/// <summary>
		/// <para>
		/// Initialize fields to default values to relation type
		/// </para>
		/// </summary>
		protected void InitializeFields() {
		}

		/// <summary>
		/// Create a new fact from database
		/// </summary>
		/// <param name="idFact">Fact id</param>
		/// <param name="oLeftEntityKey">Left entity key</param>
		protected void InternalCreateFact(Int32 idFact, object oLeftEntityKey) {
			DataTable dt = null;

			try {
				InitializeFields();
				//set the unique key
				this.m_FactSharedMD.m_idFact = idFact;
				this.m_oLeftEntitySurrogateKey = oLeftEntityKey;
				CFactDA m_DAFact = new CFactDA();
				dt = m_DAFact.GetFactMetaData(this.Id);
				// Exactly one metadata row is required: more than one throws
				// FACT_MULTIPLE_METADATA and none throws the not-found error. The left key is set
				// before the query.
				if (dt.Rows.Count == 1) {
					DataRow dr = dt.Rows[0];
					SetFieldsFromDataRow(dr);
				} else {
					if (dt.Rows.Count > 1) {
						throw new CEntityManagerException(BaseApplicationException.ENumberError.FACT_MULTIPLE_METADATA,
							CResources.GetResourceString("CFact_Metadata", "CFact - Error in Fact Metadata definition: Key duplicated."));
					} else if (dt.Rows.Count == 0) {
						throw new CEntityManagerException(BaseApplicationException.ENumberError.FACT_MULTIPLE_METADATA_NOT_FOUND,
							CResources.GetResourceString("CFact_NotFound", "CFact - Fact Metadata not found."));
					}
				}
				dt.Dispose();
			} finally {
				if (dt != null) dt.Dispose();
			}
		}

		/// <summary>
		/// Set object fields using a DataRow
		/// </summary>
		/// <param name="drFactData">Datarow with metadata</param>
		protected void SetFieldsFromDataRow(DataRow drFactData) {
			// Name, display name, idLeftEntity, idRightEntity, automapped and guidFact are
			// converted without null defaults, so those columns must hold values; guidFact must
			// also parse as a Guid. Relation type, source and the logged and bidirectional flags
			// fall back to defaults.
			this.m_FactSharedMD.m_sFactName = (string)drFactData["factName"];
			this.m_FactSharedMD.m_sFactDisplayName = (string)drFactData["factDisplayName"];
			this.m_FactSharedMD.m_eRelationType = (FactRelationType)UtilCommons.NullToEnum(typeof(FactRelationType), drFactData["idFactRelationType"], null);
			// A null factSrc becomes an empty string.
			this.m_FactSharedMD.m_sFactSrc = UtilCommons.NullToString(drFactData["factSrc"], "");
			this.m_FactSharedMD.m_idLeftEntity = Convert.ToInt32(drFactData["idLeftEntity"]);
			this.m_FactSharedMD.m_idRightEntity = Convert.ToInt32(drFactData["idRightEntity"]);
			this.m_FactSharedMD.m_bLogged = UtilCommons.NullToBool(drFactData["factLogged"], false);
			this.m_FactSharedMD.m_bIsBidirectional = UtilCommons.NullToBool(drFactData["bidirectional"], false);
            m_FactSharedMD._automapped = Convert.ToBoolean(drFactData["automapped"]);
            m_FactSharedMD._guidFact = new Guid (drFactData["guidFact"].ToString());
        }

		/// <summary>
		/// Copy the references from FACT source to
		/// the current FACT
		/// </summary>
		protected void CloneReferences(CFact oSourceFact) {
			// Reassigns the left key from the source fact onto this copy.
			m_oLeftEntitySurrogateKey = oSourceFact.LeftEntitySurrogateKey;
		}

		private static bool LoadBatchFact {
			get {
				// True unless DisableBatchLoadFact is exactly "1": a missing setting or "0" both
				// give true.
				return CSettingsFactory.Settings["DisableBatchLoadFact"] == null || CSettingsFactory.Settings["DisableBatchLoadFact"] != "1";
			}
		}
		#endregion

	}
}
