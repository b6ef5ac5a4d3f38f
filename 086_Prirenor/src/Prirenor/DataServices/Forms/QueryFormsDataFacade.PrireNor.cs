using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using PrireNor.BusinessEntities.Forms;
using QueryForm = Prirenor.BusinessEntities.Forms.QueryForm;
using StoredQueryForm = Prirenor.BusinessEntities.Forms.StoredQueryForm;
using StoredQueryFormGroup = Prirenor.BusinessEntities.Forms.StoredQueryFormGroup;
using StoredQueryFormUser = Prirenor.BusinessEntities.Forms.StoredQueryFormUser;

namespace PrireNor.DataServices.Forms
{
    /// <summary>
    /// Query Forms data services
    /// </summary>
    public sealed class QueryFormsDataFacade : BaseDataFacade
    {
        internal QueryFormsDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        /// <summary>
        /// Gets the query form.
        /// </summary>
        /// <param name="idQueryForm">The id query form.</param>
        /// <returns></returns>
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
        /// Gets a list of query forms associated to form.
        /// </summary>
        /// <param name="idForm">The id form.</param>
        /// <returns>QueryForm list.</returns>
        public List<QueryForm> GetQueryFormsAssociatedToForm(int idForm)
        {
            return _persistenceManager.Query<QueryForm>(string.Format("IdForm={0}", idForm));
        }

        /// <summary>
        /// Exists Query Form
        /// </summary>
        /// <param name="idQueryForm">The id query form.</param>
        /// <returns></returns>
        public bool ExistsQueryForm(int idQueryForm)
        {
            // Count comes back as an object and is converted. Any count above zero means the form
            // exists.
            return Convert.ToInt32(_persistenceManager.Aggregate<QueryForm>(EAggregateFunction.Count, "id", "id = "+ idQueryForm)) > 0;
        }

        /// <summary>
        /// Gets the count of the existing StoredQueryForm
        /// </summary>
        /// <returns>Stored Query Form Quantity.</returns>
        public int GetStoredQueryFormsQuantity()
        {
            // Only positive ids are counted. Rows with an id of zero or below are left out, the
            // same as in GetAllStoredQueryForms.
            var filter = string.Format("Id > 0");
            return Convert.ToInt32(_persistenceManager.Aggregate<StoredQueryForm>(EAggregateFunction.Count, "Id", filter));
        }

        /// <summary>
        /// Gets all the existing StoredQueryForm
        /// </summary>
        /// <returns>Stored Query Form list.</returns>
        public List<StoredQueryForm> GetAllStoredQueryForms()
        {
            var filter = string.Format("Id > 0");
            var queryForms = _persistenceManager.Query<StoredQueryForm>(filter).ToList();

            foreach (var queryForm in queryForms)
            {
                // Two extra queries run per form, so the cost grows with the number of stored
                // forms.
                queryForm.UsersToShareWith = _persistenceManager.Query<StoredQueryFormUser>("IdStoredQueryForm = " + queryForm.Id);
                queryForm.GroupsToShareWith = _persistenceManager.Query<StoredQueryFormGroup>("IdStoredQueryForm = " + queryForm.Id);
            }

            return queryForms;
        }



        /// <summary>
        /// Gets the stored query form by id
        /// </summary>
        /// <param name="id">The stored query form id to query.</param>
        /// <returns>Spacified Stored Query Form or default if not exists.</returns>
        public StoredQueryForm GetStoredQueryFormById(int id)
        {
            StoredQueryForm storedQueryForm = _persistenceManager.Load<StoredQueryForm>(id);
            // Both sharing lists are queried by id and attached to the loaded entity. An id with
            // no sharing rows gets empty lists.
            storedQueryForm.UsersToShareWith = _persistenceManager.Query<StoredQueryFormUser>("IdStoredQueryForm = " + id);
            storedQueryForm.GroupsToShareWith = _persistenceManager.Query<StoredQueryFormGroup>("IdStoredQueryForm = " + id);
            
            return storedQueryForm;
        }

