using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.DA;
using Vision.Defs;

using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Rules;

using PrireNor.BusinessEntities.Rules.Policies;
using Rule = PrireNor.BusinessEntities.Rules.Rule;

namespace PrireNor.DataServices.Rules
{
	/// <summary>
	/// Facade over the persistence manager for rules, policies, policy versions and vocabularies.
	/// It also runs raw queries for the processes of an application and the workflows of a process.
	/// </summary>
	public sealed class RulesDataFacade : BaseDataFacade
	{
		#region Constructor
		/// <summary>
		/// Instances are created only from inside this assembly, which ties each facade to the
		/// given persistence manager and parent data context.
		/// </summary>
		internal RulesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}
		#endregion

		#region Load Methods
		#region Rules
		public List<Rule> GetAllRules()
		{
			// An empty filter applies no condition, so every rule is returned.
			return _persistenceManager.Query<Rule>(string.Empty);

		}

		/// <summary>
		/// The id is formatted straight into the filter text. Because it is an int, it can only add
		/// digits and an optional minus sign.
		/// </summary>
		public List<Rule> GetEntityRules(int idEntity)
		{
			return _persistenceManager.Query<Rule>(string.Format("IdContextEntity = {0}", idEntity));
		}
		#endregion

		#region Policy services
		public int CreateOrUpdatePolicy(Policy policy)
		{
			return _persistenceManager.CreateOrUpdate(policy);
		}

		public void DeletePolicy(Policy policy)
		{
			// Versions are deleted before the policy itself, so that no version row is left
			// pointing at a policy that is gone.
			foreach (PolicyVersion pv in GetPolicyVersionsByPolicy(policy.Id))
			{
				DeletePolicyVersion(pv);
			}

			_persistenceManager.Delete<Policy>(policy.Id);
		}

		/// <summary>
		/// Returns every policy with its Versions list filled in. This costs one extra query per
		/// policy, so 50 policies mean 51 queries.
		/// </summary>
		public List<Policy> GetAllPolicies()
		{
			// Note: Policies and their versions are queried independently because
			// we must return the policy and it's versions in the same object graph.
			List<Policy> policies = _persistenceManager.Query<Policy>(string.Empty);

			foreach (Policy policy in policies)
			{
				policy.Versions = GetPolicyVersionsByPolicy(policy.Id);
			}
			return policies;
		}

		public List<Policy> GetPolicyByWorkflowId(int idWorkflow)
		{
			// Creates a varaible of type List.
			List<VisionParameter> parList = new List<VisionParameter>();

			// Adds a new parameter to carrie the id Workflow value.          
			parList.Add(new VisionParameter(
								"@idWorkflow",
								EDataType.Int,
								0,
								idWorkflow));

			// The workflow id is bound as a parameter rather than formatted into the filter text.
			return _persistenceManager.Query<Policy>("idWorkflow = @idWorkflow", parList);
		}
		#endregion

		#region PolicyVersion services
		public int CreateOrUpdatePolicyVersion(PolicyVersion policyVersion)
		{
			return _persistenceManager.CreateOrUpdate(policyVersion);
		}

		public void DeletePolicyVersion(PolicyVersion policyVersion)
		{
			_persistenceManager.Delete<PolicyVersion>(policyVersion.Id);
		}

		/// <summary>
		/// Returns an empty list when the policy has no versions, which lets DeletePolicy go
		/// straight on to delete the policy.
		/// </summary>
		public List<PolicyVersion> GetPolicyVersionsByPolicy(int policyId)
		{
			string queryFilter = string.Format("IdPolicy = {0}", policyId);
			return _persistenceManager.Query<PolicyVersion>(queryFilter);
		}
		#endregion

		#region Vocabulary
		public Vocabulary GetGlobalVocabulary()
		{
			// The global vocabulary is the one bound to neither an application nor a workflow
			// class. When several rows qualify, only the first is returned.
			return _persistenceManager.LoadFirst<Vocabulary>("idApplication IS NULL and idWorkflowClass IS NULL");
		}

