/*
 * Serves business-policy lookups (applications, an application's processes, a workflow class's
 * workflows, constant definitions and policies) by forwarding each call unchanged to one
 * CBLBusinessPolicy. No method adds caching, validation or mapping, so results and exceptions are
 * those of the business layer.
 */
using Prirenor.Injection.Attributes;
using PrireNor.BL;
using PrireNor.Defs;
using System.Collections;

namespace PrireNor.Web.Services.Rest.BusinessPolicyHandler.Facade
{
	/// <summary>
	/// Registered through this attribute with the InstancePerDependency lifetime scope.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
	internal class BusinessPolicyHandlerFacade : IBusinessPolicyHandlerFacade
	{
		#region Fields

		/// <summary>
		/// Set once in the constructor and never replaced, so every call on one facade instance
		/// goes through the same business object.
		/// </summary>
		private readonly IBLBusinessPolicy _businessPolicy;
		#endregion

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="BusinessPolicyHandlerFacade" /> class.
		/// </summary>
		public BusinessPolicyHandlerFacade()
		{
			_businessPolicy = new CBLBusinessPolicy();
		}
		#endregion

		#region IBusinessPolicyHandlerFacade

		#region Catalogs/Applications

		public Defs.WFES.CApplicationCollection GetAllApplications()
		{
			return _businessPolicy.getAllApplications();
		}

		public ArrayList GetApplicationProcesses(int idApplication)
		{
			return _businessPolicy.getApplicationProcesses(idApplication);
		}

		#endregion

		#region Process/WorkFlow
		public ArrayList GetProcessWorkflows(int idWfClass)
		{
			return _businessPolicy.getProcessWorkflows(idWfClass);
		}
		#endregion

		#region Catalogs/Constants
		public ArrayList GetConstantDefinitions(int idApplication, int idProcess, int idWorkflow)
		{
			return _businessPolicy.getConstantDefinitions(idApplication, idProcess, idWorkflow);
		}
		#endregion

		#region Policies/Policies

		public ArrayList GetPolicies(Authentication.CCredential credential, int idApplication, int idProcess, int idWorkflow)
		{
			// The business method takes the process id before the application id and the
			// credential fourth, so the arguments are reordered here, with a fixed true as the
			// last argument.
			return _businessPolicy.getPolicies(idProcess, idApplication, idWorkflow, credential, true);
		}

		#endregion

		#endregion
	}
}
