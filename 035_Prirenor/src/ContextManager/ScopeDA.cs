using PrireNor.EntityManager.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer;
using PrireNor.EntityManager.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.PAL.BeanUtils;
using System.IO;
using System.Text;
using Prirenor.Injection;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContextManager
{
	/// <summary>
	/// This Class accesses the BD for the scopes
	/// </summary>
	internal static class ScopeDA
	{
		#region Scope Types

		/// <summary>
		/// Scope type constants
		/// </summary>
		public const int TYPE_CASE = 0;
		/// <summary>
		/// Together with TYPE_CASE = 0 above, these values match the literal case labels in
		/// GetDeserializeScope's switch: 0 and 1 for case and regular scopes, 2 for automatic, 4
		/// for initial, and 5 and 6 for ad hoc. Value 3 (admin) has no label there, so an admin
		/// scope is returned without a definition merge.
		/// </summary>
		public const int TYPE_SCOPE = 1;
		public const int TYPE_AUTO = 2;
		public const int TYPE_ADMIN = 3;
		public const int TYPE_INITIAL = 4;
		public const int TYPE_ADHOC_CASE = 5;
		public const int TYPE_ADHOC_AUTO = 6;

		#endregion

		#region Service Properties

		/// <summary>
		/// Shared IScopeManager, read from the service locator's Service property when the static
		/// field is initialized.
		/// </summary>
		private static IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

		#endregion

		#region Methods

		public static IScopeable getScope(int idCase, long idWorkitem)
		{
			return null;
		}

		/// <summary>
		/// Returns the text after the last dot of the runtime type's full name, so "A.B.CaseScope"
		/// gives "CaseScope". A name with no dot gives LastIndexOf = -1 and a start index of 0,
		/// which returns the whole name.
		/// </summary>
		private static string GetEntityName(object entity)
		{
			string className = entity.GetType().ToString();
			return className.Substring((className.LastIndexOf(".") + 1));
		}

		/// <summary>
		/// Binds the single id to the positional "?" and returns the entname of the first matching
		/// Entity row.
		/// </summary>
		public static string getEntityName(int idEntity)
		{
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("idEnt", idEntity);
			DataSet ds = provider.RunQuery("SELECT e.entname FROM Entity e where e.idEnt = ?", "Entity");
			// When no row matches, the method throws EntityNotFoundException and never returns
			// null or an empty string.
			if (ds.Tables[0].Rows.Count == 0)
			{
				throw new EntityNotFoundException("Entity not found. Id = " + idEntity);
			}
			return Convert.ToString(ds.Tables["Entity"].Rows[0]["entname"]);
		}

		/// <summary>
		/// Loads one item definition by id. The inner join on BAScopeDef means an item whose scope
		/// definition row is gone is reported as not found, while the left join on Entity still
		/// returns items that have no entity.
		/// </summary>
		public static ScopeItemDefinition getScopeItemDefinition(int idItemDef)
		{

			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("idScopeItemDef", idItemDef);
			IEnumerator i = provider.RunQuery("SELECT sid.*, e.entName FROM BAScopeItemDef sid inner join BAScopeDef sd on sd.idScopeDef = sid.idScopeDef left outer join Entity e on sid.idEnt = e.idEnt where sid.idScopeItemDef = ?", "Entity").Tables[0].Rows.GetEnumerator();
			if (i.MoveNext())
			{
				DataRow row = (DataRow)i.Current;
				ScopeItemDefinition item = new ScopeItemDefinition();
				// The row-to-item mapping here is repeated in getScopeItemDefinitions and
				// GetScopeItemDefinitions, so a new column or rule has to be added in all three
				// places.
				item.setDataType((EDataType)Convert.ToInt32(row["sidDataType"]));
				item.setId(Convert.ToInt32(row["idScopeItemDef"]));
				// A DBNull IdEnt means the item is not tied to an entity, so the item gets null
				// instead of a number.
				if (row["IdEnt"] != Convert.DBNull)
				{
					item.setIdEntity(Convert.ToInt32(row["IdEnt"]));
				}
				else
				{
					item.setIdEntity(null);
				}
				item.setIdScopeDefinition(Convert.ToInt32(row["IDSCOPEDEF"]));
				item.setItemType(Convert.ToInt32(row["sidItemType"]));
				item.setName(row["sidName"].ToString());
				item.DisplayName = row["sidDisplayName"].ToString();
				// Items read from BAScopeItemDef are marked temporal (true); the process-variable
				// items built in getPVItemDefinition are marked false.
				item.setTemporalValue(true);
				// When the left join finds no entity, entname is DBNull, and DBNull.ToString()
				// gives an empty string rather than null.
				item.setEntityName(row["entname"].ToString());
				// The Guid constructor throws FormatException if the stored text is not a valid
				// guid.
				item.SetGuid(new Guid(row["guidScopeItemDef"].ToString()));
				return item;
			}

			// An unknown id ends in ArithmeticException, not in EntityNotFoundException as in
			// getEntityName.
			throw new ArithmeticException("Scope Item Definition id: " + idItemDef + " not found");
		}

		/// <summary>
		/// Method to recover ScopeItemDefinitions
		/// </summary>
		/// <param name="idScopeDef">Scope definition id</param>
		/// <returns>List of scope item definitions</returns>
		public static ArrayList getScopeItemDefinitions(long idScopeDef)
		{

			// Loads every item of one scope definition, keyed by numeric id; the definition
			// loaders below call it to fill their definitions.
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			// The id is bound as an 8-byte BigInt to the named @idScopeDef placeholder, unlike the
			// positional "?" used by the single-item lookup.
			provider.AddParameter("@idScopeDef", EDataType.BigInt, 8, idScopeDef);
			DataSet ds = provider.RunQuery("SELECT sid.*, e.entName FROM BAScopeItemDef sid INNER JOIN BAScopeDef sd ON sd.idScopeDef = sid.idScopeDef LEFT OUTER JOIN Entity e ON sid.idEnt = e.idEnt WHERE sd.idScopeDef = @idScopeDef ", "Entity");

			ArrayList lstItem = new ArrayList();

			IEnumerator i = ds.Tables[0].Rows.GetEnumerator();
			// With no matching rows the loop does not run and an empty ArrayList is returned,
			// never null.
			while (i.MoveNext())
			{
				DataRow row = (DataRow)i.Current;

				ScopeItemDefinition item = new ScopeItemDefinition();
				item.setDataType((EDataType)Convert.ToInt32(row["sidDataType"]));
				item.setId(Convert.ToInt32(row["idScopeItemDef"]));
				if (row["IdEnt"] != Convert.DBNull)
				{
					item.setIdEntity(Convert.ToInt32(row["IdEnt"]));
				}
				else
				{
					item.setIdEntity(null);
				}
				item.setIdScopeDefinition(Convert.ToInt32(row["IDSCOPEDEF"]));
				item.setItemType(Convert.ToInt32(row["sidItemType"]));
				item.setName(row["sidName"].ToString());
				item.DisplayName = row["sidDisplayName"].ToString();
				item.setTemporalValue(true);
				item.setEntityName(row["entname"].ToString());
				item.SetGuid(new Guid(row["guidScopeItemDef"].ToString()));
				lstItem.Add(item);
			}

			return lstItem;
		}

		/// <summary>
		/// Method to recover ScopeItemDefinitions
		/// </summary>
		/// <param name="guidScopeDef">Scope definition guid</param>
		/// <returns>List of scope item definitions</returns>
		public static ArrayList GetScopeItemDefinitions(Guid guidScopeDef)
		{

			// Same mapping as getScopeItemDefinitions, but filtered by the definition's guid
			// through the join to BAScopeDef.
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("@guidScopeDef", guidScopeDef);
			DataSet ds = provider.RunQuery("SELECT sid.*, e.entName FROM BAScopeItemDef sid INNER JOIN BAScopeDef sd ON sd.idScopeDef = sid.idScopeDef LEFT OUTER JOIN Entity e ON sid.idEnt = e.idEnt WHERE sd.guidScopeDef = @guidScopeDef ", "Entity");

			ArrayList lstItem = new ArrayList();

			IEnumerator i = ds.Tables[0].Rows.GetEnumerator();
			while (i.MoveNext())
			{
				DataRow row = (DataRow)i.Current;

				ScopeItemDefinition item = new ScopeItemDefinition();
				item.setDataType((EDataType)Convert.ToInt32(row["sidDataType"]));
				item.setId(Convert.ToInt32(row["idScopeItemDef"]));
				if (row["IdEnt"] != Convert.DBNull)
				{
					item.setIdEntity(Convert.ToInt32(row["IdEnt"]));
				}
				else
				{
					item.setIdEntity(null);
				}
				item.setIdScopeDefinition(Convert.ToInt32(row["IDSCOPEDEF"]));
				item.setItemType(Convert.ToInt32(row["sidItemType"]));
				item.setName(row["sidName"].ToString());
				item.DisplayName = row["sidDisplayName"].ToString();
				item.setTemporalValue(true);
				item.setEntityName(row["entname"].ToString());
				item.SetGuid(new Guid(row["guidScopeItemDef"].ToString()));
				lstItem.Add(item);
			}

			return lstItem;
		}

		/// <summary>
		/// Finds the scope definition of the workflow with this guid through a subquery, then the
		/// item with this sidName in it, and returns that item's entity id.
		/// </summary>
		public static int getIdEntityByWorkflow(Guid idGuidWorkFlow, string sidName)
		{

			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("idGuidWorkFlow", EDataType.Guid, 0, idGuidWorkFlow);
			provider.AddParameter("sidName", sidName);
			DataSet ds = provider.RunQuery("SELECT sid.*, e.entName FROM BAScopeItemDef sid inner join BAScopeDef sd on sd.idScopeDef = sid.idScopeDef left outer join Entity e on sid.idEnt = e.idEnt where sid.idScopeDef = (select wf.idScopeDef from workflow wf where wf.guidWorkflow = ?) and sid.sidName = ?", "Entity");

			IEnumerator i = ds.Tables[0].Rows.GetEnumerator();

			while (i.MoveNext())
			{
				DataRow row = (DataRow)i.Current;
				// The first row with a non-null IdEnt wins. If there are no rows, or every IdEnt
				// is DBNull, the method returns 0, so a caller cannot tell "no such item" apart
				// from "item without entity".
				if (row["IdEnt"] != Convert.DBNull)
				{
					return Convert.ToInt32(row["IdEnt"]);
				}
			}
			return 0;
		}

		/// <summary>
		/// Same result rule as getIdEntityByWorkflow (first non-null IdEnt, otherwise 0), but it
		/// matches the scope definition directly by its guid; the IN list holds only the one bound
		/// value.
		/// </summary>
		public static int getIdEntityByActivity(Guid idGuidScopeActivity, string sidName)
		{

			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("guidScopeDef ", EDataType.Guid, 0, idGuidScopeActivity);
			provider.AddParameter("sidName", sidName);
			DataSet ds = provider.RunQuery("SELECT BSD.sidName, BSD.idEnt FROM BASCOPEDEF BS INNER JOIN BASCOPEITEMDEF  BSD ON BS.idScopeDef = BSD.idScopeDef WHERE (BS.guidScopeDef IN ( ? )) AND (BSD.sidName = ? )", "Entity");

			IEnumerator i = ds.Tables[0].Rows.GetEnumerator();

			while (i.MoveNext())
			{
				DataRow row = (DataRow)i.Current;
				if (row["IdEnt"] != Convert.DBNull)
				{
					return Convert.ToInt32(row["IdEnt"]);
				}
			}
			return 0;
		}

		#region BACaseScopeDefinition

		/// <summary>
		/// Merge BAScopeDefinition and BAItemDef of Pvs
		/// </summary>
		/// <param name="idWorkflow">Id Workflow</param>
		/// <returns>BAScopeDefinition with Pv's definition</returns>
		public static ScopeDefinition getCaseScopeDefinition(int idWorkflow)
		{
			// The base definition is built first, so its id exists before addPVItemsDefinition
			// copies it into each process-variable item.
			ScopeDefinition scopeDef = getScopeDefinition(idWorkflow);
			addPVItemsDefinition(idWorkflow, scopeDef);
			return scopeDef;
		}

		/// <summary>
		/// Adds the workflow's process-variable items to an existing definition, giving each one
		/// the back reference and the definition's id before it is added.
		/// </summary>
		private static void addPVItemsDefinition(int idWorkflow, ScopeDefinition definition)
		{
			ArrayList lstItem = getPVItemDefinition(idWorkflow);

			foreach (ScopeItemDefinition item in lstItem)
			{
				item.setScopeDefinition(definition);
				item.setIdScopeDefinition(definition.getId());
				definition.addItem(item);
			}
		}

		/// <summary>
		/// Utility method to return Scope Definition.
		/// </summary>
		/// <param name="idWorkflow">Id workflow</param>
		/// <returns>Scope Definition</returns>
		public static ScopeDefinition getScopeDefinition(int idWorkflow)
		{

			// When the workflow has no scope definition row, this returns a new definition with a
			// key from BAKeyGenerator, the given workflow id and no items, instead of null.
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("idWorkflow", idWorkflow);
			DataSet ds = provider.RunQuery("SELECT s.*, wf.* FROM BAScopeDef s inner join Workflow wf on wf.idScopeDef = s.idScopeDef WHERE wf.idWorkflow = ?", "definition");

			ScopeDefinition scopeDef = new ScopeDefinition();
			if (ds.Tables[0].Rows.Count == 0)
			{
				scopeDef.setId(BAKeyGenerator.getKey());
				scopeDef.setIdWorkflow(idWorkflow);
			}
			else
			{
				DataRow row = ds.Tables[0].Rows[0];
				scopeDef.setId(Convert.ToInt32(row["IDSCOPEDEF"]));
				scopeDef.setIdWorkflow(Convert.ToInt32(row["idWorkflow"]));

				// Items get their back reference to scopeDef here; their idScopeDefinition already
				// comes from the row.
				ArrayList lstItem = getScopeItemDefinitions(scopeDef.getId());

				foreach (ScopeItemDefinition item in lstItem)
				{
					item.setScopeDefinition(scopeDef);
					scopeDef.addItem(item);
				}
			}

			// The application is looked up in both branches; getApplicationName reads Rows[0]
			// without checking, so a workflow id missing from the application chain throws there.
			scopeDef.setApplication(getApplicationName(idWorkflow));
			return scopeDef;
		}

		/// <summary>
		/// Utility method to return Scope Definition given a workflow guid.
		/// </summary>
		/// <param name="guidWorkflow">Workflow Guid</param>
		/// <returns>Scope Definition</returns>
		public static ScopeDefinition GetScopeDefinitionByWorkflowGuid(Guid guidWorkflow)
		{

			// Unlike getScopeDefinition, this returns null when no workflow with this guid has a
			// scope definition, and it binds the guid as its string form.
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("guidWorkflow", guidWorkflow.ToString());
			DataSet ds = provider.RunQuery("SELECT s.*, wf.* FROM BAScopeDef s inner join Workflow wf on wf.idScopeDef = s.idScopeDef WHERE guidWorkflow = @guidWorkflow", "definition");

			ScopeDefinition scopeDef = null;
			if (ds.Tables[0].Rows.Count != 0)
			{
				scopeDef = new ScopeDefinition();
				DataRow row = ds.Tables[0].Rows[0];
				scopeDef.setId(Convert.ToInt32(row["IDSCOPEDEF"]));
				int idWorkflow = Convert.ToInt32(row["idWorkflow"]);
				scopeDef.setIdWorkflow(idWorkflow);

				ArrayList lstItem = getScopeItemDefinitions(scopeDef.getId());

				foreach (ScopeItemDefinition item in lstItem)
				{
					item.setScopeDefinition(scopeDef);
					scopeDef.addItem(item);
				}

				scopeDef.setApplication(getApplicationName(idWorkflow));
			}

			return scopeDef;
		}

		/// <summary>
		/// Utility method to return Scope Definition by Guid.
		/// </summary>
		/// <param name="guidScopeDef">Scope definition GUID</param>
		/// <returns>Scope Definition</returns>
		public static ScopeDefinition GetScopeDefinition(Guid guidScopeDef)
		{

			// The left joins find a definition whether it belongs to a workflow, to a task, or to
			// neither; only the first row is used when a definition is shared by several workflows
			// or tasks.
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("guidScopeDef", guidScopeDef.ToString());
			DataSet ds = provider.RunQuery("SELECT s.idScopeDef , wf.idWorkflow as workflowId, tk.idTask, tk.idWorkflow as taskWorkflowId FROM BAScopeDef s LEFT OUTER JOIN Workflow wf ON wf.idScopeDef = s.idScopeDef LEFT OUTER JOIN TASK tk ON s.idScopeDef = tk.idScopeDef WHERE guidScopeDef = @guidScopeDef", "definition");

			ScopeDefinition scopeDef = null;
			if (ds.Tables[0].Rows.Count != 0)
			{
				scopeDef = new ScopeDefinition();
				DataRow row = ds.Tables[0].Rows[0];
				scopeDef.setId(Convert.ToInt32(row["idScopeDef"]));
				// The workflow id is the definition's own workflow; if there is none, it is the
				// task's workflow; if there is neither, it is -1. For example, workflowId DBNull
				// with taskWorkflowId 12 gives 12, and both DBNull give -1, which
				// getApplicationName turns into "Unknown Application" without a query.
				int idWorkflow = (row["workflowId"] is DBNull) ? ((row["taskWorkflowId"] is DBNull) ? -1 : Convert.ToInt32(row["taskWorkflowId"])) : Convert.ToInt32(row["workflowId"]);
				scopeDef.setIdWorkflow(idWorkflow);

				if (!(row["idTask"] is DBNull))
				{
					int idTask = Convert.ToInt32(row["idTask"]);
				}

				ArrayList lstItem = getScopeItemDefinitions(scopeDef.getId());

				foreach (ScopeItemDefinition item in lstItem)
				{
					item.setScopeDefinition(scopeDef);
					scopeDef.addItem(item);
				}

				scopeDef.setApplication(getApplicationName(idWorkflow));
			}

			return scopeDef;
		}

		/// <summary>
		/// Utility method to return Scope Definition for an automatic scope of an adHoc process
		/// </summary>
		/// <param name="idWorkflow">Workflow Id</param>
		/// <param name="idTask">Task Id</param>
		/// <returns>Scope definition</returns>
		public static ScopeDefinition getAutomaticScopeDefinition(int idWorkflow, int idTask)
		{

			// Looks the definition up by task only; idWorkflow is used just for the application
			// name and is not stored on the definition in either branch.
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("idTask", idTask);
			DataSet ds = provider.RunQuery("SELECT s.*, t.* FROM BAScopeDef s inner join Task t on t.idScopeDef = s.idScopeDef WHERE t.idTask = ?", "definition");

			ScopeDefinition scopeDef = new ScopeDefinition();
			if (ds.Tables[0].Rows.Count == 0)
			{
				// A task without a scope definition still gets a definition with a new generated
				// key and no items.
				scopeDef.setId(BAKeyGenerator.getKey());
			}
			else
			{
				DataRow row = ds.Tables[0].Rows[0];
				scopeDef.setId(Convert.ToInt32(row["IDSCOPEDEF"]));

				ArrayList lstItem = getScopeItemDefinitions(scopeDef.getId());

				foreach (ScopeItemDefinition item in lstItem)
				{
					item.setScopeDefinition(scopeDef);
					scopeDef.addItem(item);
				}
			}

			scopeDef.setApplication(getApplicationName(idWorkflow));
			return scopeDef;
		}

		/// <summary>
		/// Method to recover Pv Items Definition
		/// </summary>
		/// <param name="idWorkflow">id Workflow</param>
		/// <returns>Pv's definition</returns>
		public static ArrayList getPVItemDefinition(int idWorkflow)
		{
			// Builds the process-variable items of a workflow from two queries: the attributes,
			// and then the facts, of the entity whose name equals the workflow's application name.
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

			// Get Attributes
			provider.AddParameter("idWorkflow", idWorkflow);

			// Only attributes with deleted = 0 are read; the left join to en2 supplies the name of
			// the related entity when the attribute refers to one.
			IEnumerator i = provider.RunQuery("select a.*, en2.entName from application ap inner join category cat on ap.idApplication = cat.idApplication inner join wfclass wf on wf.idCategory = cat.idCategory inner join workflow wrk on wrk.idWFClass = wf.idWFClass inner join entity en on ap.appName = en.entName inner join attrib a on en.idEnt = a.idEnt left outer join entity en2 on a.IdEntRelated = en2.idEnt where wrk.idWorkflow = ? and a.deleted = 0", "definition").Tables[0].Rows.GetEnumerator();
			ArrayList lstItem = new ArrayList();

			while (i.MoveNext())
			{
				DataRow row = (DataRow)i.Current;

				ScopeItemDefinition item = new ScopeItemDefinition();
				// Process-variable items are not BAScopeItemDef rows, so they get -1 as their id.
				item.setId(-1);

				// An attribute with no related entity becomes an ATTRIBUTE item that carries data
				// and display types; one with a related entity becomes an ENTITY item that carries
				// that entity's id and name instead.
				if (row["IdEntRelated"] == null || row["IdEntRelated"] == Convert.DBNull)
				{
					item.setItemType(ScopeItemType.ATTRIBUTE);
					item.setDataType((EDataType)Convert.ToInt32(row["attribType"]));
					item.setDisplayType((EAttributeType)Convert.ToInt32(row["attribAttributeType"]));
				}
				else
				{
					if (row["IdEntRelated"] == Convert.DBNull)
					{
						item.setIdEntity(null);
					}
					else
					{
						item.setIdEntity(Convert.ToInt32(row["IdEntRelated"]));
					}
					item.setEntityName(Convert.ToString(row["EntName"]));
					item.setItemType(ScopeItemType.ENTITY);
				}

				item.setTemporalValue(false);
				item.setName(row["attribName"].ToString());

				lstItem.Add(item);

			}

			// Facts
			provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

			// The fact query gets a new provider rather than reusing the first one, which already
			// holds a parameter.
			provider.AddParameter("idWorkflow", idWorkflow);

			// Facts are taken where the application entity is the left side; the inner join on en2
			// leaves out facts whose right entity has no Entity row.
			i = provider.RunQuery("select f.factName, f.idRightEntity, en2.entName from application ap inner join category cat on ap.idApplication = cat.idApplication inner join wfclass wf on wf.idCategory = cat.idCategory " +
								" inner join workflow wrk on wrk.idWFClass = wf.idWFClass inner join entity en on ap.appName = en.entName inner join fact f on f.idLeftEntity = en.idEnt" +
								" inner join entity en2 on f.idRightEntity = en2.idEnt where wrk.idWorkflow = ?", "definition").Tables[0].Rows.GetEnumerator();

			while (i.MoveNext())
			{
				DataRow row = (DataRow)i.Current;

				ScopeItemDefinition item = new ScopeItemDefinition();
				item.setId(-1);
				// Each fact becomes a FACT item that points to the right-hand entity, named by
				// factName.
				item.setItemType(ScopeItemType.FACT);
				item.setIdEntity(Convert.ToInt32(row["idRightEntity"]));
				item.setEntityName(row["entName"].ToString());
				item.setTemporalValue(false);
				item.setName(row["factName"].ToString());

				lstItem.Add(item);
			}

			return lstItem;
		}

		#endregion

		/// <summary>
		/// The workflow (version) of a process class that a new case of it gets: the active one, the
		/// newest first. Throws ArgumentException for a class without workflows.
		/// </summary>
		internal static int getIdWorkflowOfClass(int idWfClass)
		{
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("idWfClass", idWfClass);
			// The ordering puts the active workflow first and breaks ties by the highest id. For
			// example, rows (id 3, active 0), (id 5, active 1) and (id 7, active 0) give 5, while
			// rows (3, 0) and (7, 0) give 7.
			DataSet ds = provider.RunQuery("SELECT idWorkflow FROM WORKFLOW WHERE idWFClass = ? ORDER BY wfActive DESC, idWorkflow DESC", "workflow");
			if (ds.Tables[0].Rows.Count == 0)
			{
				throw new ArgumentException("The process class " + idWfClass + " has no workflow.");
			}
			return Convert.ToInt32(ds.Tables[0].Rows[0]["idWorkflow"]);
		}

		/// <summary>
		/// Return a specific application name
		/// </summary>
		/// <param name="idWorkflow">Workflow Id</param>
		/// <returns>Application Name</returns>
		private static string getApplicationName(int idWorkflow)
		{
			// -1 is the value GetScopeDefinition(Guid) uses when the definition has no workflow;
			// it gets a fixed name without a database call.
			if (idWorkflow == -1)
			{
				return "Unknown Application";
			}
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("idWorkflow", idWorkflow);
			DataSet ds = provider.RunQuery("select ap.appName from application ap inner join category cat on ap.idApplication = cat.idApplication inner join wfclass wf on wf.idCategory = cat.idCategory " +
							" inner join workflow wrk on wrk.idWFClass = wf.idWFClass where wrk.idWorkflow = ?", "application");

			// This throws when no application is found for the workflow, since Rows[0] is read
			// without a count check.
			return Convert.ToString(ds.Tables[0].Rows[0]["appName"]);
		}

		/// <summary>
		/// Recover scope definition
		/// </summary>
		/// <param name="idWorkflow">Workflow Id</param>
		/// <returns>Scope Definition Object</returns>
		public static ScopeDefinition getDefinition(int idWorkflow)
		{

			// Builds the same definition as getScopeDefinition, including the generated key when
			// no row exists.
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			provider.AddParameter("idWorkflow", idWorkflow);
			DataSet ds = provider.RunQuery("SELECT s.*, wf.* FROM BAScopeDef s inner join Workflow wf on wf.idScopeDef = s.idScopeDef WHERE wf.idWorkflow = ?", "definition"); 

			ScopeDefinition scopeDef = new ScopeDefinition();
			if (ds.Tables[0].Rows.Count == 0)
			{
				scopeDef.setId(BAKeyGenerator.getKey());
				scopeDef.setIdWorkflow(idWorkflow);
			}
			else
			{
				DataRow row = ds.Tables[0].Rows[0];
				scopeDef.setId(Convert.ToInt32(row["IDSCOPEDEF"]));
				scopeDef.setIdWorkflow(Convert.ToInt32(row["idWorkflow"]));
				scopeDef.setApplication(getApplicationName(scopeDef.getIdWorkflow()));

				ArrayList lstItem = getScopeItemDefinitions(scopeDef.getId());

				foreach (ScopeItemDefinition item in lstItem)
				{
					item.setScopeDefinition(scopeDef);
					scopeDef.addItem(item);
				}
			}

			// This call runs in both branches and sets the application that is returned, replacing
			// the value set in the found branch.
			scopeDef.setApplication(getApplicationName(idWorkflow));
			return scopeDef;
		}

		/// <summary>
		/// Method to persist a scope
		/// </summary>
		/// <param name="idScope">Scope ID</param>
		/// <param name="obj">Scope to write on DB.</param>
		public static void persistScope(long idScope, GenericScope obj)
		{
			// If have is instance of caseScope, with inactive state, delete register.
			CaseScope scopeObject = obj as CaseScope;
			// Only an inactive CaseScope (or subtype) removes its row; every other scope,
			// including an active case scope, goes to the insert path, not to persistUpdateScope.
			if (scopeObject != null && !scopeObject.IsActive())
			{
				persistDeleteScope(idScope, scopeObject);
			}
			else
			{
				persistInsertScope(idScope, obj);
			}
		}

		internal static void persistUpdateScope(long idScope, IScopeable obj)
		{
			// Serialize the object
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			// getObjectAsBytes casts obj to GenericScope, so an IScopeable that is not a
			// GenericScope fails there with InvalidCastException.
			byte[] abObject = getObjectAsBytes(obj);

			// Add parameters
			provider.AddParameter("SPESCOPEVER", ScopeVersion.Version5);
			// The reader picks its deserializer from this value, so the content format must match
			// it: the fields serialize writes (a long parent id, the ad hoc scopes) are read by the
			// version 5 readers; the version 4 map has no reader for the ad hoc scopes.
			provider.AddParameter("CONTENT", EDataType.Image, abObject.Length, abObject);
			// The three parameters are bound by position, so their order must match the SET list
			// and the WHERE of the statement below.
			provider.AddParameter("IDSCOPE", idScope);

			// Execute query
			provider.ExecuteQuery("UPDATE BASCOPE SET SPESCOPEVER = ?, speCONTENT = ? WHERE IDSCOPE = ?");
		}

		private static void persistInsertScope(long idScope, GenericScope obj)
		{
			// Serialize the object
			byte[] abObject = getObjectAsBytes(obj);

			// Add parameters
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			// These three, then the type code and idCase, must be added in the order of the INSERT
			// column list in ExecuteInsertQuery, because the placeholders are positional.
			provider.AddParameter("IDSCOPE", idScope);
			provider.AddParameter("speCONTENT", EDataType.Image, abObject.Length, abObject);
			provider.AddParameter("SPESCOPEVER", ScopeVersion.Version5);

			// The type code is chosen in the same order of checks that serialize uses, so a row's
			// speSCOPETYPE names the type whose fields were written; only the first matching check
			// adds a code.
			if (obj is AutomaticScope)
			{
				provider.AddParameter("speSCOPETYPE", ScopeType.TYPE_AUTO);
			}
			else if (obj is Scope)
			{
				provider.AddParameter("speSCOPETYPE", ScopeType.TYPE_SCOPE);
			}
			else if (obj is CaseScope)
			{
				provider.AddParameter("speSCOPETYPE", ScopeType.TYPE_CASE);
			}
			else if (obj is InitialProcessScope)
			{
				provider.AddParameter("speSCOPETYPE", ScopeType.TYPE_INITIAL);
			}
			else if (obj is AdhocAutomaticScope)
			{
				provider.AddParameter("speSCOPETYPE", ScopeType.TYPE_ADHOC_AUTO);
			}
			else if (obj is AdhocCaseScope)
			{
				provider.AddParameter("speSCOPETYPE", ScopeType.TYPE_ADHOC_CASE);
			}

			// An admin scope with a parent stores TYPE_ADMIN, takes its case from the parent, and
			// adds the parent id as a sixth parameter.
			if (obj.ParentScope != null && obj is AdminScope)
			{
				provider.AddParameter("speSCOPETYPE", ScopeType.TYPE_ADMIN);
				provider.AddParameter("idCase", obj.ParentScope.IdCase);
				provider.AddParameter("idParentScope", obj.ParentScope.Id);
			}
			else
			{
				// The explicit IScopeable cast is needed to reach IdCase on the GenericScope
				// reference.
				provider.AddParameter("idCase", ((IScopeable)obj).IdCase);
			}

			ExecuteInsertQuery(obj, provider);
		}

		private static void ExecuteInsertQuery(GenericScope obj, IDataProvider provider)
		{
			// An initial process scope is inserted with DISABLED = 1 and needs no parent column,
			// so it returns before the parameter count is checked.
			if (obj is InitialProcessScope)
			{
				provider.AddParameter("DISABLED", 1);
				provider.ExecuteQuery("INSERT INTO BASCOPE (IDSCOPE, speCONTENT, SPESCOPEVER, speSCOPETYPE, idCase, DISABLED) VALUES (?, ?, ?, ?, ?, ?)");
				return;
			}

			// The parameter count decides the column list. Five parameters (id, content, version,
			// type, case) give the short form; six, which happens only when an admin scope with a
			// parent added idParentScope, add that column.
			int countParameters = 6;
			string queryTail = provider.Parameters.Count < countParameters
				? ") VALUES (?, ?, ?, ?, ?)"
				: ", idParentScope) VALUES (?, ?, ?, ?, ?, ?)";

			string query = string.Format("INSERT INTO BASCOPE (IDSCOPE, speCONTENT, SPESCOPEVER, speSCOPETYPE, idCase {0}", queryTail);

			provider.ExecuteQuery(query);
		}

		internal static void persistDeleteScope(long idScope, GenericScope obj)
		{
			// Add parameters
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			// The row is removed by IDSCOPE alone.
			provider.AddParameter("IDSCOPE", idScope);

			// Execute query
			provider.ExecuteQuery("DELETE FROM BASCOPE WHERE IDSCOPE = ?");
		}

		public static object recoverScope(long idScope)
		{
			try
			{
				// Recover the scope
				IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
				provider.AddParameter("IDSCOPE", idScope);
				// Reads the stored row; speCONTENT is the zipped output of getObjectAsBytes, and
				// SPESCOPEVER and speSCOPETYPE choose how it is decoded.
				IEnumerator i = provider.RunQuery("SELECT * FROM BASCOPE WHERE IDSCOPE = ?", "scope").Tables["scope"].Rows.GetEnumerator();

				// Deserialize
				if (i.MoveNext())
				{
					DataRow row = (DataRow)i.Current;
					byte[] content = (byte[])row["speCONTENT"];
					int scopeVersion = Convert.ToInt32(row["SPESCOPEVER"]);
					int scopeType = Convert.ToInt32(row["speSCOPETYPE"]);

					return GetDeserializeScope(idScope, scopeType, content, scopeVersion);
				}
				else
				{
					// This exception is thrown inside the try block, so the Exception handler
					// below wraps it in ScopeDAException unless its type is a
					// JSharpNotSupportedException.
					throw new ScopeNotFoundException("Scope not found. IdScope = " + idScope);
				}
			}
			catch (JSharpNotSupportedException jx)
			{
				throw jx;
			}
			catch (Exception ex)
			{
				// Every other failure, including deserialization errors and a missing scope,
				// reaches callers as ScopeDAException carrying the original exception.
				throw new ScopeDAException(ex);
			}
		}
		
		private static IScopeable GetDeserializeScope(long idScope, int scopeType, byte[] content, int scopeVersion)
		{
			// The facade turns the bytes into a scope object based on the stored type and version;
			// the code below then adds the current definition and sets Persisted.
			IScopeable spe = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeDeserializerFacade>.Service.Deserialize(idScope, (ScopeType)scopeType, content, (ScopeVersion)scopeVersion);

			// Load scope definition
			ScopeDefinition scopeDefinition = null; 

			// Temporal variables
			ScopeDefinitionFacade facade = new ScopeDefinitionFacade();
			int idWorkflow = -1;

			// Load scope definition
			switch (scopeType)
			{
				// Case and regular scopes reload the full case definition, including process
				// variables, only for a positive workflow id; with 0 or -1 the definition stays
				// null and the merge is skipped.
				case 0: // Case
				case 1: // Regular
					idWorkflow = ((CaseScope)spe).Definition.getIdWorkflow();
					if (idWorkflow > 0)
					{
						scopeDefinition = facade.getCaseScopeDefinition(idWorkflow);
					}
					((CaseScope)spe).Persisted = true;
					break;
				// The cast to CaseScope for Persisted requires that the deserialized automatic
				// scope is also a CaseScope, or it throws InvalidCastException.
				case 2: // Automatic
					idWorkflow = ((AutomaticScope)spe).Definition.getIdWorkflow();
					int idTask = ((AutomaticScope)spe).IdTask;
					// The task definition is loaded only when a task is known (IdTask not -1) and
					// the workflow id is not 0. For example, IdTask 8 with workflow 3 loads it,
					// while IdTask -1 leaves the definition null.
					if (idTask != -1 && idWorkflow != 0)
					{
						scopeDefinition = facade.getAutomaticScopeDefinition(idWorkflow, idTask);
					}
					((CaseScope)spe).Persisted = true;
					break;
				case 4: // Initial
					idWorkflow = ((InitialProcessScope)spe).Definition.getIdWorkflow();
					if (idWorkflow > 0)
					{
						scopeDefinition = facade.getCaseScopeDefinition(idWorkflow);
					}
					((InitialProcessScope)spe).Persisted = true;
					break;
				// Both ad hoc types are cast to AdhocCaseScope; they get no definition, so the
				// merge below does nothing for them.
				case 5://AdhocCaseScope:
				case 6://AdhocAutomaticScope
					((AdhocCaseScope)spe).Persisted = true;
					break;
			}
			// Merge with PVs
			MergeAttributes(spe, scopeDefinition);
			return spe;
		}
		/// <summary>
		/// Verifies if an scope exist
		/// </summary>
		/// <param name="idScope"></param>
		/// <returns></returns>
		public static bool existScope(long idScope)
		{
			try
			{
				IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
				provider.AddParameter("IDSCOPE", idScope);

				// The scope exists only when the scalar is neither null nor DBNull; any query
				// failure is wrapped in ScopeDAException.
				object idScop = provider.RunQueryScalar("SELECT IDSCOPE FROM BASCOPE WHERE IDSCOPE = ?");

				if (idScop != null && idScop != Convert.DBNull)
				{
					return true;
				}
				return false;
			}
			catch (JSharpNotSupportedException jx)
			{
				throw jx;
			}
			catch (Exception ex)
			{
				throw new ScopeDAException(ex);
			}
		}

		/// <summary>
		/// This method merge attribute for a ICase or IInitialProcessScope object
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="scopeDefinition"></param>
		/// <returns></returns>
		private static void MergeAttributes(IScopeable obj, ScopeDefinition scopeDefinition)
		{
			// CaseScope is checked first and returns, so a type that is both a CaseScope and an
			// InitialProcessScope would merge only once, as a case scope.
			if (scopeDefinition != null && obj is CaseScope)
			{
				CaseScope caseScope = (CaseScope)obj;
				caseScope.MergeAttriburtes(scopeDefinition);
				return;
			}

			if (scopeDefinition != null && obj is InitialProcessScope)
			{
				InitialProcessScope initialScope = (InitialProcessScope)obj;
				initialScope.MergeAttriburtes(scopeDefinition);
			}
		}

		/// <summary>
		/// Save a backup of this scope in the temporary directory.
		/// </summary>
		/// <param name="idScope">Scope Id</param>
		/// <param name="data">Scope data</param>
		internal static void saveBackup(int idScope, sbyte[] data)
		{
			// Builds "<temp>/SCOPEBACKUP/" and adds a separator first when the temp path lacks a
			// trailing one, so the folder name is not joined onto the last path segment.
			string temporaryDirectory = Path.GetTempPath();
			if (!temporaryDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				temporaryDirectory += Path.DirectorySeparatorChar;
			}
			temporaryDirectory += "SCOPEBACKUP" + Path.DirectorySeparatorChar;
			if (!Directory.Exists(temporaryDirectory))
			{
				Directory.CreateDirectory(temporaryDirectory);
			}

			string fileName = temporaryDirectory + "SCOPE_" + idScope;
			bool fileAssigned = false;
			// On an IOException an underscore is added and the write is retried. For scope 42 this
			// tries SCOPE_42.bak, then SCOPE_42_.bak, then SCOPE_42__.bak, until one write
			// succeeds; exceptions of other types end the loop.
			while (!fileAssigned)
			{
				try
				{
					string currFile = fileName + ".bak";
					if (File.Exists(currFile))
					{
						File.Delete(currFile);
					}

					FileStream resStreamOut = new System.IO.FileStream(currFile, FileMode.Create, FileAccess.Write);
					byte[] res = new byte[data.Length];
					// Buffer.BlockCopy copies the raw bytes, so an sbyte of -1 is written as the
					// byte 255.
					Buffer.BlockCopy(data, 0, res, 0, data.Length);
					resStreamOut.Write(res, 0, res.Length);
					resStreamOut.Close();
					fileAssigned = true;
				}
				catch (IOException)
				{
					fileName += "_";
				}
			}
		}

		/// <summary>
		/// Performs serialization of an object instance.
		/// </summary>
		/// <param name="oos">Destination output stream</param>
		/// <param name="spe">Object instance to serialize</param>
		private static void serialize(BAObjectOutputStream oos, GenericScope spe)
		{
			// Only the first matching type writes its fields, so a more derived type must be
			// tested before its base, and this order must stay in step with the type code checks
			// in persistInsertScope. A type that matches no check writes nothing, which leaves an
			// empty payload.
			if (spe is AutomaticScope)
			{
				serializeAutomaticScopeData(oos, (AutomaticScope)spe);
				return;
			}

			if (spe is Scope)
			{
				serializeScopeData(oos, (Scope)spe);
				return;
			}

			if (spe is CaseScope)
			{
				serializeCaseScopeData(oos, (CaseScope)spe);
				return;
			}

			if (spe is InitialProcessScope)
			{
				serializeInitialScopeData(oos, (InitialProcessScope)spe);
				return;
			}

			if (spe is AdminScope)
			{
				serializeAdminScopeData(oos, (AdminScope)spe);
				return;
			}

			if (spe is AdhocAutomaticScope)
			{
				serializeAdhocAutomaticScopeData(oos, (AdhocAutomaticScope)spe);
				return;
			}

			if (spe is AdhocCaseScope)
			{
				serializeAdhocCaseScopeData(oos, (AdhocCaseScope)spe);
				return;
			}
		}

		/// <summary>
		/// Performs serialization of an object instance.
		/// </summary>
		/// <param name="oos">Destination output stream</param>
		/// <param name="spe">Object instance to serialize</param>
		private static void serializeAutomaticScopeData(BAObjectOutputStream oos, AutomaticScope spe)
		{
			int iIdWorkflow;
			// A workflow id of 0 is resolved from the case through getIdWorkflow and cached on the
			// scope, so the lookup happens only on the first save.
			if (spe.IdWorkflow != 0)
			{
				iIdWorkflow = spe.IdWorkflow;
			}
			else
			{
				iIdWorkflow = getIdWorkflow(spe.IdCase);
				spe.IdWorkflow = iIdWorkflow;
			}
			// The layout is int workflow, int task, long parent scope id; readers must read these
			// fields in this order, and ParentScope must be set.
			oos.writeInt(iIdWorkflow); // Write id workflow
			oos.writeInt(spe.IdTask); // Write the id task
			oos.writeLong(spe.ParentScope.Id);
		}

		/// <summary>
		/// Performs serialization of an object instance.
		/// </summary>
		/// <param name="oos">Destination output stream</param>
		/// <param name="spe">Object instance to serialize</param>
		private static void serializeScopeData(BAObjectOutputStream oos, Scope spe)
		{
			int iIdWorkflow;
			if (spe.IdWorkflow != 0)
			{
				iIdWorkflow = spe.IdWorkflow;
			}
			else
			{
				iIdWorkflow = getIdWorkflow(spe.IdCase);
				spe.IdWorkflow = iIdWorkflow;
			}
			// The layout is int workflow, then long parent scope id.
			oos.writeInt(iIdWorkflow); // Write id workflow
			oos.writeLong(spe.ParentScope.Id);
		}

		/// <summary>
		/// Performs serialization of an object instance.
		/// </summary>
		/// <param name="oos">Destination output stream</param>
		/// <param name="spe">Object instance to serialize</param>
		private static void serializeCaseScopeData(BAObjectOutputStream oos, CaseScope spe)
		{
			// The layout is int case id, then int workflow; the workflow is resolved from the case
			// when it is 0, as for automatic scopes.
			oos.writeInt(spe.IdCase);
			int iIdWorkflow;
			if (spe.IdWorkflow != 0)
			{
				iIdWorkflow = spe.IdWorkflow;
			}
			else
			{
				iIdWorkflow = getIdWorkflow(spe.IdCase);
				spe.IdWorkflow = iIdWorkflow;
			}
			oos.writeInt(iIdWorkflow); // Write id workflow
		}

		/// <summary>
		/// Performs serialization of an object instance.
		/// </summary>
		/// <param name="oos">Destination output stream</param>
		/// <param name="spe">Object instance to serialize</param>
		private static void serializeAdhocCaseScopeData(BAObjectOutputStream oos, AdhocCaseScope spe)
		{
			oos.writeInt(spe.IdCase);
			// The layout is int case id, then the ad hoc process guid written as a string.
			oos.writeString(spe.GuidAdhocProcess.ToString());
		}

		/// <summary>
		/// Performs serialization of an object instance.
		/// </summary>
		/// <param name="oos">Destination output stream</param>
		/// <param name="spe">Object instance to serialize</param>
		private static void serializeAdhocAutomaticScopeData(BAObjectOutputStream oos, AdhocAutomaticScope spe)
		{
			// The only field is the parent scope's long id.
			oos.writeLong(spe.ParentScope.Id);
		}

		/// <summary>
		/// Performs serialization of an object instance.
		/// </summary>
		/// <param name="oos">Destination output stream</param>
		/// <param name="spe">Object instance to serialize</param>
		private static void serializeInitialScopeData(BAObjectOutputStream oos, InitialProcessScope spe)
		{
			// The only field is the int process class id.
			oos.writeInt(spe.IdWfClass);
		}

		/// <summary>
		/// Performs serialization of an object instance.
		/// </summary>
		/// <param name="oos">Destination output stream</param>
		/// <param name="spe">Object instance to serialize</param>
		private static void serializeAdminScopeData(BAObjectOutputStream oos, AdminScope spe)
		{
			// The layout is the base entity's guid as a string, then its long id; both calls pass
			// true to getBaseEntity.
			oos.writeString(((BaseEntity)spe.getBaseEntity(true)).getGuidEnt().ToString());
			oos.writeLong(spe.getBaseEntity(true).getId());
		}

		/// <summary>
		/// Method to recover id workflov
		/// </summary>
		private static int getIdWorkflow(int idCase)
		{
			IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			StringBuilder OSQL = new StringBuilder();

			OSQL.Append("SELECT idWorkflow FROM WFCASE ");
			// The provider supplies its own no-lock clause, placed after the table name.
			OSQL.Append(provider.DatabaseProperties.SelectWithNoLock);
			OSQL.Append(" WHERE IDCASE = @idCase ");

			provider.AddParameter("@idCase", EDataType.Int, 0, idCase);
			int idWorkflow = Convert.ToInt32(provider.RunQueryScalar(OSQL.ToString()));

			// Convert.ToInt32 turns a null scalar into 0, so a case missing from WFCASE leads to a
			// second lookup in WFCASECL.
			if (idWorkflow == 0)
			{
				// Replace changes the single table name in the built text and keeps the rest of
				// the query.
				OSQL.Replace("WFCASE", "WFCASECL");
				provider.AddParameter("@idCase", EDataType.Int, 0, idCase);
				idWorkflow = Convert.ToInt32(provider.RunQueryScalar(OSQL.ToString()));

				if (idWorkflow == 0)
				{
					// A case found in neither table ends in ArgumentException, so serializing a
					// scope whose workflow is 0 fails for an unknown case.
					throw new ArgumentException("The case " + idCase + " was not found.");
				}
			}
			return idWorkflow;
		}

		/// <summary>
		/// Recover Scope From Database
		/// </summary>
		/// <param name="idCase"></param>
		/// <param name="scopeType"></param>
		/// <returns></returns>
		public static IScopeable recoverCaseScope(int idCase, ScopeType scopeType)
		{
			try
			{
				// Recover the scope
				IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
				provider.AddParameter("IDCASE", idCase);
				provider.AddParameter("SPESCOPETYPE", scopeType);
				// Only the first scope of the case with the given type is used; its full row is
				// then reread by recoverScope.
				IEnumerator i = provider.RunQuery("SELECT IDSCOPE FROM BASCOPE WHERE IDCASE = ? AND SPESCOPETYPE = ?", "scope").Tables["scope"].Rows.GetEnumerator();

				// Deserialize
				if (i.MoveNext())
				{
					DataRow row = (DataRow)i.Current;
					long idScope = Convert.ToInt64(row["IDSCOPE"]);
					// recoverScope already wraps its failures in ScopeDAException, and the handler
					// below wraps them again.
					return (IScopeable)recoverScope(idScope);
				}
				
				throw new ScopeNotFoundException("CaseScope not found. IdCase = " + idCase);		
			}
			catch (JSharpNotSupportedException jx)
			{
				throw jx;
			}
			catch (Exception ex)
			{
				throw new ScopeDAException(ex);
			}
		}

		/// <summary>
		/// Serializes an scope and returns a byte[]
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private static byte[] getObjectAsBytes(object obj)
		{
			try
			{
				// The fields are written, flushed and read back, then zipped; the stream is closed
				// only after its bytes have been taken.
				BAObjectOutputStream oos = new BAObjectOutputStream();
				serialize(oos, (GenericScope)obj);
				
				oos.flush();
				byte[] abObject = BAZipUtil.zipBytes(oos.toByteArray());
				oos.close();
				return abObject;
			}
			catch (System.IO.IOException ex)
			{
				// Only IOException becomes BASerializationException; other errors, such as a
				// failed cast to GenericScope, pass through unchanged.
				throw new BASerializationException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Gets a List of Scope from its parent scope ID
		/// </summary>
		/// <param name="idParentScope"></param>
		/// <returns></returns>
		public static List<IScopeable> GetChildsScopesByParentId(long idParentScope)
		{
			try
			{
				List<IScopeable> scopeList = new List<IScopeable>();
				// Recover the scope
				IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
				provider.AddParameter("IDPARENTSCOPE", idParentScope);
				// Loads every scope that has this parent; with no rows the result is an empty
				// list, never null.
				IEnumerator i = provider.RunQuery("SELECT * FROM BASCOPE WHERE IDPARENTSCOPE = ?", "scope").Tables["scope"].Rows.GetEnumerator();

				// Deserialize
				while (i.MoveNext())
				{
					DataRow row = (DataRow)i.Current;
					byte[] content = (byte[])row["speCONTENT"];
					int scopeVersion = Convert.ToInt32(row["SPESCOPEVER"]);
					long idScope = Convert.ToInt32(row["IDSCOPE"]);
					int scopeType = Convert.ToInt32(row["speSCOPETYPE"]);

					// Each child goes through the same deserialization and definition merge as
					// recoverScope.
					IScopeable deserializedScope = GetDeserializeScope(idScope, scopeType, content, scopeVersion);

					scopeList.Add(deserializedScope);
				}

				return scopeList;
			}
			catch (JSharpNotSupportedException jx)
			{
				throw jx;
			}
			catch (Exception ex)
			{
				throw new ScopeDAException(ex);
			}
		}
		#endregion 
	}
}
