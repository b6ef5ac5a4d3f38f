/*
 * Declares a named solver interface for user-property assignation rules that adds no members of
 * its own to IAssignationRuleRuleSolver.
 */
using PrireNor.WFES.ProcessEngine.Users;
using PrireNor.WFES.ProcessEngine.Settings;
using PrireNor.Web.Interfaces.BusinessRules;
using Prirenor.MD.BusinessEntities.ProcessExecution;
using PrireNor.Organization;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    interface IUserPropertyAssignationSolver : IAssignationRuleRuleSolver
    {
    }
}
