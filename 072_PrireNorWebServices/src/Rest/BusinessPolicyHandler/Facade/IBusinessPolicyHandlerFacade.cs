/*
 * Declares read-only lookups that go from applications to processes to workflows by integer id,
 * returning untyped ArrayLists. Constant definitions and policies are fetched for an application,
 * process and workflow triple, and only the policy lookup also needs a CCredential.
 */
using System.Collections;

using PrireNor.Authentication;
using PrireNor.Defs.WFES;

namespace PrireNor.Web.Services.Rest.BusinessPolicyHandler.Facade
{
    public interface IBusinessPolicyHandlerFacade
    {
        #region Read Operations

        CApplicationCollection GetAllApplications();
        ArrayList GetApplicationProcesses(int idApplication);
        ArrayList GetProcessWorkflows(int idWfClass);
        ArrayList GetConstantDefinitions(int idApplication, int idProcess, int idWorkflow);
        ArrayList GetPolicies(CCredential credential, int idApplication, int idProcess, int idWorkflow);

        #endregion
    }
}
