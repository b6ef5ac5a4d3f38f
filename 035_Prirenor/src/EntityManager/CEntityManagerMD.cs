using System;

using System.Collections;

using System.Collections.Generic;

using System.Linq;


using System.Data;

using System.Resources;


using System.Text.RegularExpressions;

using PrireNor.EntityManager;

using PrireNor.EntityManager.DA;




using PrireNor.Cache;

using PrireNor.Defs;

using Prirenor.Trace;

using Prirenor.UtilCommon;

using Prirenor.Metadata.Adapter.Migrator;

using Prirenor.Injection;

using System.Web;


using Prirenor.Metadata;

using Prirenor.Interfaces.Entities;

using Prirenor.DataServices;

using Attribute = PrireNor.EntityManager.EntityFacade.Attribute;
using ServiceLocator = Prirenor.Injection.ServiceLocator;



namespace PrireNor.EntityManager

{
	public sealed class CEntityManagerMD : IDisposable

	{

		#region Trace

		/// <summary>

		/// To trace the entity's management

		/// </summary>

		private static Tracer EntityManagerMDTracer

		{

			get

			{

				// The tracer is created lazily without locking; two threads racing here may both
				// fetch it, which only repeats the same lookup.
				if (m_EntityManagerMDTracer == null)

					m_EntityManagerMDTracer = TraceManager.GetTrace(PrireNorTraces.EntityManager);

				return m_EntityManagerMDTracer;

			}

		}

		private static Tracer m_EntityManagerMDTracer;

		#endregion

		

		#region Version

		/// <summary>
		/// Form version given to every entity created through the public CreateEntity overloads.
		/// </summary>
		private const int _formVersion = 2;

		#endregion



		private bool m_bDisposed = false;

		

		public CEntityManagerMD()

		{

		}



		/// <summary>
		/// No resources are held, so this only sets the disposed flag, and calling it more than
		/// once has no further effect.
		/// </summary>
		public void Dispose()

		{

			if (!m_bDisposed)

			{

				// Free object resources

				m_bDisposed = true;

			}

		}

				

		/// <summary>

		/// Method that gets all entities present in metadata

		/// </summary>

		/// <returns>Array of CEntityMD</returns>

		/// <remarks>

		/// <list type="number">

		///		<item>Obtain the datatable witn all entities information</item>

		///		<item>Create array of CEntities with capacity of the previous datatable</item>	

		///		<item>for each row, create an entity md with Id Entity</item>

		/// </list>

		/// </remarks>

		public static CEntity[] GetAllEntities()

		{

			DataTable oTable = null;



			try

			{

				// Get the array of all ids of entities

				oTable = GetAllEntitiesInfo();

				CEntity[] entities = new CEntity[oTable.Rows.Count];



				int i = 0;

				foreach (DataRow dr in oTable.Rows)

				{

					// Each entity is loaded on its own by id, so this makes one lookup per row;
					// rows come back in the order the query returns them.
					entities[i++] = CEntityManager.GetEntity(Convert.ToInt32(dr["idEnt"]));

				}



				return entities;

			}

			finally

			{

				if (oTable != null)

					oTable.Dispose();

			}

		}



		/// <summary>

		/// Method that gets all entities present in metadata

		/// </summary>

		/// <returns>Array of CEntityMD</returns>

		/// <remarks>

		/// <list type="number">

		///		<item>Obtain the datatable witn all entities information</item>

		///		<item>Create array of CEntities with capacity of the previous datatable</item>	

		///		<item>for each row, create an entity md with Id Entity</item>

		/// </list>

		/// </remarks>

		public static CEntity[] GetAllApplicationEntities()

		{

			DataTable oTable = null;



			try

			{

				// Get the array of all ids of entities

				oTable = GetAllEntitiesInfo("entType", 0);

				CEntity[] entities = new CEntity[oTable.Rows.Count];



				int i = 0;

				foreach (DataRow dr in oTable.Rows)

				{

					entities[i++] = CEntityManager.GetEntity(Convert.ToInt32(dr["idEnt"]));

				}



				return entities;

			}

			finally

			{

				if (oTable != null)

					oTable.Dispose();

			}

		}



		/// <summary>

		/// Method that gets all entities information in metadata.

		/// 

		/// IMPORTANT: "Data connection parameters for load by session" connection are not included in the

		/// 			entities collection.

		/// </summary>

		/// <returns>DataTable with all entities</returns>
		public static DataTable GetAllEntitiesInfo()
        {
            // The filter "1" = 1 is always true, so every row is returned.
            return GetAllEntitiesInfo("1", 1);
        }


		/// <summary>

		/// Method that gets all the entities according with a filter

		/// </summary>

		/// <param name="sWhereFilter">Sql Where with the filter</param>

		/// <returns>Datatable of the entities according with the filter</returns>

		public static DataTable GetAllEntitiesInfo(string sWhereFilter)

		{

			// A null filter throws on Trim; an empty or blank filter falls back to the "1" = 1
			// form, which returns every entity.
			DataTable oTable = string.IsNullOrEmpty(sWhereFilter.Trim()) ? CEntityDA.GetAllEntitiesInfo("1", 1) : CEntityDA.GetAllEntitiesInfo(sWhereFilter);



			oTable.TableName = "ENTITY";

			// The table is detached from the DataSet it came in so the caller can add it to
			// another DataSet; a DataTable can belong to only one DataSet at a time.
			oTable.DataSet.Tables.Remove(oTable);



			// Specify primary key

			oTable.PrimaryKey = new DataColumn[] { oTable.Columns["idEnt"] };



			return oTable;

		}



		/// <summary>

		/// Method that gets all the entities according with a filter

		/// </summary>

		/// <param name="parameterName">The column name to filter</param>

		/// <param name="value">The column value to filter</param>

		/// <returns>Datatable of the entities according with the filter</returns>

		public static DataTable GetAllEntitiesInfo(string parameterName, int value)

		{

			DataTable oTable = CEntityDA.GetAllEntitiesInfo(parameterName, value);



			oTable.TableName = "ENTITY";

			oTable.DataSet.Tables.Remove(oTable);



			// Specify primary key

			oTable.PrimaryKey = new DataColumn[] { oTable.Columns["idEnt"] };



			return oTable;

		}



