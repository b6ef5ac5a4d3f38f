using Prirenor.BusinessEntities.Processes;
using Prirenor.BusinessEntities.Scopes;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.DataServices.Scopes
{

    /// <summary>
    /// Data Facade Scopes
    /// </summary>
    public sealed class ScopesDataFacade : BaseDataFacade
    {
        internal ScopesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        /// <summary>
        /// Returns a Scope definition from a given id
        /// </summary>
        /// <param name="id">Scope id</param>
        /// <returns>Scope definition</returns>
        public ScopeItemDefinition GetScopeItemDefinition(int id)
        {
            // The false argument is passed straight to Load. Its effect is not shown here.
            return _persistenceManager.Load<ScopeItemDefinition>(id, false);
        }

        /// <summary>
        /// Returns a Workflow identifier given its scope definition
        /// </summary>
        /// <param name="idScopeDefinition">A scope definition identifier</param>
        /// <returns>A WorkFlow identifier</returns>
        public int GetWorkflowFromScopeDefinition(int idScopeDefinition)
        {
            // Zero is taken as "no scope definition", and no query runs.
            if (idScopeDefinition == 0)
                return 0;

            Workflow workflow = _persistenceManager.LoadFirst<Workflow>("IdScopeDefinition = " + idScopeDefinition);
            if (workflow != null)
                return workflow.Id;

            Task task = _persistenceManager.LoadFirst<Task>("IdScopeDefinition = " + idScopeDefinition);
            if (task != null)
                return task.IdWorkflow;

            return 0;
        }

        /// <summary>
        /// Returns a task given a scope definition identifier
        /// </summary>
        /// <param name="idScopeDefinition">A scope definition identifier</param>
        /// <returns>A Task definition</returns>
        public Task GetTask(int idScopeDefinition)
        {
            return _persistenceManager.LoadFirst<Task>("IdScopeDefinition = " + idScopeDefinition);
        }

        /// <summary>
        /// Returns a workflow given a scope definition identifier
        /// </summary>
        /// <param name="idScopeDefinition">A scope definition identifier</param>
        /// <returns>A workflow definition</returns>
        public Workflow GetWorkflow(int idScopeDefinition)
        {
            return _persistenceManager.LoadFirst<Workflow>("IdScopeDefinition = " + idScopeDefinition);
        }

        /// <summary>
        /// Gets a new id from scope definition
        /// </summary>
        /// <returns>a new id</returns>
        public int GetNewIdScopeDefinition()
        {
            //Create temp guid
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // The id -1 is used so the query returns no rows, only the table schema, ready for
                // AddNew.
                DataSet dataSet = dataProvider.RunQueryForUpdate("SELECT * FROM BASCOPEDEF WHERE idScopeDef = -1", "BASCOPEDEF");
                DataRowView dataRow = dataSet.Tables["BASCOPEDEF"].DefaultView.AddNew();
                dataRow["guidScopeDef"] = Guid.NewGuid();
                dataRow.EndEdit();
                dataProvider.Update("BASCOPEDEF", false);

                // The GUID is unique to this call, so the lookup finds the row just inserted even when
                // other inserts run at the same time.
                return Convert.ToInt32(dataProvider.RunQueryScalar($"SELECT idScopeDef FROM BASCOPEDEF WHERE guidScopeDef = '{dataRow["guidScopeDef"]}'"));
            }
        }

        /// <summary>
        /// Obtiene la referencia a un ScopeItemDefinition en caso de existir, en caso contrario null
        /// </summary>
        /// <param name="idScopeDefinition">The id scope definition.</param>
        /// <param name="itemname">The itemname.</param>
        /// <returns></returns>
        public ScopeItemDefinition GetScopeItemDefinition(int idScopeDefinition, string itemname)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("IdScopeDefinition", EDataType.Int, 4, idScopeDefinition));
            // The declared size is the name's length, so an empty name is declared with size 0.
            parameters.Add(new VisionParameter("Name", EDataType.VarChar, itemname.Length, itemname));
            List<ScopeItemDefinition> scopeItemDefinitions = _persistenceManager.Query<ScopeItemDefinition>("IdScopeDefinition = @IdScopeDefinition AND Name = @Name", parameters);
            if (scopeItemDefinitions.Count > 0)
            {
                return scopeItemDefinitions[0];
            }
            return null;
        }

        /// <summary>
        /// Obtiene las referencias a un ScopeItemDefinition en caso de existir, en caso contrario null
        /// </summary>
        /// <param name="idScopeDefinition">The id scope definition.</param>
        /// <returns></returns>
        public List<ScopeItemDefinition> GetScopeItemDefinitionByIdDefinition(int idScopeDefinition)
        {
            List<ScopeItemDefinition> scopeItemDefinitions = _persistenceManager.Query<ScopeItemDefinition>("IdScopeDefinition = " + idScopeDefinition);
            return scopeItemDefinitions;
        }
    }
}
