/*
 * Maps each assignment rule type to the solver class that handles it, for the injection-based
 * factory base to create. AdHoc and User rules both go to AdHocAssignationSolver, which treats
 * them differently: the collaboration owner or creator for AdHoc, listed users and groups for
 * User. Stakeholder has its own solver. The remaining five types share
 * UserPropertyAssignationSolver.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.ProcessEngine.Assignations;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class AssignationRuleManagerFactory : FactoryBase<AssignationRuleType, IAssignationRuleRuleSolver>,
        IAssignationRuleManagerFactory
    {
        public AssignationRuleManagerFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<AssignationRuleType, TypeBinding<IAssignationRuleRuleSolver>> Types
        {
            get
            {
                // A new dictionary is built on every read of Types; a rule type missing from it
                // has no solver here.
                return new Dictionary<AssignationRuleType, TypeBinding<IAssignationRuleRuleSolver>>()
                {
                    {AssignationRuleType.Stakeholder, To<StakeholderAssignationSolver>()},
                    {AssignationRuleType.AdHoc, To<AdHocAssignationSolver>()},
                    {AssignationRuleType.UserProperty, To<UserPropertyAssignationSolver>()},
                    {AssignationRuleType.SupervisorQuery, To<UserPropertyAssignationSolver>()},
                    {AssignationRuleType.User, To<AdHocAssignationSolver>()},
                    {AssignationRuleType.Query, To<UserPropertyAssignationSolver>()},
                    {AssignationRuleType.Group, To<UserPropertyAssignationSolver>()},
                    {AssignationRuleType.GroupQuery, To<UserPropertyAssignationSolver>() }
                };
            }
        }
    }
}