		/// <summary>

		/// Method that validates if an attribute name is unique in an entity and its children

		/// </summary>

		/// <param name="attribName">The attribute name to be validated</param>

		/// <param name="idEnt">Id of the entity to revise</param>

		/// <returns>True is attribName is unique name, false otherwise</returns>

		public static bool IsUniqueAttributeName(string attribName, int idEnt)

		{

			// Only the descendants are checked, not the entity itself; ExistsAttrName covers the
			// entity's own attributes. Attribute sources are compared without case ("Code" clashes
			// with "CODE"). The recursion goes one level per child and stops on the first clash.
			DataTable childrenInfo = CEntityDA.GetChildEntities(idEnt);

			if (childrenInfo.Rows.Count > 0)

			{

				foreach (DataRow entry in childrenInfo.Rows)

				{

					int childId = Convert.ToInt32(entry["idEnt"]);



					IEnumerable<Prirenor.BusinessEntities.Entities.Attribute> oAttribs = DataContext.Entities.GetAttributesByEntity(childId);



					foreach (Prirenor.BusinessEntities.Entities.Attribute oAttrib in oAttribs)

					{

						if (oAttrib.Source.ToUpper().Equals(attribName.ToUpper())) return false;

					}



					// Recursive check for it's children

					if (IsUniqueAttributeName(attribName, childId) == false) return false;

				}

			}

			else

			{

				// There's no children

				return true;

			}

			return true;

		}



		/// <summary>

		/// Method that gets all the entities according with a filter

		/// </summary>

		/// <param name="parameterName">The column name to filter</param>

		/// <param name="comparator">The compare operator of the filter</param>

		/// <param name="value">The column value to filter</param>

		/// <returns>Datatable of the entities according with the filter</returns>

		public static DataTable GetAllEntitiesInfo(string parameterName, string comparator, int value)

		{

			DataTable oTable = CEntityDA.GetAllEntitiesInfo(parameterName, comparator, value);



			oTable.TableName = "ENTITY";

			oTable.DataSet.Tables.Remove(oTable);



			// Specify primary key

			oTable.PrimaryKey = new DataColumn[] { oTable.Columns["idEnt"] };



			return oTable;

		}



		/// <summary>

		/// Method that gets the complete entities information in metadata

		/// </summary>

		/// <returns>DataTable with all entities</returns>

		public static DataTable GetAllEntitiesDetailInfo()

		{

			// This table is not detached from its DataSet, unlike the other info methods, so it
			// cannot be added to a second DataSet as it stands.
			DataTable oTable = CEntityDA.GetAllEntitiesDetailInfo();



			oTable.TableName = "ENTITY";



			// Specify primary key

			oTable.PrimaryKey = new DataColumn[] { oTable.Columns["idEnt"] };



			return oTable;

		}



		/// <summary>

		/// Method that gets all attributes metadata information

		/// </summary>

		/// <returns>Datatable with all attributes information</returns>

		public static DataTable GetAllAttributesInfo()

		{

			DataTable oTable = CEntityDA.GetAllAttributesInfo();



			oTable.TableName = "ATTRIB";

			oTable.DataSet.Tables.Remove(oTable);



			// Specify primary key

			oTable.PrimaryKey = new DataColumn[] { oTable.Columns["idAttrib"] };



			return oTable;

		}



		/// <summary>

		/// Gets all entities metadata

		/// </summary>

		/// <returns>Dictionary of entities</returns>

		public static Dictionary<int, CEntityMD> GetAllEntitiesMD()

		{

			Dictionary<int, CEntityMD> oEntitiesMD = new Dictionary<int, CEntityMD>();



			// Obtains the entities ids and metadata

			int[] arrIdsEntities = CEntityDA.GetAllEntityIDs();



			for (int i = 0; i < arrIdsEntities.Length; i++)

			{

				// A repeated id from the data layer would make Add throw.
				oEntitiesMD.Add(arrIdsEntities[i], CEntityManagerMD.GetEntityMD(arrIdsEntities[i]));

			}



			return oEntitiesMD;

		}



		/// <summary>

		/// Gets all attributes metadata

		/// </summary>

		/// <returns>Dictionary of attributes</returns>

		public static Dictionary<int, CAttributeMD> GetAllAttributesMD(Dictionary<int, CEntityMD> entitiesMD)

		{

			Dictionary<int, CAttributeMD> oAttributesMD = new Dictionary<int, CAttributeMD>();



			// Obtains the attributes ids and metadata

			DataTable oTableAttributesMD = CEntityDA.GetAllEntitiesAttributesMetadata();



			foreach (DataRow dr in oTableAttributesMD.Rows)

			{

				// Rows with a null or non-positive attribute id, or a null entity id, are skipped.
				// An entity id that is missing from entitiesMD throws KeyNotFoundException, and a
				// repeated attribute id throws on Add.
				if (!UtilCommons.IsNull(dr["idAttrib"]) && Convert.ToInt32(dr["idAttrib"]) > 0 && !UtilCommons.IsNull(dr["idEnt"]))

				{

					CAttributeMD oAttributeMD = new CAttributeMD(dr, entitiesMD[Convert.ToInt32(dr["idEnt"])]);



					oAttributesMD.Add(Convert.ToInt32(dr["idAttrib"]), oAttributeMD);

				}

			}



			return oAttributesMD;

		}



		/// <summary>

		/// Method that gets all Facts metadata information

		/// </summary>

		/// <returns>Datatable with all attributes information</returns>

		public static DataTable GetAllFactsInfo()

		{

			DataTable oTable = CEntityDA.GetAllFactsInfo();



			oTable.TableName = "FACT";

			oTable.DataSet.Tables.Remove(oTable);



			// Specify primary key

			oTable.PrimaryKey = new DataColumn[] { oTable.Columns["idFact"] };



			return oTable;

		}



		/// <summary>

		/// Gets a new entity metadata

		/// </summary>

		/// <returns>Empty entity metadata</returns>

		public static CEntityMD GetEmptyEntityMD()

