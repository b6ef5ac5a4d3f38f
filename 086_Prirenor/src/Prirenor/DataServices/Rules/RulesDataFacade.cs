using Prirenor.BusinessEntities.Processes;
using Prirenor.BusinessEntities.Rules;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Rule = Prirenor.BusinessEntities.Rules.Rule;

namespace Prirenor.DataServices.Rules
{
    /// <summary>
    /// Data Facade Rules
    /// </summary>
    public sealed class RulesDataFacade : BaseDataFacade
    {
        internal RulesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #region Rules

        /// <summary>
        /// Returns all rules
        /// </summary>
        /// <returns>A list of rules</returns>
        public List<Rule> GetAllRules()
        {
            return _persistenceManager.Query<Rule>(string.Empty);
        }

        /// <summary>
        /// Gets an entity rules given a context entity identifier
        /// </summary>
        /// <param name="idEntity">A context entity identifier</param>
        /// <returns>A list of Rules</returns>
        public List<Rule> GetEntityRules(int idEntity)
        {
            return _persistenceManager.Query<Rule>(string.Format("IdContextEntity = {0}", idEntity));
        }

        #endregion

        #region Policies

        /// <summary>
        /// Creates or updates a policy
        /// </summary>
        /// <param name="policy">The policy instance</param>
        /// <returns>A policy identifier</returns>
        public int CreateOrUpdatePolicy(Policy policy)
        {
            return _persistenceManager.CreateOrUpdate(policy);
        }

        /// <summary>
        /// Deletes a policy
        /// </summary>
        /// <param name="policy">The policy instance</param>
        public void DeletePolicy(Policy policy)
        {
            List<PolicyVersion> versions = GetPolicyVersionsByPolicy(policy.Id);
            foreach (PolicyVersion version in versions)
            {
                DeletePolicyVersion(version);
            }

            _persistenceManager.Delete<Policy>(policy.Id);
        }

        /// <summary>
        /// Returns all policies
        /// </summary>
        /// <returns>A list of policies</returns>
        public List<Policy> GetAllPolicies()
        {
            List<Policy> policies = _persistenceManager.Query<Policy>(string.Empty);
            foreach (Policy policy in policies)
            {
                policy.Versions = GetPolicyVersionsByPolicy(policy.Id);
            }
            return policies;
        }

        /// <summary>
        /// Gets a policy list from workflow id.
        /// </summary>
        /// <param name='idWorkflow'>
        /// the workflow id.
        /// </param>
        /// <returns>
        /// the Policy list.
        /// </returns>
        public List<Policy> GetPolicyByWorkflowId(int idWorkflow)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            // Unlike the scope lookup, these parameters carry the @ prefix in their names and a
            // size of 0.
            parameters.Add(new VisionParameter("@idWorkflow", EDataType.Int, 0, idWorkflow));
            return _persistenceManager.Query<Policy>("idWorkflow = @idWorkflow", parameters);
        }

        #endregion

        #region Policy versions

        /// <summary>
        /// Creates or updates a policy version
        /// </summary>
        /// <param name="policyVersion">The policy version instance</param>
        /// <returns>A policy version identifier</returns>
        public int CreateOrUpdatePolicyVersion(PolicyVersion policyVersion)
        {
            return _persistenceManager.CreateOrUpdate(policyVersion);
        }

        /// <summary>
        /// Deletes a policy version
        /// </summary>
        /// <param name="policyVersion">The policy version instance</param>
        public void DeletePolicyVersion(PolicyVersion policyVersion)
        {
            _persistenceManager.Delete<PolicyVersion>(policyVersion.Id);
        }

        /// <summary>
        /// Gets the Policy versions related to a Policy instance
        /// </summary>
        /// <param name="policyId">The policy identifier</param>
        /// <returns>List of policy versions</returns>
        public List<PolicyVersion> GetPolicyVersionsByPolicy(int policyId)
        {
            string sqlQuery = $"IdPolicy = {policyId}";
            List<PolicyVersion> policyVersions = _persistenceManager.Query<PolicyVersion>(sqlQuery);

            return policyVersions;
        }

