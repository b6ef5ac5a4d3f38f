using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Forms;
using Prirenor.Interfaces;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon;

namespace Prirenor.DataServices.Forms
{
	/// <summary>
	/// Data access for query forms and the stored query forms built on them, with their user and
	/// group shares, process links and analysis cubes. Some methods go through the persistence
	/// manager and others run SQL on their own data provider.
	/// </summary>
	public sealed class QueryFormsDataFacade : BaseDataFacade
	{
		#region Constructors

		internal QueryFormsDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext) : base(persistenceManager, parentDataContext)
		{
		}
		#endregion

		#region  Methods

		public QueryForm GetQueryForm(int idQueryForm)
		{
			return _persistenceManager.Load<QueryForm>(idQueryForm);
		}

		/// <summary>
		/// Gets the query form.
		/// </summary>
		/// <param name="idQueryForm">The id query form.</param>
		/// <returns></returns>
		public QueryForm GetQueryForm(Guid idQueryForm)
		{
			return _persistenceManager.Load<QueryForm>(idQueryForm);
		}

		/// <summary>
		/// Gets the query forms associated to a form.
		/// </summary>
		/// <param name="idForm">The associated form.</param>
		/// <returns>
		/// Query forms associated to the form.
		/// </returns>
		public List<QueryForm> GetQueryFormsAssociatedToForm(int idForm)
		{
			return this._persistenceManager.Query<QueryForm>(String.Format("IdForm={0}", idForm));
		}

		/// <summary>
		/// Determines whether existing the specified id QueryForm.
		/// </summary>
		/// <param name="idQueryForm">The id QueryForm.</param>
		/// <returns>
		///   <c>true</c> if [is existing] [the specified id QueryForm]; otherwise, <c>false</c>.
		/// </returns>
		public bool ExistsQueryForm(int idQueryForm)
		{
			// True when at least one QueryForm row has this id.
			return Convert.ToInt32(_persistenceManager.Aggregate<QueryForm>(EAggregateFunction.Count, "id", "id = " + idQueryForm)) > 0;
		}

		/// <summary>
		/// Gets the stored query form quantity.
		/// </summary>
		/// <returns></returns>
		public int GetStoredQueryFormsQuantity()
		{
			// Only rows with a positive Id are counted, so rows with an Id of zero or below are
			// left out.
			string filter = string.Format("Id > 0");
			return Convert.ToInt32(_persistenceManager.Aggregate<StoredQueryForm>(EAggregateFunction.Count, "Id", filter));
		}

		/// <summary>
		/// Gets all stored query forms.
		/// </summary>
		/// <returns></returns>
		public List<StoredQueryForm> GetAllStoredQueryForms()
		{
			string filter = string.Format("Id > 0");
			// User and group shares are loaded with two further queries per stored query form, so
			// the query count grows with the number of forms.
			List<StoredQueryForm> allQueryForms = _persistenceManager.Query<StoredQueryForm>(filter).ToList();
			foreach (StoredQueryForm queryForm in allQueryForms)
			{
				queryForm.UsersToShareWith = _persistenceManager.Query<StoredQueryFormUser>("IdStoredQueryForm = " + queryForm.Id);
				queryForm.GroupsToShareWith = _persistenceManager.Query<StoredQueryFormGroup>("IdStoredQueryForm = " + queryForm.Id);
			}
			return allQueryForms;
		}

		/// <summary>
		/// Gets the stored query form by id.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		public StoredQueryForm GetStoredQueryFormById(int id)
		{
			StoredQueryForm storedQueryForm = _persistenceManager.Load<StoredQueryForm>(id);
			storedQueryForm.UsersToShareWith = _persistenceManager.Query<StoredQueryFormUser>("IdStoredQueryForm = " + id);
			storedQueryForm.GroupsToShareWith = _persistenceManager.Query<StoredQueryFormGroup>("IdStoredQueryForm = " + id);
			return storedQueryForm;
		}

		/// <summary>
		/// Saves the stored query form.
		/// </summary>
		/// <param name="queryForm">The stored query form.</param>
		/// <returns></returns>
		public int CreateOrUpdateStoredQueryForm(StoredQueryForm queryForm)
		{
			// Save QF in transaction
			_persistenceManager.BeginTransaction();
			// Commit and Rollback wrap only the persistence-manager calls. The exception is
			// rethrown after the rollback, so callers still see the failure.
			try
			{
				int result = SaveStoredQueryForm(queryForm);
				_persistenceManager.Commit();
				return result;
			}
			catch
			{
				_persistenceManager.Rollback();
				throw;
			}
		}