		{

			return new CEntityMD();

		}



		/// <summary>

		/// Gets a new Attribute metadata

		/// </summary>

		/// <returns>Empty attribute metadata</returns>

		public static CAttributeMD GetEmptyAttributeMD(CEntityMD oContainingEntity)

		{

			return new CAttributeMD(oContainingEntity);

		}



		/// <summary>

		/// Gets a new Fact metadata

		/// </summary>

		/// <returns>Empty Fact metadata</returns>

		public static CFactMD GetEmptyFactMD()

		{

			return new CFactMD();

		}



		/// <summary>

		/// Gets an entity metadata

		/// </summary>

		/// <param name="idEnt">Id of the entity to populate</param>

		/// <returns>entity metadata</returns>

		public static CEntityMD GetEntityMD(int idEnt)

		{

			return new CEntityMD("", idEnt);

		}



		/// <summary>

		/// Gets an entity metadata

		/// </summary>

		/// <param name="idEnt">Id of the entity to populate</param>

		/// <returns>entity metadata</returns>

		public static CEntityMD GetEntityMD(Guid idEnt)

		{

			return new CEntityMD(idEnt);

		}



		/// <summary>

		/// Gets an entity metadata

		/// </summary>

		/// <param name="sEntName">Name of the entity to populate</param>

		/// <returns>entity metadata</returns>

		public static CEntityMD GetEntityMD(string sEntName)

		{

			return new CEntityMD(sEntName, -1);

		}



		/// <summary>

		/// Gets an entity metadata from an external source

		/// </summary>

		/// <param name="guidProvider">Provider identifier</param>

		/// <param name="sExternalSourceName">Name in external source</param>

		/// <returns>entity metadata</returns>

		public static CEntityMD GetEntityMDFromExternalSource(Guid guidProvider, string sExternalSourceName)

		{

			return new CEntityMD(

				string.Empty,

				CEntityDA.GetEntityIdFromExternalSource(guidProvider, sExternalSourceName)

				);

		}



		/// <summary>

		/// Gets an entity metadata from an external source

		/// </summary>

		/// <param name="guidProvider">Provider identifier</param>

		/// <param name="externalSourceSchema">Schema in external source</param>

		/// <param name="externalSourceTableName">Table name in external source</param>

		/// <returns>entity metadata</returns>

		public static CEntityMD GetEntityMDFromExternalSource(Guid guidProvider, string externalSourceSchema, string externalSourceTableName)

		{

			return new CEntityMD(

				string.Empty,

				CEntityDA.GetEntityIdFromExternalSource(guidProvider, externalSourceSchema, externalSourceTableName)

				);

		}



		/// <summary>

		/// Get an entity from cache

		/// </summary>

		/// <param name="sEntName">Entity name</param>

		/// <returns>Entity MD from data base</returns>

		internal static CEntityMD GetEntityMDFromCache(string sEntName)

		{

			return GetEntityMDFromCache(sEntName, -1);

		}



		/// <summary>

		/// Get a entity from cache

		/// </summary>

		/// <param name="idEntity">id of entity</param>

		/// <returns>return entity MD</returns>

		internal static CEntityMD GetEntityMDFromCache(int idEntity)

		{

			return GetEntityMDFromCache(string.Empty, idEntity);

		}



		/// <summary>

		/// Gets an entity from cache

		/// </summary>

		/// <param name="sEntName">Entity name</param>

		/// <param name="idEntity">id of entity</param>

		/// <returns>Return an entity from cache</returns>

		internal static CEntityMD GetEntityMDFromCache(string sEntName, int idEntity)

		{

			// An id of 0 or less means the entity is looked up by name. Both parts of the cache
			// key come from the resolved id, so a name and its id share one cache entry.
			int iEntity = idEntity > 0 ? idEntity : CEntityDA.GetEntityIdByName(sEntName);

			CEntityMD oEntityMD = (CEntityMD)CCacheManager.GlobalCache.GetData("EEMD", iEntity.ToString());



			// On a cache miss the metadata is loaded and stored as NotRemovable, so it stays
			// cached until it is removed explicitly. Two threads that miss at the same time can
			// both load it and both call Add.
			if (oEntityMD == null)

			{

				oEntityMD = new CEntityMD(string.Empty, iEntity);

				CCacheManager.GlobalCache.Add("EEMD", iEntity.ToString(), oEntityMD, PrireNor.Cache.CacheItemPriority.NotRemovable);

			}



			return oEntityMD;

		}



		/// <summary>

		/// Create an entity in the database using the simples options only: name, type and source (optional: forceDeployOnParent)

		/// </summary>

		/// <param name="sName">Entity name</param>

		/// <param name="eType">Entity type. One of PrireNor.Interfaces.Entities.EntityType</param>

		/// <param name="sSource">Entity source</param>

		/// <param name="forceDeployOnParent">Deploy parent</param>

		/// <returns>New entity metadata information</returns>

		public static CEntityMD CreateEntity(string sName, EntityType eType, string sSource, bool forceDeployOnParent = false)

		{

			return CEntityManagerMD.InternalCreateEntity(

				0,

				sName, // Entity Name

				string.Empty, // Display name

				string.Empty, // Description name

				eType,  // Entity type

				sSource, // Source

				string.Empty, // Entity surrogate key

				null, //Entity key source 

				EntityKeyType.BigInt, // Entity surrogate key type 

				-1,           // Entity parent entity

				string.Empty, // Display Attribute,

				eType == EntityType.Parameter ? true : false,//administrable

				CEMUtil.GetContentTypeFromEntityType(eType),//ContentType

				true, //Logged

				_formVersion, // Form version

				forceDeployOnParent  // Force deploy on parent

			);

		}



		/// <summary>

		/// Create an entity in the database using the simples options only: name, display name, type and source (optional: forceDeployOnParent)

		/// </summary>

		/// <param name="sName">Entity name</param>

		/// <param name="sDisplayName">Entity display name</param>

		/// <param name="eType">Entity type. One of PrireNor.Interfaces.Entities.EntityType</param>

		/// <param name="sSource">Entity source</param>

		/// <param name="forceDeployOnParent">Deploy parent</param>