        #endregion

        #region Vocabulary

        /// <summary>
        /// Gets global vocabulary
        /// </summary>
        /// <returns>the global vocabulary</returns>
        public Vocabulary GetGlobalVocabulary()
        {
            // The global vocabulary is the one with no application and no workflow class. If
            // several rows match, only the first is returned.
            return _persistenceManager.LoadFirst<Vocabulary>("idApplication IS NULL and idWorkflowClass IS NULL");
        }

        /// <summary>
        /// Gets a Vocabulary list from application id.
        /// </summary>
        /// <param name="idApplication">the application id.</param>
        /// <returns>the Vocabulary list.</returns>
        public List<Vocabulary> GetVocabulariesByApplicationId(int idApplication)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idApplication", EDataType.Int, 0, idApplication));
            // Application-level vocabularies are only those not tied to a workflow or a workflow
            // class.
            return _persistenceManager.Query<Vocabulary>("idApplication = @idApplication AND idWorkflow IS NULL and idWorkflowClass IS NULL", parameters);
        }

        /// <summary>
        /// Gets a Vocabulary list from WfClass id.
        /// </summary>
        /// <param name="idWorkflowClass">the workflow class id.</param>
        /// <returns>the Vocabulary list.</returns>
        public List<Vocabulary> GetVocabulariesByWorkflowClassId(int idWorkflowClass)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idWorkflowClass", EDataType.Int, 0, idWorkflowClass));
            // Class-level vocabularies exclude those bound to a specific workflow.
            return _persistenceManager.Query<Vocabulary>("idWorkflowClass = @idWorkflowClass AND idWorkflow IS NULL", parameters);
        }

        /// <summary>
        /// Gets a Vocabulary list from workflow id.
        /// </summary>
        /// <param name="idWorkflow">the workflow id.</param>
        /// <returns>the Vocabulary list.</returns>
        public List<Vocabulary> GetVocabulariesByWorkflowId(int idWorkflow)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idWorkflow", EDataType.Int, 0, idWorkflow));
            return _persistenceManager.Query<Vocabulary>("idWorkflow = @idWorkflow", parameters);
        }

        #endregion

        /// <summary>
        /// Returns the processes associated with an application
        /// </summary>
        /// <param name="idApplication">an Application identifier</param>
        /// <returns>A list of Processes</returns>
        public ArrayList GetApplicationProcesses(int idApplication)
        {
            ArrayList processes = new ArrayList();
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = "SELECT idWfClass, wfClsName, wfClsDisplayName, guidWFClass FROM WFCLASS INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory WHERE idApplication = " + idApplication;
                using (DataSet dataSet = dataProvider.RunQuery(query, "WfClass"))
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        var process = new ProcessVO(
                            System.Convert.ToInt32(row["idWfClass"]),
                            row["wfClsName"].ToString(),
                            row["wfClsDisplayName"].ToString(),
                            row["guidWFClass"].ToString());

                        processes.Add(process);
                    }
                    // Returning inside the using blocks still disposes the DataSet and the
                    // provider.
                    return processes;
                }
            }
        }

        /// <summary>
        /// Returns the workflows associated with a process
        /// </summary>
        /// <param name="idWfClass">a process identifier</param>
        /// <returns>A list of Process Workflows</returns>
        public ArrayList GetProcessWorkflows(int idWfClass)
        {
            ArrayList workflows = new ArrayList();

            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = "SELECT idWorkflow, wfVersion FROM WORKFLOW WHERE idWfClass = " + idWfClass;
                using (DataSet dataSet = dataProvider.RunQuery(query, "WORKFLOW"))
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        var workflow = new WorkflowVO(
                            System.Convert.ToInt32(row["idWorkflow"]),
                            row["wfVersion"].ToString());

                        workflows.Add(workflow);
                    }
                    return workflows;
                }
            }
        }
    }
}
