/*
 * Reads entity metadata, meaning entities, their attributes and their facts, mostly through
 * filtered `Query`, `Load` and `LoadFirst` calls on the inherited persistence manager. A few
 * lookups instead run raw SQL through a freshly created data provider, joining workflow-class,
 * attribute and application tables to find an entity id. Those methods then pass the id to
 * `GetEntityById` to load the full `Entity`. The class keeps no state of its own beyond what
 * `BaseDataFacade` holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


using PrireNor.BusinessEntities.Entities;

using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using Prirenor.UtilCommon;

using Attribute = PrireNor.BusinessEntities.Entities.Attribute;
using Entity = Prirenor.BusinessEntities.Entities.Entity;
using Fact = Prirenor.BusinessEntities.Entities.Fact;

namespace PrireNor.DataServices.Entities
{
	/// <summary>
	/// Sealed facade built only inside its assembly (internal constructor) and handed the
	/// persistence manager and parent data context it queries through.
	/// </summary>
	public sealed class EntitiesDataFacade : BaseDataFacade
	{

		internal EntitiesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}

		public Attribute GetAttribute(int idAttribute)
		{
			return _persistenceManager.Load<Attribute>(idAttribute, false);
		}

		/// <summary>
		/// The entity id is formatted straight into the filter text, so a query is issued even for
		/// ids that match nothing, returning an empty list.
		/// </summary>
		public List<Attribute> GetAttributesByEntity(int idEntity)
		{
			return _persistenceManager.Query<Attribute>(String.Format("IdEntity = {0}", idEntity));
		}

		/// <summary>
		/// The attribute name is bound as a parameter, and a null name is sent as an empty string.
		/// The first matching attribute is returned, or null when none matches.
		/// </summary>
		public Attribute GetAttributesByEntityByName(int idEntity, string attribName)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@attribName", EDataType.VarChar, 0, attribName ?? string.Empty));
			return _persistenceManager.Query<Attribute>(String.Format("IdEntity = {0} and name = @attribName", idEntity), parameters).FirstOrDefault();
		}
		
		/// <summary>
		/// Same lookup as `GetAttributesByEntityByName`: the entity id is put into the filter text,
		/// the name is bound as a parameter with null sent as empty, and the first match or null
		/// comes back.
		/// </summary>
		public Attribute GetEntityAttribute(int idEntity, string attribName)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@attribName", EDataType.VarChar, 0, attribName ?? string.Empty));
			return _persistenceManager.Query<Attribute>(String.Format("IdEntity = {0} And Name = @attribName", idEntity), parameters).FirstOrDefault();
		}

		public List<Attribute> GetAttributesByConstraintRule(int idRule)
		{
			return _persistenceManager.Query<Attribute>(String.Format("IdConstraintRule = {0}", idRule));
		}

		public List<Attribute> GetAttributesByCalculationRule(int idRule)
		{
			return _persistenceManager.Query<Attribute>(String.Format("IdCalculationRule = {0}", idRule));
		}

		/// <summary>
		/// An empty filter string is passed to `Query`, which is how the other facades in this
		/// document request every row of a type.
		/// </summary>
		public List<Entity> GetAllEntities()
		{
			return _persistenceManager.Query<Entity>(string.Empty);
		}

		public List<Entity> GetAllParametricEntities()
		{
			return _persistenceManager.Query<Entity>("Type = 2");
		}

		public List<Entity> GetAllMasterEntities()
		{
			return _persistenceManager.Query<Entity>("Type = 1");
		}
		public List<Entity> GetAllAdministrableEntities()
		{
			return _persistenceManager.Query<Entity>("Type = 2 AND IsAdministrable = true");
		}

		/// <summary>
		/// A null or empty list returns a new empty list without touching the store. Otherwise each
		/// GUID is quoted and joined, so two ids give the filter `guid IN ('a…','b…')`.
		/// </summary>
		public List<Entity> GetEntitiesByIds(List<Guid> guids)
		{
			List<Entity> entities = new List<Entity>();

			if (guids != null && guids.Count > 0)
			{
				List<string> guidList = new List<string>();
				foreach (var item in guids)
				{
					guidList.Add(string.Format("'{0}'", item));
				}
				string filter = string.Format("guid IN ({0})", string.Join(",", guidList.ToArray()));
				entities = _persistenceManager.Query<Entity>(filter);
			}

			return entities;
		}

		/// <summary>
		/// Finds the entity tied to a scope definition by walking workflow to workflow class to
		/// `BAWFCLASS_ENTITY`. The scope id may match either the workflow itself or one of its
		/// tasks, and the LEFT JOIN keeps workflows that have no tasks.
		/// </summary>
		public int GetProcessEntityForScopeDef(int idScopeDef)
		{
			IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
			string queryRowNumber = "SELECT DISTINCT BAWFCLASS_ENTITY.idEnt "
				+ "FROM WORKFLOW INNER JOIN "
				+ "WFCLASS ON WORKFLOW.idWfclass = WFCLASS.idWfclass "
				+ " INNER JOIN BAWFCLASS_ENTITY ON BAWFCLASS_ENTITY.idWfclass = WFCLASS.idWfclass "
				+ " LEFT OUTER JOIN TASK ON WORKFLOW.idWorkflow = TASK.idWorkflow "
				+ " WHERE WORKFLOW.idScopeDef = @idScopeDef OR TASK.idScopeDef = @idScopeDef";
			dataProvider.AddParameter("@idScopeDef", EDataType.Int, 0, idScopeDef);
			DataTable dataTable = dataProvider.RunQuery(queryRowNumber, "RESULT").Tables[0];
			// Only the first row of the DISTINCT result is used. If no row matches, the method
			// returns 0, and a null `idEnt` is also mapped to 0 by `NullToInt`.
			if (dataTable.Rows.Count > 0)
			{
				return UtilCommons.NullToInt(dataTable.Rows[0]["idEnt"], 0);
			}

			return 0;
		}

		public Entity GetEntityByName(string name)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@name", EDataType.VarChar, 0, name ?? string.Empty));
			return _persistenceManager.Query<Entity>("Name = @name", parameters).FirstOrDefault();
		}

		public Entity GetEntityById(int idEnt)
		{
			return _persistenceManager.LoadFirst<Entity>(String.Format("Id = {0}", idEnt));
		}

		/// <summary>
		/// Builds a map from upper-cased `AttribSrc` to `AttribSize` for one entity, taking only
		/// rows whose size is 0 or more. For example, rows ("code", 10) and ("Name", 50) give
		/// {"CODE": 10, "NAME": 50}.
		/// </summary>
		public Dictionary<string, int> GetMaxLengthAttributesByEntity(int entityId)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
			try
			{
				String query = "SELECT AttribSrc, AttribSize FROM Attrib WHERE idEnt = @idEntity AND AttribSize >= 0";
				dataProvider.AddParameter("@idEntity", entityId);
				DataTable dataTable = dataProvider.RunQuery(query, "RESULT").Tables[0];
				if (dataTable.Rows.Count > 0)
				{
					foreach (DataRow row in dataTable.Rows)
					{
						// `Dictionary.Add` throws when two sources differ only by case. That
						// exception, like any other in the block, is caught below, so the caller
						// gets whatever was added before it.
						dictionary.Add(row["AttribSrc"].ToString().ToUpper(), UtilCommons.NullToInt(row["AttribSize"], 0));
					}
				}
			}
			catch { }
			return dictionary;
		}

		public Entity GetEntityFromWfClass(int idWfClass)
		{
			IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();

			dataProvider.AddParameter("@idWfClass", idWfClass);

			// The scalar is the `ident` of the entity that owns the attribute linked to the
			// workflow class. A null scalar converts to 0 here, and that 0 is then looked up as an
			// id.
			int idEntity = Convert.ToInt32(dataProvider.RunQueryScalar(@"select entity.ident
                                                            FROM BAWFCLASS_ENTITY inner join attrib on BAWFCLASS_ENTITY.idAttrib = attrib.idattrib
                                                            inner join entity on attrib.ident = entity.ident
                                                            WHERE BAWFCLASS_ENTITY.idWfClass = @idWfClass"));

			return GetEntityById(idEntity);
		}

		/// <summary>
		/// Return Application by entity
		/// </summary>
		/// <param name="idEntity"></param>
		/// <returns></returns>
		public Prirenor.BusinessEntities.Processes.Application GetApplicationByEntity(int idEntity)
		{
			// Indexing `[0]` throws `ArgumentOutOfRangeException` when no application has this
			// entity as `IdEntityPV`. When several match, the first one returned is used.
			Prirenor.BusinessEntities.Processes.Application application = _persistenceManager.Query<Prirenor.BusinessEntities.Processes.Application>(String.Format("IdEntityPV = {0}", idEntity))[0];
			return application;
		}

		/// <summary>
		/// Return Entity Associated Application
		/// </summary>
		/// <param name="idWfClass"></param>
		/// <returns></returns>
		public Entity GetApplicationEntityFromWfClass(int idWfClass)
		{
			// The entity and the application are linked by equal names (`appName = entName`), and
			// the application is then followed through category to workflow class.
			string queryRowNumber = string.Format("SELECT idEnt FROM ENTITY "
											+ " INNER JOIN APPLICATION ON APPLICATION.appName = ENTITY.entName"
											+ " INNER JOIN CATEGORY ON CATEGORY.idApplication = APPLICATION.idApplication"
											+ " INNER JOIN WFCLASS ON CATEGORY.idCategory = WFCLASS.idCategory"
											+ " WHERE idWfClass = '{0}'", idWfClass);
			// The provider is disposed when the using block ends. The entity load goes through the
			// persistence manager, so it does not need this provider.
			using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				int idEntity = Convert.ToInt32(dataProvider.RunQueryScalar(queryRowNumber));

				return GetEntityById(idEntity);
			}
		}

		public Fact GetFact(int idFact)
		{
			return _persistenceManager.Load<Fact>(idFact, false);
		}

		public List<Fact> GetFactsByEntity(int idEntity)
		{
			return _persistenceManager.Query<Fact>(String.Format("IdLeftEntity = {0}", idEntity));
		}

		public List<Fact> GetFactsByEntity(int idEntity, FactRelationType relationType)
		{
			// The relation type enum is written into the filter as its integer value.
			return _persistenceManager.Query<Fact>(String.Format("IdLeftEntity = {0} AND FactRelationType = {1}", idEntity, (int)relationType));
		}

		public List<Fact> GetFactsByEntity(int idLeftEntity, int idRightEntity, FactRelationType relationType)
		{
			return _persistenceManager.Query<Fact>(String.Format("IdLeftEntity = {0} AND IdRightEntity = {1} AND FactRelationType = {2}", idLeftEntity, idRightEntity, (int)relationType));
		}
	}
}