		/// <returns>New entity metadata information</returns>

		public static CEntityMD CreateEntity(string sName, string sDisplayName, EntityType eType, string sSource, bool forceDeployOnParent = false)

		{

			return CEntityManagerMD.InternalCreateEntity(

				0,

				sName, // Entity Name

				sDisplayName, // Display name

				string.Empty, // Description name

				eType,  // Entity type

				sSource, // Source

				string.Empty, // Entity surrogate key

				null, //Entity key source 

				EntityKeyType.BigInt, // Entity surrogate key type 

				-1,           // Entity parent entity

				string.Empty, // Display Attribute,

				eType == EntityType.Parameter ? true : false,//administrable

				CEMUtil.GetContentTypeFromEntityType(eType),//ContentType

				true, //Logged

				_formVersion, // Form version

				forceDeployOnParent  // Force deploy on parent

			);

		}



		/// <summary>

		/// Create an entity in the database using the simples options only: name, display name, description, type and source (optional: forceDeployOnParent)

		/// </summary>

		/// <param name="sName">Entity name</param>

		/// <param name="sDisplayName">Entity display name</param>

		/// <param name="sDescription">Entity description</param>

		/// <param name="eType">Entity type. One of PrireNor.Interfaces.Entities.EntityType</param>

		/// <param name="sSource">Entity source</param>

		/// <param name="sSurrogateKey">Entity surrogate key</param>

		/// <param name="eKeyType">Entity surrogate key type: PrireNor.Defs.EntityKeyType</param>

		/// <param name="idParentEntity">Entity parent entity id</param>

		/// <param name="sDisplayAttrib">Entity Display Attribute</param>

		/// <param name="forceDeployOnParent">Deploy parent</param>

		/// <returns>New entity metadata information</returns>

		public static CEntityMD CreateEntity(

			string sName,

			string sDisplayName,

			string sDescription,

			EntityType eType,

			string sSource,

			string sSurrogateKey,

			EntityKeyType eKeyType,

			int idParentEntity,

			string sDisplayAttrib,

			bool forceDeployOnParent = false)

		{

			return CEntityManagerMD.InternalCreateEntity(

				0,

				sName,			// Entity Name

				sDisplayName,	// Display name

				sDescription,	// Description name

				eType,			// Entity type

				sSource,		// Source

				sSurrogateKey,	// Entity surrogate key

				null,				// Entity key source 

				eKeyType,		// Entity surrogate key type 

				idParentEntity,	// Entity parent entity

				sDisplayAttrib,	// Display Attribute,

				eType == EntityType.Parameter ? true : false,//administrable

				CEMUtil.GetContentTypeFromEntityType(eType),//ContentType

				true, //Logged

				_formVersion, // Form version

				forceDeployOnParent  // Force deploy on parent

			);

		}



        /// <summary>

        /// Create an entity in the database using the simples options only: name, display name, description, type and source (optional: forceDeployOnParent)

        /// </summary>

        /// <param name="extendEntity">Id of the entity being extended</param>

        /// <param name="sName">Entity name</param>

        /// <param name="sDisplayName">Entity display name</param>

        /// <param name="sDescription">Entity description</param>

        /// <param name="eType">Entity type. One of PrireNor.Interfaces.Entities.EntityType</param>

        /// <param name="sSource">Entity source</param>

        /// <param name="sSurrogateKey">Entity surrogate key</param>

        /// <param name="eKeyType">Entity surrogate key type: PrireNor.Defs.EntityKeyType</param>

        /// <param name="idParentEntity">Entity parent entity id</param>

        /// <param name="sDisplayAttrib">Entity Display Attribute</param>

        /// <param name="forceDeployOnParent">Deploy parent</param>

        /// <returns>New entity metadata information</returns>

        public static CEntityMD CreateEntity(

            int extendEntity,

            string sName,

            string sDisplayName,

            string sDescription,

            EntityType eType,

            string sSource,

            string sSurrogateKey,

            EntityKeyType eKeyType,

            int idParentEntity,

            string sDisplayAttrib,

            bool forceDeployOnParent = false)

        {

            return CEntityManagerMD.InternalCreateEntity(

                extendEntity,

                sName,          // Entity Name

                sDisplayName,   // Display name

                sDescription,   // Description name

                eType,          // Entity type

                sSource,        // Source

                sSurrogateKey,  // Entity surrogate key

                null,           // Entity key source 

                eKeyType,       // Entity surrogate key type 

                idParentEntity, // Entity parent entity

                sDisplayAttrib, // Display Attribute,

                eType == EntityType.Parameter ? true : false,//administrable

                CEMUtil.GetContentTypeFromEntityType(eType),//ContentType

                true, //Logged

                _formVersion, // Form version

                forceDeployOnParent  // Force deploy on parent

            );

        }



        /// <summary>

		/// Create an entity in the database using the all posible options

		/// </summary>

		/// <param name="sName">Entity name</param>

		/// <param name="sDisplayName">Entity display name</param>

		/// <param name="sDescription">Entity description</param>

		/// <param name="eType">Entity type. One of PrireNor.Interfaces.Entities.EntityType</param>

		/// <param name="sSource">Entity source</param>

		/// <param name="sEntityKeySource">Entity key source</param>

		/// <param name="sSurrogateKey">Entity surrogate key</param>

		/// <param name="eKeyType">Entity surrogate key type: PrireNor.Defs.EntityKeyType</param>

		/// <param name="idParentEntity">Entity parent entity id</param>

		/// <param name="sDisplayAttrib">Entity Display Attribute</param>

		/// <param name="forceDeployOnParent">Deploy parent</param>

		/// <returns>New entity metadata information</returns>

		public static CEntityMD CreateEntity(

			string sName,

			string sDisplayName,

			string sDescription,

			EntityType eType,

			string sSource,

			string sEntityKeySource,

			string sSurrogateKey,

			EntityKeyType eKeyType,

			int idParentEntity,

			string sDisplayAttrib,

			bool forceDeployOnParent = false)