		/// <summary>
		/// Deletes the stored query form.
		/// </summary>
		/// <param name="id">The id of the stored query form.</param>
		public void DeleteStoredQueryForm(int id)
		{
			// Dependences are removed before the row itself, which removes cubes with their
			// dimensions and measures, then group shares, then user shares.
			DeleteStoredQueryFormDependences(id);
			_persistenceManager.Delete<StoredQueryForm>(id);
		}

		/// <summary>
		/// Deletes the relationship between a query form and a process.
		/// </summary>
		/// <param name="guidQueryForm">The unique identifier of a QueryForm.</param>
		/// <param name="idWfClass">The identifier of the WorkFlow class.</param>
		public void DeleteQueryFormProcess(Guid guidQueryForm, int idWfClass)
		{
			using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				string sqlSentece = string.Format("DELETE BAWFCLASSQUERYFORM WHERE idQueryForm = '{0}' AND idWfClass = '{1}'", guidQueryForm, idWfClass);
				databaseProvider.RunQuery(sqlSentece);
			}
		}

		/// <summary>
		/// Reassigns the stored queries of a user to another user.
		/// </summary>
		/// <param name="idUserSource">The identifier User from.</param>
		/// <param name="idUserTarget">The identifier User.</param>
		public void UpdateUserFromStoredQueries(int idUserSource, int idUserTarget)
		{
			using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				// Only the owner column changes. Rows in the user and group share tables keep
				// pointing at the same stored query forms.
				string sqlSentece = string.Format("UPDATE STOREDQUERYFORM SET idUser = {0} WHERE idUser = {1}", idUserTarget, idUserSource);
				databaseProvider.RunQuery(sqlSentece);
			}
		}

		/// <summary>
		/// Deletes all query form processes selected by guid query form.
		/// </summary>
		/// <param name="guidQueryForm">The unique identifier of a QueryForm.</param>
		public void DeleteQueryFormProcesses(Guid guidQueryForm)
		{
			using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				// This removes every process link of the query form, and does nothing if there are
				// none.
				string sqlSentece = string.Format("DELETE BAWFCLASSQUERYFORM WHERE idQueryForm = '{0}'", guidQueryForm);
				databaseProvider.RunQuery(sqlSentece);
			}
		}

		/// <summary>
		/// Saves the query form process relationship.
		/// </summary>
		/// <param name="guidQueryForm">The unique idnetifier of query form.</param>
		/// <param name="idWorkFlowClass">The unique idnetifier of work flow class.</param>
		public void SaveQueryFormProcessRelationship(Guid guidQueryForm, int idWorkFlowClass)
		{
			using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				string sqlSentece = string.Format("INSERT INTO BAWFCLASSQUERYFORM(idQueryForm, idWfClass) VALUES('{0}', {1})", guidQueryForm, idWorkFlowClass);
				databaseProvider.RunQuery(sqlSentece);
			}
		}

		/// <summary>
		/// Gets the selected processes by query form.
		/// </summary>
		/// <param name="guidQueryForm">The unique identifier of query form.</param>
		/// <returns>List of process identifiers</returns>
		public List<int> GetSelectedProcessesByQueryForm(Guid guidQueryForm)
		{
			using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				string sqlSentece = string.Format("SELECT idWfClass FROM BAWFCLASSQUERYFORM WHERE idQueryForm = '{0}'", guidQueryForm);
				// The result holds one entry per link row, and is empty when the query form has no
				// linked processes.
				return databaseProvider.RunQuery(sqlSentece, "selectedProcessesTable").Tables[0].Rows.Cast<DataRow>().Select(row => { return Convert.ToInt32(row["idWfClass"]); }).ToList();
			}
		}

		/// <summary>
		/// Gets the stored query forms based on the specific Query Form.
		/// </summary>
		/// <param name="queryFormGuid">The query form guid.</param>
		/// <returns></returns>
		public List<StoredQueryForm> GetStoredQueryForms(Guid queryFormGuid)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			// The guid is passed as a 16-length VarChar parameter, not concatenated into the
			// filter.
			parameters.Add(new VisionParameter("queryFormGuid", EDataType.VarChar, 16, queryFormGuid));
			string filter = "Guid = @queryFormGuid";
			return _persistenceManager.Query<StoredQueryForm>(filter, parameters).ToList();
		}

		/// <summary>
		/// Deletes the stored query forms that are based on the Query Form with the specific guid.
		/// </summary>
		/// <param name="queryFormGuid">The query form guid.</param>
		public void DeleteStoredQueryForms(Guid queryFormGuid)
		{
			// Each stored query form is deleted with its dependences, one at a time.
			List<StoredQueryForm> storedQueryForms = GetStoredQueryForms(queryFormGuid);
			foreach (StoredQueryForm storedQueryForm in storedQueryForms)
			{
				DeleteStoredQueryForm(storedQueryForm.Id);
			}
		}
        public List<QueryForm> GetAvailableQueryFormsByEntity(int idEntity)
        {
            List<QueryForm> result = new List<QueryForm>();
            using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string sqlSentece = string.Format(@"SELECT QUERYFORM.idQueryForm FROM QUERYFORM 
        INNER JOIN FORM ON QUERYFORM.idForm = FORM.idForm 
        INNER JOIN FORMCLASS ON FORMCLASS.idFormClass = FORM.idFormClass 
        WHERE FORMCLASS.idEnt  = '{0}'",idEntity);
                foreach (DataRow row in databaseProvider.RunQuery(sqlSentece, "QUERYFORM").Tables[0].Rows)
                {
                    // A null idQueryForm becomes 0, and 0 is then passed to Load.
                    int idQueryForm = UtilCommons.NullToInt(row["idQueryForm"], 0);
                    result.Add(_persistenceManager.Load<QueryForm>(idQueryForm));
                }
            }
            return result;
        }
        public List<QueryForm> GetAvailableQueryFormsByWfClass(int idWfClass)
        {
            List<QueryForm> result = new List<QueryForm>();
            using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // The process is tied to the entity through the application whose appName equals
                // the entity's entName, then through its categories.
                string sqlSentece = string.Format(@"SELECT QUERYFORM.idQueryForm FROM QUERYFORM 
        INNER JOIN FORM ON QUERYFORM.idForm = FORM.idForm 
        INNER JOIN FORMCLASS ON FORMCLASS.idFormClass = FORM.idFormClass 
        INNER JOIN ENTITY ON ENTITY.idEnt = FORMCLASS.idEnt 
        INNER JOIN APPLICATION ON APPLICATION.appName = ENTITY.entName 
        INNER JOIN CATEGORY ON CATEGORY.idApplication = APPLICATION.idApplication
        INNER JOIN WFCLASS ON CATEGORY.idCategory = WFCLASS.idCategory
        WHERE idWfClass = '{0}'", idWfClass);
                foreach (DataRow row in databaseProvider.RunQuery(sqlSentece, "QUERYFORM").Tables[0].Rows)
                {
                    int idQueryForm = UtilCommons.NullToInt(row["idQueryForm"], 0);
                    result.Add(_persistenceManager.Load<QueryForm>(idQueryForm));
                }
            }
            return result;
        }

		/// <summary>
		/// Deletes the stored query form shares of the specified group.
		/// </summary>
		/// <param name="guidGroup">The unique identifier of the group.</param>
		public void DeleteStoredQueryFormGroupByGroup(Guid guidGroup)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			// Removes only the group shares of this group. The stored query forms themselves
			// remain.
			parameters.Add(new VisionParameter("@guidUserGroup", EDataType.VarChar, 0, guidGroup));
			_persistenceManager.Delete<StoredQueryFormGroup>("IdGroup = @guidUserGroup", parameters);
		}

		/// <summary>
		/// Deletes the existent stored query forms according to the list migration.
		/// </summary>
		/// <param name="storedQueryForms">List of QueryForms stored to check.</param>
		public void DeleteExistentStoredQueryForms(List<StoredQueryForm> storedQueryForms)
		{
			foreach (StoredQueryForm item in storedQueryForms)
			{
				// A definition that was duplicated from another form removes every stored query
				// form carrying the same duplicatedFrom marker. Any other definition removes the
				// stored query forms whose Guid equals the item's Guid.
				Guid migratedFromGuid = this.ExtractParentGuid(item.Definition);
				if (migratedFromGuid != Guid.Empty)
				{
					this.DeleteStoredQueryFormsFromDuplicatedFromGuid(migratedFromGuid);
				}
				else
				{
					this.DeleteStoredQueryForms(item.Guid);
				}
			}
		}

		/// <summary>
		/// Migrates the stored query forms.
		/// </summary>
		/// <param name="storedQueryForms">List of QueryForms stored to migrate.</param>
		public void MigrateStoredQueryForms(List<StoredQueryForm> storedQueryForms)
		{
			// Each form is saved on its own with no transaction around the loop. A failure part
			// way leaves the earlier forms saved.
			foreach (StoredQueryForm item in storedQueryForms)
			{
				this.SaveStoredQueryForm(item);
			}
		}

		/// <summary>
		/// Deletes the stored query forms from duplicated from.
		/// </summary>
		/// <param name="migratedFromGuid">The migrated from unique identifier.</param>
		private void DeleteStoredQueryFormsFromDuplicatedFromGuid(Guid migratedFromGuid)
		{
			// Each clone's cubes and group and user shares go before the clone rows.
			using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				// The definition is matched as JSON text, so this depends on the exact form
				// "duplicatedFrom":"guid" with no spaces. The guid is written in the default Guid
				// format with hyphens and lowercase letters.
				string duplicatedFrom = string.Format("%\"duplicatedFrom\":\"{0}\"%", migratedFromGuid);
				databaseProvider.AddParameter("@duplicatedFrom", EDataType.VarChar, duplicatedFrom.Length, duplicatedFrom);
				string sqlSelect = "SELECT idstoredqueryform FROM STOREDQUERYFORM WHERE definitionQueryForm LIKE @duplicatedFrom";
				foreach (DataRow row in databaseProvider.RunQuery(sqlSelect, "STOREDQUERYFORM").Tables[0].Rows)
				{
					this.DeleteStoredQueryFormDependences(Convert.ToInt32(row["idstoredqueryform"]));
				}
				string sqlSentece = string.Format("DELETE STOREDQUERYFORM WHERE definitionQueryForm LIKE '%\"duplicatedFrom\":\"{0}\"%'", migratedFromGuid);
				databaseProvider.ExecuteQuery(sqlSentece);
			}
		}

		/// <summary>
		/// Deletes the stored query form dependences.
		/// </summary>
		/// <param name="id">The id.</param>
		public void DeleteStoredQueryFormDependences(int id)
		{
			// Cubes are deleted before the shares, and the stored query form row itself is not
			// touched here.
			this.DeleteCubes(id);
			this._persistenceManager.Delete<StoredQueryFormGroup>(@"IdStoredQueryForm = " + id);
			this._persistenceManager.Delete<StoredQueryFormUser>(@"IdStoredQueryForm = " + id);
		}

		/// <summary>
		/// Extracts the parent unique identifier.
		/// </summary>
		/// <param name="queryFormDefinition">The query form definition.</param>
		/// <returns></returns>
		private Guid ExtractParentGuid(string queryFormDefinition)
		{
			Guid result = Guid.Empty;
			// The definition must be valid JSON. A missing duplicatedFrom key gives Guid.Empty,
			// and a value that is not a guid makes the Guid constructor throw a FormatException.
			var jsonQueryFormDefinition = new JSONObject(queryFormDefinition);
			if (jsonQueryFormDefinition.has("duplicatedFrom"))
			{
				result = new Guid(jsonQueryFormDefinition.getString("duplicatedFrom"));
			}

			return result;
		}

		/// <summary>
		/// Shares the with user.
		/// </summary>
		/// <param name="shareWithUser">The share with user.</param>
		private void ShareWithUser(StoredQueryFormUser shareWithUser)
		{
			_persistenceManager.Create(shareWithUser);
		}

		/// <summary>
		/// Shares the with group.
		/// </summary>
		/// <param name="shareWithGroup">The share with group.</param>
		private void ShareWithGroup(StoredQueryFormGroup shareWithGroup)
		{
			_persistenceManager.Create(shareWithGroup);
		}

		/// <summary>
		/// Saves the stored query form.
		/// </summary>
		/// <param name="storedQueryForm">The stored query form.</param>
		/// <returns></returns>
		private int SaveStoredQueryForm(StoredQueryForm storedQueryForm)
		{
			int idStoredQueryForm = 0;

			// An existing stored query form first loses its cubes and all user and group shares.
			// The shares are then created again from the lists on the entity, so the lists must
			// hold the full set and not only new entries.
			if (storedQueryForm.Id > 0)
			{
				DeleteStoredQueryFormDependences(storedQueryForm.Id);
			}

			// If it is duplicated in the same instance,
			// then the QueryForm will created with a different id, and also with identical users and groups
			idStoredQueryForm = _persistenceManager.CreateOrUpdate(storedQueryForm);

			//if the stored query was migrated, we update the cube
			if (storedQueryForm.OldStoredQueryId > 0 && idStoredQueryForm > 0)
			{
				UpdateCubes(storedQueryForm.OldStoredQueryId, idStoredQueryForm);
			}

			// A null list creates no user shares, so after an update the form keeps none.
			if (storedQueryForm.UsersToShareWith != null)
			{
				foreach (StoredQueryFormUser item in storedQueryForm.UsersToShareWith)
				{
					item.IdStoredQueryForm = storedQueryForm.Id;
					ShareWithUser(item);
				}
			}

			// A null list creates no group shares, so after an update the form keeps none.
			if (storedQueryForm.GroupsToShareWith != null)
			{
				foreach (StoredQueryFormGroup item in storedQueryForm.GroupsToShareWith)
				{
					item.IdStoredQueryForm = storedQueryForm.Id;
					ShareWithGroup(item);
				}
			}

			return idStoredQueryForm;
		}

		/// <summary>
		/// Moves the cubes of a migrated stored query to the new stored query form.
		/// </summary>
		/// <param name="idStoredQuery">The id of the former stored query.</param>
		/// <param name="idStoredQueryForm">The id of the new stored query form.</param>
		private void UpdateCubes(int idStoredQuery, int idStoredQueryForm)
		{
			using (IDataProvider databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				string sqlSentece = string.Format("UPDATE BAGACUBE SET idStoredQueryForm = {0} WHERE idStoredQuery = {1}", idStoredQueryForm, idStoredQuery);
				databaseProvider.ExecuteQuery(sqlSentece);
			}
		}

		/// <summary>
		/// Deletes all query cube.
		/// </summary>
		/// <param name="idStoredQueryForm">The id stored query form.</param>
		private void DeleteCubes(int idStoredQueryForm)
		{
			string sqlSelectCube = string.Format("SELECT idCube FROM BAGACUBE WHERE idStoredQueryForm = {0}", idStoredQueryForm);
			string sqlSelectDimension = string.Format("SELECT idDimension FROM BAGADIMENSION WHERE idCube IN ({0})", sqlSelectCube);
			string sqlSelectMeasure = string.Format("SELECT idMeasure FROM BAGAMEASURE WHERE idCube IN ({0})", sqlSelectCube);

			// Order matters. Each delete finds its rows through subqueries on BAGACUBE,
			// BAGADIMENSION or BAGAMEASURE. Filters and aggregates must go before their dimensions
			// and measures, and cubes must go last, or the later subqueries would match nothing
			// and leave orphan rows behind.
			string sqlDeleteDimensionFilter = string.Format("DELETE BAGADIMENSIONFILTER WHERE idDimension IN ({0})", sqlSelectDimension);
			string sqlDeleteDimension = string.Format("DELETE BAGADIMENSION WHERE idDimension IN ({0})", sqlSelectDimension);
			string sqlDeleteMeasureAggregate = string.Format("DELETE BAGAMEASUREAGGREGATE WHERE idMeasure IN ({0})", sqlSelectMeasure);
			string sqlDeleteMeasure = string.Format("DELETE BAGAMEASURE WHERE idMeasure IN ({0})", sqlSelectMeasure);
			string sqlDeleteCubes = string.Format("DELETE BAGACUBE WHERE idStoredQueryForm = {0}", idStoredQueryForm);

			using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				dataProvider.ExecuteQuery(sqlDeleteDimensionFilter);
				dataProvider.ExecuteQuery(sqlDeleteDimension);
				dataProvider.ExecuteQuery(sqlDeleteMeasureAggregate);
				dataProvider.ExecuteQuery(sqlDeleteMeasure);
				dataProvider.ExecuteQuery(sqlDeleteCubes);
			}
		}
		#endregion
	}
}