		public List<Vocabulary> GetVocabulariesByApplicationId(int idApplication)
		{
			// Creates a new parameter that is sent to database, in order
			// to prevent SQL Injection
			List<VisionParameter> parList = new List<VisionParameter>();

			// Adds the value to the parameter list
			parList.Add(new VisionParameter("@idApplication", EDataType.Int, 0, idApplication));

			// Returns the query using this parameters
			return _persistenceManager.Query<Vocabulary>("idApplication = @idApplication AND idWorkflow IS NULL and idWorkflowClass IS NULL", parList);
		}

		public List<Vocabulary> GetVocabulariesByWorkflowClassId(int idWorkflowClass)
		{
			// Creates a new parameter that is sent to database, in order
			// to prevent SQL Injection
			List<VisionParameter> parList = new List<VisionParameter>();

			// Adds the value to the parameter list
			parList.Add(new VisionParameter("@idWorkflowClass", EDataType.Int, 0, idWorkflowClass));

			// Returns the query using this parameters
			return _persistenceManager.Query<Vocabulary>("idWorkflowClass = @idWorkflowClass AND idWorkflow IS NULL", parList);
		}

		public List<Vocabulary> GetVocabulariesByWorkflowId(int idWorkflow)
		{
			// Creates a new parameter that is sent to database, in order
			// to prevent SQL Injection
			List<VisionParameter> parList = new List<VisionParameter>();

			// Adds the value to the parameter list
			parList.Add(new VisionParameter("@idWorkflow", EDataType.Int, 0, idWorkflow));

			// Returns the query using this parameters
			return _persistenceManager.Query<Vocabulary>("idWorkflow = @idWorkflow", parList);
		}
		#endregion Vocabulary

		/// <summary>
		/// Obtains the list of processes into an application
		/// </summary>
		/// <param name="idApplication">Id application to get the list of workflow clases</param>
		/// <returns>List of process clases into an application</returns>
        public ArrayList GetApplicationProcesses(int idApplication)
        {
            // Returns an untyped list whose items are ProcessVO, one per workflow class in the
            // categories of the given application.
            ArrayList listProcess = new ArrayList();
            ProcessVO process;

            // The using blocks close the provider and dispose of the result set even when the
            // query throws.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                using (DataSet result = provider.RunQuery("SELECT idWfClass, wfClsName, wfClsDisplayName, guidWFClass " +
                    "FROM WFCLASS INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory " +
                    "WHERE idApplication = " + idApplication, "WfClass"))
                {
                    // Only the first table of the result set is read. When nothing matches, an
                    // empty list is returned.
                    foreach (DataRow row in result.Tables[0].Rows)
                    {
                        process = new ProcessVO(Convert.ToInt32(row["idWfClass"]),
                            row["wfClsName"].ToString(),
                            row["wfClsDisplayName"].ToString(),
                            row["guidWFClass"].ToString());

                        listProcess.Add(process);
                    }
                }
            }

            return listProcess;
        }

		/// <summary>
		/// Obtains the process workflows
		/// </summary>
		/// <param name="idWfClass">Id process</param>
		/// <returns>List of process workflows</returns>
        public ArrayList GetProcessWorkflows(int idWfClass)
        {
            // Returns an untyped list whose items are WorkflowVO, one per workflow of the given
            // process class.
            ArrayList listWorkflows = new ArrayList();
            WorkflowVO item;

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                using (DataSet result = provider.RunQuery("SELECT idWorkflow, wfVersion FROM WORKFLOW WHERE idWfClass = " + idWfClass, 
                    "WORKFLOW"))
                {
                    foreach (DataRow row in result.Tables[0].Rows)
                    {
                        item = new WorkflowVO(Convert.ToInt32(row["idWorkflow"]), row["wfVersion"].ToString());
                        listWorkflows.Add(item);
                    }
                }
            }

            return listWorkflows;
        }
		#endregion
	}
}