		{

			return CEntityManagerMD.InternalCreateEntity(

				0,

				sName, // Entity Name

				sDisplayName, // Display name

				sDescription, // Description name

				eType,  // Entity type

				sSource, // Source

				sSurrogateKey, // Entity surrogate key

				sEntityKeySource, //Entity key source 

				eKeyType, // Entity surrogate key type 

				idParentEntity,  // Entity parent entity

				sDisplayAttrib, // Display Attribute,

				eType == EntityType.Parameter ? true : false,//administrable

				CEMUtil.GetContentTypeFromEntityType(eType),//ContentType

				true, //Logged

				_formVersion, // Form version

				forceDeployOnParent  // Force deploy on parent

			);

		}



		/// <summary>

		/// Check if the given entity exists in the database in the name attribute

		/// </summary>

		/// <param name="iIdEnt">Entity id</param>

		/// <returns>

		/// true if the entity exists in the db

		/// false otherwise

		/// </returns>

		public static bool ExistsEntity(int iIdEnt)

		{

			// Verify if the entity exists in metadata and it can be read

			bool bRslt = false;



			CEntityMD oEntity = null;

			try

			{

				// The entity counts as existing only if building its metadata succeeds. If it
				// fails, the exception propagates and false is never returned.
				oEntity = new CEntityMD(string.Empty, iIdEnt);

				bRslt = true;

			}

			finally

			{

				if (oEntity != null) oEntity.Dispose();

			}



			return bRslt;

		}



		/// <summary>

		/// Check if the given entity exists in the database in the name attribute

		/// </summary>

		/// <param name="sName">Entity name</param>

		/// <returns>

		/// true if the entity exists in the db

		/// false otherwise

		/// </returns>

		public static bool ExistsEntity(string sName)

		{

			// The data layer returns 0 or less when no entity has that name.
			return CEntityDA.GetEntityIdByName(sName) > 0;

		}



		/// <summary>

		/// Check if the given entity exists in the database in the display name attribute

		/// </summary>

		/// <param name="sDisplayName">Entity display name</param>

		public static bool ExistsEntityDisplayName(string sDisplayName)

		{

			return CEntityDA.GetEntityIdByDisplayName(sDisplayName) > 0;

		}



		/// <summary>

		/// Check if the given entity exists in the database in the name attribute and external source attribute

		/// </summary>

		/// <param name="guidProvider">Provider identifier</param>

		/// <param name="sExternalSourceName">Name in external source</param>

		/// <returns>

		/// true if the entity exists in the db

		/// false otherwise

		/// </returns>

		public static bool ExistsEntityFromExternalSource(Guid guidProvider, string sExternalSourceName)

		{

			return CEntityDA.GetEntityIdFromExternalSource(guidProvider, sExternalSourceName) > 0;

		}



		/// <summary>

		/// Check if the given entity exists in the database in the name attribute and external source attribute

		/// </summary>

		/// <param name="guidProvider">Provider identifier</param>

		/// <param name="externalSchemaName">Schema in external source</param>

		/// <param name="externalTableName">Table name in external source</param>

		/// <returns>

		/// true if the entity exists in the db

		/// false otherwise

		/// </returns>

		public static bool ExistsEntityFromExternalSource(Guid guidProvider, string externalSchemaName, string externalTableName)

		{

			return CEntityDA.GetEntityIdFromExternalSource(guidProvider, externalSchemaName, externalTableName) > 0;

		}



		/// <summary>

		/// Check if the table name is not taken already

		/// </summary>

		/// <param name="sTableName">Table name you want to analyze</param>

		/// <returns>

		/// true if the table name exists

		/// false otherwise

		/// </returns>

		public static bool ExistsTable(string sTableName)

		{

			try

			{

				return CEntityDA.ExistsTable(sTableName);

			}

			catch (Exception)

			{

				// The exception is rethrown unchanged.
				throw;

			}

		}



		/// <summary>

		/// This method is to know if exists an attribute of specific name in the entity

		/// </summary>

		/// <param name="idEntity">Entity Id</param>

		/// <param name="sAttribName">Attribute name</param>

		/// <returns>True if exists, otherwise returns false</returns>

		public static bool ExistsAttrName(int idEntity, string sAttribName)

		{

			using (CAttributeDA oAttributeDA = new CAttributeDA())

				return oAttributeDA.ExistsAttrName(idEntity, sAttribName);

		}



		/// <summary>

		/// This method is to know if exists an attribute of specific name or source or displayname in the entity

		/// </summary>

		/// <param name="idEntity">Entity Id</param>

		/// <param name="sAttribName">Attribute name</param>

		/// <param name="sAttribSource">Attribute source</param>

		/// <param name="sAttribDisplayName">Attribute display name</param>

		/// <returns>True if exists, otherwise returns false</returns>

		public static bool ExistsAttrName(int idEntity, string sAttribName, string sAttribSource, string sAttribDisplayName)

		{

			using (CAttributeDA oAttributeDA = new CAttributeDA())

				return oAttributeDA.ExistsAttrName(idEntity, sAttribName, sAttribSource, sAttribDisplayName);

		}



		/// <summary>

		/// This method is to know if exists a fact of specific name in the entity

		/// </summary>

		/// <param name="idEntity">Entity Id</param>

		/// <param name="name">Fact name</param>

		/// <returns>True if exists, otherwise returns false</returns>

		public static bool ExistsFactName(int idEntity, string name)

		{

			var factDA = new CFactDA();

			return factDA.ExistsFactName(idEntity, name, null);

		}



		/// <summary>

		/// Gets a Fact metadata

		/// </summary>

		/// <param name="guidFact">Id of the fact to populate</param>

		/// <returns>Fact metadata</returns>

		public static CFactMD GetFactMD(Guid guidFact)

		{

			return new CFactMD(CEntityDA.GetFactMDRow(guidFact));

		}



		/// <summary>

		/// This method is to know if exists a fact of specific name in the entity

		/// </summary>

		/// <param name="idEntity">Entity Id</param>

		/// <param name="name">Fact name</param>

		/// <param name="displayName">Fact display name</param>

		/// <returns>True if exists, otherwise returns false</returns>

		public static bool ExistsFactName(int idEntity, string name, string displayName)

