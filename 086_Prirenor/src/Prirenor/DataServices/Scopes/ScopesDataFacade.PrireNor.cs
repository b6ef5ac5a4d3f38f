/*
 * Reads scope definitions and their items through the persistence manager and resolves which
 * workflow a scope definition belongs to, checking the workflow itself before its tasks. One
 * method instead talks to the database provider directly to insert a new scope definition row and
 * read back its id.
 */
using System.Collections.Generic;
using System;
using System.Data;

using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.DA;

using PrireNor.BusinessEntities.Scopes;
using PrireNor.BusinessEntities.Processes;

namespace PrireNor.DataServices.Scopes
{
	public sealed class ScopesDataFacade : BaseDataFacade
	{
		#region Constructor
		internal ScopesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{ }
		#endregion

		#region Load Methods

		#region ScopeItemDefinition
		public ScopeItemDefinition GetScopeItemDefinition(int id)
		{
			return _persistenceManager.Load<ScopeItemDefinition>(id, false);
		}

		/// <summary>
		/// Zero is treated as no scope definition and short-circuits to 0; 0 is also the result
		/// when neither a workflow nor a task uses the id.
		/// </summary>
		public int GetWorkflowFromScopeDefinition(int idScopeDefinition)
		{
			if (idScopeDefinition == 0)
			{
				return 0;
			}

			// First we check if the process is involved
			Workflow workflow = _persistenceManager.LoadFirst<Workflow>(string.Format("IdScopeDefinition = {0}", idScopeDefinition));
			if (workflow != null)
			{
				return workflow.Id;
			}

			// If not, search into the tasks
			Task t = _persistenceManager.LoadFirst<Task>(string.Format("IdScopeDefinition = {0}", idScopeDefinition));
			if (t != null)
			{
				// A task match yields the id of the workflow that owns the task, not the task id.
				return t.IdWorkflow;
			}

			return 0;
		}

		public Task GetTask(int idScopeDefinition)
		{
			return _persistenceManager.LoadFirst<Task>(string.Format("IdScopeDefinition = {0}", idScopeDefinition));
		}

		public Workflow GetWorkflow(int idScopeDefinition)
		{
			return _persistenceManager.LoadFirst<Workflow>(string.Format("IdScopeDefinition = {0}", idScopeDefinition));
		}

		public int GetNewIdScopeDefinition()
		{
			using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
			{
				DataSet resultSet = dataProvider.RunQueryForUpdate("SELECT * FROM BASCOPEDEF WHERE idScopeDef = -1",
																	AppTables.Instance.Metadata.BAScopeDef);
				DataView view = resultSet.Tables["BASCOPEDEF"].DefaultView;
				DataRowView newRow = view.AddNew();

				// Only the GUID is set on the new row; after Update it is the key used to read
				// back the idScopeDef stored for that row.
				newRow["guidScopeDef"] = Guid.NewGuid();
				newRow.EndEdit();

				dataProvider.Update(AppTables.Instance.Metadata.BAScopeDef, false);

				return Convert.ToInt32(dataProvider.RunQueryScalar("SELECT idScopeDef FROM BASCOPEDEF WHERE guidScopeDef = '" +
												  newRow["guidScopeDef"] + "'"));
			}
		}

		public ScopeItemDefinition GetScopeItemDefinition(int idScopeDefinition, string itemname)
		{
			List<VisionParameter> parameterList = new List<VisionParameter>();
			parameterList.Add(new VisionParameter("IdScopeDefinition", Vision.Defs.EDataType.Int, 4, idScopeDefinition));
			// itemname must not be null, because its length sizes the parameter; the match is on
			// both definition id and exact name, and only the first hit is returned, or null if
			// none.
			parameterList.Add(new VisionParameter("Name", Vision.Defs.EDataType.VarChar, itemname.Length, itemname));

			List<ScopeItemDefinition> items = _persistenceManager.Query<ScopeItemDefinition>("IdScopeDefinition = @IdScopeDefinition AND Name = @Name", parameterList);

			if (items.Count > 0)
			{
				return items[0];
			}

			return null;
		}

		public List<ScopeItemDefinition> GetScopeItemDefinitionByIdDefinition(int idScopeDefinition)
		{
			List<ScopeItemDefinition> items = _persistenceManager.Query<ScopeItemDefinition>(string.Format("IdScopeDefinition = {0}", idScopeDefinition));
			return items;
		}

		#endregion

		#endregion
	}
}