         /// <summary>
        /// Saves a stored query form.
        /// </summary>
        /// <param name="queryForm">The stored query form to save.</param>
        /// <returns>The new id for the stored query form.</returns>
        public int CreateOrUpdateStoredQueryForm(StoredQueryForm queryForm)
        {
            // The save, the dependency cleanup and the cube relinking all go through
            // SaveStoredQueryForm inside this transaction. Any exception rolls it back and is
            // rethrown unchanged.
            _persistenceManager.BeginTransaction();

            try
            {
                int result = 0;
                result = SaveStoredQueryForm(queryForm);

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
        /// Deletes a stored query form.
        /// </summary>
        /// <param name="id">The id of the stored query form to delete.</param>
        public void DeleteStoredQueryForm(int id)
        {
            // Cubes and sharing rows go before the stored form row itself, so nothing keeps
            // pointing at a deleted id.
            DeleteStoredQueryFormDependences(id);
            _persistenceManager.Delete<StoredQueryForm>(id);
        }

        /// <summary>
        /// Delete the query form and process relationship from the database
        /// </summary>
        /// <param name="guidQueryForm">The guid query form.</param>
        /// <param name="idWfClass">The id wf class.</param>
        public void DeleteQueryFormProcess(Guid guidQueryForm, int idWfClass)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Only the single relationship between this form and this process is removed. The
                // other process links of the form stay.
                var queryDeleteQueryFormProcess = string.Format("DELETE BAWFCLASSQUERYFORM WHERE idQueryForm = '{0}' AND idWfClass = '{1}'", guidQueryForm, idWfClass);
                dataProvider.RunQuery(queryDeleteQueryFormProcess);
            }
        }