		{

			var factDA = new CFactDA();

			return factDA.ExistsFactName(idEntity, name, displayName);

		}

		/// <summary>

		/// Gets an attribute metadata

		/// </summary>

		/// <param name="idAttrib">on of the attribute to populate</param>

		/// <returns>attribute metadata</returns>

		public static CAttributeMD GetAttributeMD(int idAttrib)

		{

			DataRow drwAttribMD = CEntityDA.GetAttributeMDRow(idAttrib);

			CEntityMD oEntityMD = CEntityManagerMD.GetEntityMD(Convert.ToInt32(drwAttribMD["idEnt"]));

			return new CAttributeMD(drwAttribMD, oEntityMD);

		}

		

		/// <summary>

		/// Gets an attribute metadata

		/// </summary>

		/// <param name="guidAttrib">Id of the attribute to populate</param>

		/// <returns>attribute metadata</returns>

		public static CAttributeMD GetAttributeMD(Guid guidAttrib)

		{

			DataRow drwAttribMD = CEntityDA.GetAttributeMDRow(guidAttrib);

			CEntityMD oEntityMD = CEntityManagerMD.GetEntityMD(Convert.ToInt32(drwAttribMD["idEnt"]));

			return new CAttributeMD(drwAttribMD, oEntityMD);

		}



		/// <summary>

		/// Gets an attribute metadata

		/// </summary>

		/// <param name="entityMD">Entity to travel</param>

		/// <param name="attribName">Name of the Attribute to find</param>

		/// <returns>attribute metadata</returns>

		public static CAttributeMD GetAttributeMD(CEntityMD entityMD, string attribName)

		{

			CAttributeMD oAttributeMD = null;

			// Normal attributes are searched before those linked to the associated user; null is
			// returned when neither collection has the name.
			if (entityMD.Attributes.Contains(attribName))

				oAttributeMD = entityMD.Attributes[attribName];

			else if (entityMD.AttributesAssociatedUser.Contains(attribName))

				oAttributeMD = entityMD.AttributesAssociatedUser[attribName];



			return oAttributeMD;

		}

		

		/// <summary>

		/// Gets all attributes of one entity

		/// </summary>

		/// <param name="idEnt">Id of the entity with all attributes</param>

		public static List<Attribute> GetAllAttributes(int idEnt)

		{

			CAttributeDA dataAttribute = new CAttributeDA();

			DataTable dtAttribConf = dataAttribute.GetAllAttributesInfoByIdEnt(idEnt);



			return ConvertDataTableToAttributeList(dtAttribConf);

		}

		public static List<Attribute> GetAllBusinessAttributes(int idEnt)

		{

			CAttributeDA dataAttribute = new CAttributeDA();

			DataTable dtAttribConf = dataAttribute.GetAllAttributesInfoByIdEnt(idEnt);



			List<Attribute> allAttribs = ConvertDataTableToAttributeList(dtAttribConf);

			// Image attributes are left out; every other attribute type is returned.
			return allAttribs.FindAll(x => x.AttributeType != Prirenor.DA.Defs.EAttributeType.Image);

		}



		/// <summary>

		/// Gets Inheritance in a recursive way

		/// </summary>

		/// <param name="entities">All entities</param>

		/// <param name="relatedEntities">Entities joins</param>

		/// <param name="entityEval">Entity to compare with</param>

		public static void GetInheritanceTreeEntities(List<CEntityMD> entities, List<CEntityMD> relatedEntities, CEntityMD entityEval)

		{

			// This adds every entity that extends entityEval, then recurses into each one depth
			// first, so relatedEntities ends up holding the whole extension subtree without
			// entityEval itself. A cycle in Extend would recurse without end.
			foreach (CEntityMD item in entities.Where(p => p.Extend == entityEval.Id))

			{

				relatedEntities.Add(item);

				GetInheritanceTreeEntities(entities, relatedEntities, item);

			}

		}



		/// <summary>

		/// Checks if there is some attribite that are related to an entity

		/// </summary>

		/// <param name="idEnt">Id of the entity to check</param>

		/// <returns>If there are attribite related or doesn't</returns>

		public static bool ExistsRelatedAttribsToEntity(int idEnt)

		{

			return CAttributeDA.ExistsRelatedAttribsToEntity(idEnt);

		}



		#region Private Methods

		/// <summary>

		/// Method used to convert a DataTable of attributes to a List of PrireNor.EntityManager.EntityFacade.Attribute

		/// </summary>

		/// <param name="dataTable">DataTable of attributes</param>

		/// <returns>List of PrireNor.EntityManager.EntityFacade.Attribute</returns>

		private static List<Attribute> ConvertDataTableToAttributeList(DataTable dataTable)

		{

			List<Attribute> attribList = new List<Attribute>();



			// Convert DataTable to List

			foreach (DataRow drwAttrib in dataTable.Rows)

			{

				Attribute attrib = new Attribute();

				attrib.Id = Convert.ToInt32(drwAttrib["idAttrib"]);

				attrib.Name = drwAttrib["attribName"].ToString();

				attrib.DisplayName = drwAttrib["attribDisplayName"].ToString();

				attrib.AttributeType = (Prirenor.DA.Defs.EAttributeType)Convert.ToInt32(drwAttrib["attribAttributeType"]);

				attrib.IdEntity = Convert.ToInt32(drwAttrib["idEnt"]);

				// idEntRelated could be NULL

				int idEntRelated = -1;

				// A DBNull or a non-numeric idEntRelated parses as failed and becomes null. A
				// stored value of -1 is also treated as null.
				if (!int.TryParse(drwAttrib["idEntRelated"].ToString(), out idEntRelated))

					idEntRelated = -1;

				if (idEntRelated != -1)

					attrib.IdEntRelated = idEntRelated;

				else

					attrib.IdEntRelated = null;

				attrib.Description = drwAttrib["attribDescription"].ToString();

				attrib.HelpText = drwAttrib["attribHelpText"].ToString();

				attrib.Source = drwAttrib["attribSrc"].ToString();

				attrib.DefaultValue = drwAttrib["defaultValue"];

				attrib.GuidAttrib = Guid.Parse(drwAttrib["guidAttrib"].ToString());

				// A null precision or scale becomes 0. A value outside the Int16 range makes
				// Convert.ToInt16 throw.
				attrib.NumericPrecision = Convert.ToInt16(UtilCommons.NullToInt(drwAttrib["NUMERIC_PRECISION"], 0));

				attrib.NumericScale = Convert.ToInt16(UtilCommons.NullToInt(drwAttrib["NUMERIC_SCALE"], 0));

				attrib.Automapped = Convert.ToBoolean(drwAttrib["automapped"]);



				attribList.Add(attrib);

			}



			return attribList;

		}



		/// <summary>

		/// Create an entity in the database using the simples options only: name, display name, description, type and source

		/// </summary>

		/// <param name="extend">Id of the entity being extended</param>

		/// <param name="sName">Entity name</param>

		/// <param name="sDisplayName">Entity display name</param>

		/// <param name="sDescription">Entity description</param>

		/// <param name="eType">Entity type. One of EEntityType</param>

		/// <param name="sSource">Entity source</param>

		/// <param name="sSurrogateKey">Entity surrogate key</param>

		/// <param name="sEntityKeySource">Entity key source</param>

		/// <param name="eKeyType">Entity surrogate key type: EKeyType</param>

		/// <param name="idParentEntity">Entity parent entity id</param>

		/// <param name="sDisplayAttrib">Entity Display Attribute</param>

		/// <param name="formsVersion">Version of forms to get the correct generator class code</param>

		/// <param name="forceDeployOnParent">Deploy parent</param>

		/// <returns>New entity metadata information</returns>

		private static CEntityMD InternalCreateEntity(

			int extend,

			string sName,

			string sDisplayName,

			string sDescription,

			EntityType eType,

			string sSource,

			string sSurrogateKey,

			string sEntityKeySource,

			EntityKeyType eKeyType,

			int idParentEntity,

			string sDisplayAttrib,

			bool bAdministrable,

			EntityContentType eContentType,

			bool bLogged,

			int formsVersion,

			bool forceDeployOnParent)

		{

			// Order of the steps: validate, create the closed items table if needed, create the
			// entity table, add the metadata row, add the type specific columns, rename the
			// constraints, build the object, clear the cache, save the relational object. None of
			// these steps is rolled back if a later one fails.
			try

			{

				// Verify administrable options

				if (bAdministrable && eType != EntityType.Parameter)

				{

					throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityNotAdministrable, Prirenor.UtilCommon.CResources.GetResourceString("CEntityManagerMD_Administrable", "CEntityManager - Only parameter entities can be administrable."));

				}



				// Verify all parameters

				if (sName.Length == 0)

					throw new CEntityManagerException(BaseApplicationException.ENumberError.BadParameters, Prirenor.UtilCommon.CResources.GetResourceString("CEntityManagerMD_InvalidParam", "CEntityManager - Invalid parameters."));

				if (sDisplayName.Length == 0)

					throw new CEntityManagerException(BaseApplicationException.ENumberError.BadParameters, Prirenor.UtilCommon.CResources.GetResourceString("CEntityManagerMD_InvalidParam", "CEntityManager - Invalid parameters."));

				// Group entities cannot be created through this method.
				if (eType == EntityType.Group)

					throw new CEntityManagerException(BaseApplicationException.ENumberError.BadParameters, Prirenor.UtilCommon.CResources.GetResourceString("CEntityManagerMD_InvalidParam", "CEntityManager - Invalid parameters."));

				if (sSurrogateKey.Length == 0)

					throw new CEntityManagerException(BaseApplicationException.ENumberError.BadParameters, Prirenor.UtilCommon.CResources.GetResourceString("CEntityManagerMD_InvalidParam", "CEntityManager - Invalid parameters."));

				if (sSource.Length == 0)

					throw new CEntityManagerException(BaseApplicationException.ENumberError.BadParameters, Prirenor.UtilCommon.CResources.GetResourceString("CEntityManagerMD_InvalidParam", "CEntityManager - Invalid parameters."));

				// The name is checked both as a registered entity and as an existing database
				// table, and either clash throws EntityAlreadyExists.
				if (ExistsEntity(sName))

					throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityAlreadyExists, Prirenor.UtilCommon.CResources.GetResourceString("CEntityManagerMD_AlreadyExists", "CEntityManager - Entity alredy exists."));

				if (ExistsTable(sName))

					throw new CEntityManagerException(BaseApplicationException.ENumberError.EntityAlreadyExists, Prirenor.UtilCommon.CResources.GetResourceString("CEntityManagerMD_AlreadyExists", "CEntityManager - Table alredy exists."));



				// Set default values

				sSource = sSource.Length > 0 ? sSource : sName;

				// These defaults never take effect for an empty display name or source, because
				// the checks above already throw on an empty name, display name, surrogate key or
				// source; an empty surrogate key likewise never reaches the "id" + sName fallback.
				sDisplayName = sDisplayName.Length > 0 ? sDisplayName : sName;

				sSurrogateKey = sSurrogateKey.Length > 0 ? sSurrogateKey : "id" + sName;



				Guid guid;

				int idEntity;



				// Verify if source is already in use

				if (!CEntityDA.ExistsEntity(sName, sSource) && eType == EntityType.Master)

				{

					//Create the table for closed items

					string sTable = CEMUtil.GetClosedItemsTable(sSource, eType);



					if (!CEntityDA.ExistsTable(sTable))

					{

						// Create the table if it does not exist

						CEntityDA.CreateEntityTable(sTable, sSurrogateKey, eKeyType);



						//Add the columns of PrireNor table to table

						CEntityDA.AddBAColumnsToTable(sTable);

					}

					else

					{

						throw new CEntityManagerException(BaseApplicationException.ENumberError.ClosedItemsTableAlreadyExists, CResources.GetResourceString("CEntityManagerMD_ClosedItems", "CEntityManager - Closed items table already exists."));

					}

				}



				//Create the entity table

				CEntityDA.CreateEntityTable(sSource, sSurrogateKey, eKeyType);



				// Add metadata information

				guid = Guid.NewGuid();