        /// <summary>
        /// Delete the query form and processes relationship from the database
        /// </summary>
        /// <param name="guidQueryForm">The guid query form.</param>
        public void DeleteQueryFormProcesses(Guid guidQueryForm)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Every process link of the form is removed.
                var queryDeleteQueryFormProcess = string.Format("DELETE BAWFCLASSQUERYFORM WHERE idQueryForm = '{0}'", guidQueryForm);
                dataProvider.RunQuery(queryDeleteQueryFormProcess);
            }
        }

        /// <summary>
        /// Saves the query form and process relationship if not exist
        /// </summary>
        /// <param name="guidQueryForm">The guid query form.</param>
        /// <param name="idWorkFlowClass">The id work flow class.</param>
        public void SaveQueryFormProcessRelationship(Guid guidQueryForm, int idWorkFlowClass)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                var queryInsert = string.Format("INSERT INTO BAWFCLASSQUERYFORM(idQueryForm, idWfClass) VALUES('{0}', {1})", guidQueryForm, idWorkFlowClass);
                dataProvider.RunQuery(queryInsert);
            }
        }

        /// <summary>
        /// Returns the processes saved in the relationship
        /// </summary>
        /// <param name="guidQueryForm">The guid query form.</param>
        /// <returns>. The processes list. </returns>
        public List<int> GetSelectedProcessesByQueryForm(Guid guidQueryForm)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                var querySelect = string.Format("SELECT idWfClass FROM BAWFCLASSQUERYFORM WHERE idQueryForm = '{0}'", guidQueryForm);
                DataTable selectedProcessesTable = dataProvider.RunQuery(querySelect, "selectedProcessesTable").Tables[0];

                // Each idWfClass value is converted to int. A query form with no processes yields
                // an empty list.
                var selectedProcesses = (from DataRow row in selectedProcessesTable.Rows select Convert.ToInt32(row["idWfClass"])).ToList();
                return selectedProcesses;
            }
        }

        /// <summary>
        /// Gets the available query forms by entity.
        /// </summary>
        /// <param name="idEntity">The id entity.</param>
        /// <returns>A query form list.</returns>
        public List<QueryForm> GetAvailableQueryFormsByEntity(int idEntity)
        {
            List<QueryForm> queryForms = new List<QueryForm>();
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                var querySelect = string.Format("SELECT QUERYFORM.idQueryForm FROM QUERYFORM INNER JOIN FORM ON QUERYFORM.idForm = FORM.idForm INNER JOIN FORMCLASS ON FORMCLASS.idFormClass = FORM.idFormClass WHERE FORMCLASS.idEnt  = '{0}'", idEntity);
                DataTable idQueryForms = dataProvider.RunQuery(querySelect, "QUERYFORM").Tables[0];

                int idQueryForm;
                foreach (DataRow queryFormDataRow in idQueryForms.Rows)
                {
                    // A null idQueryForm becomes 0 before the form is loaded.
                    idQueryForm = UtilCommons.NullToInt(queryFormDataRow["idQueryForm"], 0);
                    queryForms.Add(_persistenceManager.Load<QueryForm>(idQueryForm));
                }
            }

            return queryForms;
        }

        /// <summary>
        /// Gets the available query forms by work flow class.
        /// </summary>
        /// <param name="idWfClass">The id wf class.</param>
        /// <returns>A query form list.</returns>
        public List<QueryForm> GetAvailableQueryFormsByWfClass(int idWfClass)
        {
            List<QueryForm> queryForms = new List<QueryForm>();
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Forms are reached from the process through its category, application and entity.
                // The application is joined to the entity by name (appName = entName), not by id.
                var querySelect = string.Format("SELECT QUERYFORM.idQueryForm FROM QUERYFORM INNER JOIN FORM ON QUERYFORM.idForm = FORM.idForm INNER JOIN FORMCLASS ON FORMCLASS.idFormClass = FORM.idFormClass INNER JOIN ENTITY ON ENTITY.idEnt = FORMCLASS.idEnt INNER JOIN APPLICATION ON APPLICATION.appName = ENTITY.entName INNER JOIN CATEGORY ON CATEGORY.idApplication = APPLICATION.idApplication INNER JOIN WFCLASS ON CATEGORY.idCategory = WFCLASS.idCategory WHERE idWfClass = '{0}'", idWfClass);
                DataTable idQueryForms = dataProvider.RunQuery(querySelect, "QUERYFORM").Tables[0];

                int idQueryForm;
                foreach (DataRow queryFormDataRow in idQueryForms.Rows)
                {
                    idQueryForm = UtilCommons.NullToInt(queryFormDataRow["idQueryForm"], 0);
                    queryForms.Add(_persistenceManager.Load<QueryForm>(idQueryForm));
                }
            }

            return queryForms;
        }

        /// <summary>
        /// Gets the stored query forms by QueryFormGuid of the main query form tat is related to
        /// </summary>
        /// <param name="queryFormGuid">The QueryFormGuid of the main query form tat is related to.</param>
        /// <returns>Stored Query Form list.</returns>
        public List<StoredQueryForm> GetStoredQueryForms(Guid queryFormGuid)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            // The guid is bound as a string parameter declared with size 16 rather than formatted
            // into the filter text.
            parameters.Add(new VisionParameter("queryFormGuid", EDataType.VarChar, 16, queryFormGuid));

            string filter = "Guid = @queryFormGuid";
            return _persistenceManager.Query<StoredQueryForm>(filter, parameters).ToList();

        }

        /// <summary>
        /// Deletes the stored query forms.
        /// </summary>
        /// <param name="queryFormGuid">The QueryFormGuid of the main query form tat is related to.</param>
        public void DeleteStoredQueryForms(Guid queryFormGuid)
        {
            // Each form is deleted with its cubes and sharing rows. An empty list deletes nothing.
            List<StoredQueryForm> storedQueryForms = GetStoredQueryForms(queryFormGuid);

            foreach (StoredQueryForm storedQueryForm in storedQueryForms)
            {
                DeleteStoredQueryForm(storedQueryForm.Id);
            }
        }

        /// <summary>
        /// Deletes the existent stored query forms in the BD for the same Guid stored query form than the imported one, and the stored queries forms created by clone.
        /// </summary>
        /// <param name="storedQueryForms">The stored query forms that are existing in the bd that are gonna be replaced.</param>
        public void DeleteExistentStoredQueryForms(List<StoredQueryForm> storedQueryForms)
        {
            foreach (StoredQueryForm storedQueryForm in storedQueryForms)
            {
                // A form that was cloned from another removes every clone of that parent.
                // Otherwise all stored forms sharing its Guid are removed.
                Guid migratedFromGuid = ExtractParentGuid(storedQueryForm.Definition);
                if (migratedFromGuid != System.Guid.Empty)
                {
                    DeleteStoredQueryFormsFromDuplicatedFromGuid(migratedFromGuid);
                }
                else
                {
                    DeleteStoredQueryForms(storedQueryForm.Guid);
                }
            }
        }

        /// <summary>
        /// Migrates the stored query forms.
        /// </summary>
        /// <param name="storedQueryForms">The stored query forms to migrate.</param>
        public void MigrateStoredQueryForms(List<StoredQueryForm> storedQueryForms)
        {   
            foreach (StoredQueryForm storedQueryForm in storedQueryForms)
            {
                // Each form goes through the same save path as a single save, including the
                // removal of existing dependencies when Id > 0. Unlike
                // CreateOrUpdateStoredQueryForm, no transaction is opened here.
                SaveStoredQueryForm(storedQueryForm);
            }
        }

        /// <summary>
        /// Deletes the StoredQueryForms from the duplicatedFrom if exists. migratedFromGuid
        /// </summary>
        /// <param name="migratedFromGuid">The stored query form guid from the duplicatedFrom.</param>
        private void DeleteStoredQueryFormsFromDuplicatedFromGuid(Guid migratedFromGuid)
        {

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Cubes and group and user sharing rows of every clone go before the clone rows.
                var duplicatedFrom = string.Format("%\"duplicatedFrom\":\"{0}\"%", migratedFromGuid);
                dataProvider.AddParameter("@duplicatedFrom", EDataType.VarChar, duplicatedFrom.Length, duplicatedFrom);
                var querySelect = "SELECT idstoredqueryform FROM STOREDQUERYFORM WHERE definitionQueryForm LIKE @duplicatedFrom";
                DataTable clonedForms = dataProvider.RunQuery(querySelect, "STOREDQUERYFORM").Tables[0];
                foreach (DataRow clonedFormRow in clonedForms.Rows)
                {
                    DeleteStoredQueryFormDependences(Convert.ToInt32(clonedFormRow["idstoredqueryform"]));
                }

                // The LIKE pattern matches the definition text literally, as
                // "duplicatedFrom":"<guid>" with no whitespace around the colon. The guid is
                // formatted by string.Format in the default lowercase, hyphenated form. A
                // definition serialized with spaces or a different guid format would not match.
                var queryDelete = string.Format("DELETE STOREDQUERYFORM WHERE definitionQueryForm LIKE '%\"duplicatedFrom\":\"{0}\"%'", migratedFromGuid);
                dataProvider.ExecuteQuery(queryDelete);
            }

        }


        /// <summary>
        /// Deletes the query forms dependences.
        /// </summary>
        /// <param name="id">The id.</param>
        public void DeleteStoredQueryFormDependences(int id)
        {
            // Cubes are removed first, then the group and user sharing rows.
            DeleteCubes(id);
            _persistenceManager.Delete<StoredQueryFormGroup>("IdStoredQueryForm = " + id);
            _persistenceManager.Delete<StoredQueryFormUser>("IdStoredQueryForm = " + id);

        }

        
        /// <summary>
        /// Extracts the guid of the duplicated fromString. if exist. Otherwise returns Guid.empty.
        /// </summary>
        /// <param name="queryFormDefinition">The query form definition.</param>
        /// <returns>The Guid of the media query deplicated from.</returns>
        private Guid ExtractParentGuid(string queryFormDefinition)
        {
            // Guid.Empty is returned when the definition has no "duplicatedFrom" key. A value that
            // is not a valid guid makes the Guid constructor throw a FormatException.
            var parentGuid = Guid.Empty;
            
            // The definition must be parseable JSON text.
            var json = new JSONObject(queryFormDefinition);
            if (json.has("duplicatedFrom"))
            {
                parentGuid = new Guid(json.getString("duplicatedFrom"));
            }

            return parentGuid;
            
        }

        /// <summary>
        /// Shares the with user.
        /// </summary>
        /// <param name="shareWithUser">The information data for the relation with the user that is sharing with.</param>
        private void ShareWithUser(StoredQueryFormUser shareWithUser)
        {
            _persistenceManager.Create(shareWithUser);
        }

        /// <summary>
        /// Shares the with group.
        /// </summary>
        /// <param name="shareWithGroup">The information data for the relation with the user that is sharing with.</param>
        private void ShareWithGroup(StoredQueryFormGroup shareWithGroup)
        {
            _persistenceManager.Create(shareWithGroup);
        }

        /// <summary>
        /// Saves a stored query form and the relations with its sharings.
        /// </summary>
        /// <param name="storedQueryForm">The stored query form to save.</param>
        private int SaveStoredQueryForm(StoredQueryForm storedQueryForm)
        {
            int result = 0;
            // An existing form drops its cubes and its user and group sharing rows before it is
            // saved. The sharing lists on the entity are then recreated from scratch, so whatever
            // the caller passes replaces the previous sharing.
            if (storedQueryForm.Id > 0)
            {
                DeleteStoredQueryFormDependences(storedQueryForm.Id);
            }

            result = _persistenceManager.CreateOrUpdate(storedQueryForm);

            // Cubes still keyed by the old stored query id are relinked only when both ids are
            // positive. For example, OldStoredQueryId 12 and a saved result of 40 set
            // idStoredQueryForm = 40 on every BAGACUBE row with idStoredQuery = 12.
            if (storedQueryForm.OldStoredQueryId > 0 && result > 0)
            {
                UpdateCubes(storedQueryForm.OldStoredQueryId, result);
            }

            // A null list means no user sharing is created. Because the previous rows were already
            // deleted above, an existing form ends up shared with no users.
            if (storedQueryForm.UsersToShareWith != null)
            {
                foreach (var shareWithUser in storedQueryForm.UsersToShareWith)
                {
                    // Each sharing row takes storedQueryForm.Id as it stands after CreateOrUpdate,
                    // not the returned result.
                    shareWithUser.IdStoredQueryForm = storedQueryForm.Id;
                    ShareWithUser(shareWithUser);
                }
            }

            // A null list means no group sharing is created, with the same effect on existing
            // forms as for users.
            if (storedQueryForm.GroupsToShareWith != null)
            {
                foreach (var shareWithGroup in storedQueryForm.GroupsToShareWith)
                {
                    shareWithGroup.IdStoredQueryForm = storedQueryForm.Id;
                    ShareWithGroup(shareWithGroup);
                }
            }

            return result;
        }

        /// <summary>
        /// Updates the cubes with the id of the new stored query form.
        /// </summary>
        /// <param name="idStoredQuery">The id of the query.</param>
        /// <param name="idStoredQueryForm">The id of the stored query form.</param>
        private void UpdateCubes(int idStoredQuery, int idStoredQueryForm)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                var queryUpdate = string.Format("UPDATE BAGACUBE SET idStoredQueryForm = {0} WHERE idStoredQuery = {1}", idStoredQueryForm, idStoredQuery);
                dataProvider.ExecuteQuery(queryUpdate);
            }
        }

        /// <summary>
        /// Deletes the cubes linked to the stored query form.
        /// </summary>
        /// <param name="idStoredQueryForm">The id of the stored query form.</param>
        private void DeleteCubes(int idStoredQueryForm)
        {
            // Every statement below embeds these subqueries, so each delete re-reads BAGACUBE,
            // BAGADIMENSION and BAGAMEASURE when it runs. This is why the execution order further
            // down matters.
            var queryCube = string.Format("SELECT idCube FROM BAGACUBE WHERE idStoredQueryForm = {0}", idStoredQueryForm);
            var queryDimension = string.Format("SELECT idDimension FROM BAGADIMENSION WHERE idCube IN ({0})", queryCube);
            var queryMeasure = string.Format("SELECT idMeasure FROM BAGAMEASURE WHERE idCube IN ({0})", queryCube);

            var queryDelteDimensionFilter = string.Format("DELETE BAGADIMENSIONFILTER WHERE idDimension IN ({0})", queryDimension);
            var queryDelteDimension = string.Format("DELETE BAGADIMENSION WHERE idDimension IN ({0})", queryDimension);

            var queryDelteMeasureAggregate = string.Format("DELETE BAGAMEASUREAGGREGATE WHERE idMeasure IN ({0})", queryMeasure);
            var queryDelteMeasure = string.Format("DELETE BAGAMEASURE WHERE idMeasure IN ({0})", queryMeasure);

            var queryDelteCube = string.Format("DELETE BAGACUBE WHERE idStoredQueryForm = {0}", idStoredQueryForm);

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Order is children first, and each child delete must run before its parent table
                // is emptied. The filter and aggregate deletes find their rows through dimension
                // and measure ids, which exist only while those rows remain. The dimension and
                // measure deletes find their rows through BAGACUBE, so the cube rows go last.
                // Swapping any pair would leave orphans behind.
                dataProvider.ExecuteQuery(queryDelteDimensionFilter);
                dataProvider.ExecuteQuery(queryDelteDimension);

                dataProvider.ExecuteQuery(queryDelteMeasureAggregate);
                dataProvider.ExecuteQuery(queryDelteMeasure);

                dataProvider.ExecuteQuery(queryDelteCube);
            }
        }
    }
}