				idEntity = CEntityDA.AddEntityMetadata(

					extend,

					sName,

					sDisplayName,

					sDescription,

					eType,

					sSource,

					EntitySourceType.DBTable,

					sSurrogateKey,

					idParentEntity,

					sDisplayAttrib,

					bAdministrable,

					eContentType,

					bLogged,

					formsVersion,

					guid);



				if (eType == EntityType.Parameter)

				{

					// Administrable entities get the parameter columns, using the source as both
					// table and parameter name, and "id" + sSource as the key if the surrogate key
					// is empty.
					CEntityDA.AddParameterColumnsToEntityTable(sSource, sSource, UtilCommons.IsEmpty(sSurrogateKey) ? "id" + sSource : sSurrogateKey, false);

				}



				// Add Prirenor columns only to user entities

				if (eType == EntityType.Master || eType == EntityType.Parameter || eType == EntityType.StakeHolder)

				{

					// Check EntityKey source

					if (!sSource.EndsWith("_EK") && sEntityKeySource == null)

					{

						//Add the columns of PrireNor table to table

						CEntityDA.AddBAColumnsToTable(sSource);

					}

				}



				//Set standard names to table constraints

				CEntityDA.SetStandardNamesToEntityTableConstraints(sSource);



				// Load an object for the entity created

				CEntityMD oEntity = new CEntityMD();

				oEntity.InternalId = idEntity;

				oEntity.Name = sName;

				oEntity.DisplayName = sDisplayName;

				oEntity.Description = sDescription;

				oEntity.Type = eType;

				oEntity.Source = sSource;

				oEntity.SourceType = EntitySourceType.DBTable;

				// This falls back to "id" + sSource while the default set above uses "id" + sName;
				// an empty key has already thrown, so the key passed in is used as given.
				oEntity.SurrogateKey = sSurrogateKey != null && sSurrogateKey.Length > 0 ? sSurrogateKey : "id" + sSource;

				oEntity.InternalSurrogateKeyType = eKeyType;

				oEntity.DisplayAttrib = sDisplayAttrib;

				oEntity.IdParentEntity = idParentEntity;

				oEntity.InternalChanged = false;

				oEntity.Administrable = bAdministrable;

				oEntity.Logged = bLogged;

				oEntity.ContentType = eContentType;

				oEntity.EntityKeySource = sEntityKeySource;

				oEntity.FormsVersion = formsVersion;

				oEntity.Extend = extend;

				// The primary key name assumes SetStandardNamesToEntityTableConstraints has named
				// the constraint source + "_PK".
				oEntity.PkName = sSource + "_PK";

				oEntity.DplyEnt = 0;

				oEntity.Guid = guid.ToString();

				oEntity.ForceDeployOnParent = forceDeployOnParent;

				// The entity cache keyed "EAM" is cleared with the "*" wildcard so that lookups
				// made after this creation can see the new entity rather than a list built before
				// it existed.
				PrireNor.Cache.CCacheManager.NotRemovableCache.Remove("EAM", "*");



				if (EntityManagerMDTracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))

					EntityManagerMDTracer.TraceInformation($"Entity {oEntity.Name} created with Id {oEntity.Id}");



                // The relational object is saved through the migrator service only after the
                // tables, the metadata row and the in-memory object all exist, so a failure here
                // leaves the tables and the metadata row already written.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service
                         .Save(oEntity.GetRelationalObject());



                // The stake holder attribute is added only after the entity has been saved,
                // because adding it works on an entity that already has its id and its table.
                if (eType == EntityType.StakeHolder)

					oEntity.AddStakeHolderAttribute();



				// Returns the new enity MD

				return oEntity;

			}

			catch (CEntityManagerException ex)

			{

				// Only CEntityManagerException is traced here before it is rethrown; any other
				// exception passes through without being traced.
				EntityManagerMDTracer.TraceError(ex.Message);

				throw;

			}

		}

		#endregion



		#region Encrypt

		public static List<string> EncryptAttributes(string entityName, IEnumerable<string> attributeList)

		{

			CEntityMD entity = CEntityManagerMD.GetEntityMD(entityName);



			List<CAttributeMD> attributes = new List<CAttributeMD>();

			// Every name is validated before any attribute is changed, so one invalid name leaves
			// the whole entity untouched.
			foreach (string attributeName in attributeList)

			{

				// An unknown, related, business key or already encrypted attribute throws. A name
				// repeated in the list is only caught if it was already encrypted before this
				// call; otherwise it is added twice and converted twice.
				if (!entity.Attributes.Contains(attributeName))

					throw new Exception(string.Format("Attribute: '{0}' does not exist for entity {1}", attributeName, entityName));



				CAttributeMD attributeMD = entity.Attributes[attributeName];



				if (attributeMD.IsRelatedEntityAttribute)

					throw new Exception(string.Format("Attribute: '{0}.{1}' is related to an entity and it can not be encrypted", entityName, attributeName));



				if (entity.IsBizKeyAttribute(attributeMD))

					throw new Exception(string.Format("Attribute: '{0}.{1}' is part of the business key and it can not be encrypted", entityName, attributeName));



				if (attributeMD.AttributeType.IsEncrypted)

					throw new Exception(string.Format("Attribute: '{0}.{1}' is already encrypted", entityName, attributeName));



				attributes.Add(attributeMD);

			}



			foreach (CAttributeMD attributeMD in attributes)

				attributeMD.AttributeType = attributeMD.AttributeType.EncryptedAttributeType;



			// The entity is marked as changed so that Update writes the new encrypted attribute
			// types.
			entity.InternalChanged = true;

			entity.Update();

			// The names come back in the order they were requested.
			return attributes.ConvertAll<string>(attributeMD => attributeMD.Name);

		}

		#endregion



		#region EncryptionMsg

        /// <summary>
        /// Determines whether entity have encrypted attributes or not
        /// </summary>
		public static bool HaveEntityEncryptAttributes(int idEnt)
        {
            CEntityMD oEntityMD = new CEntityMD();
            return oEntityMD.HaveEntityEncryptAttributes(idEnt);
        }
		#endregion

	}

}
