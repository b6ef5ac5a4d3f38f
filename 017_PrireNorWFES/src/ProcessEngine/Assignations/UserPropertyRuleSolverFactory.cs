/*
 * Maps each assignation rule type to the IUserPropertyRuleSolver class that computes that rule's
 * comparison value, and has the injector passed to the base create it.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.ProcessEngine.Assignations;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    /// <summary>
    /// Registered as the default implementation of IUserPropertyRuleSolverFactory with a
    /// lifetime-scoped lifetime.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class UserPropertyRuleSolverFactory : FactoryBase<AssignationRuleType, IUserPropertyRuleSolver>, IUserPropertyRuleSolverFactory
    {
        public UserPropertyRuleSolverFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Dictionary of Integration rule solvables
        /// </summary>
        protected override Dictionary<AssignationRuleType, TypeBinding<IUserPropertyRuleSolver>> Types
        {
            get
            {
                // A new dictionary is built on every read of Types. Only these five types are
                // mapped, and Expression, Expired and NotExpired all share ExpressionUserProperty.
                return new Dictionary<AssignationRuleType, TypeBinding<IUserPropertyRuleSolver>>
                {
                    { AssignationRuleType.Expression,   To<ExpressionUserProperty>() },
                    { AssignationRuleType.Expired,      To<ExpressionUserProperty>() },
                    { AssignationRuleType.NotExpired,   To<ExpressionUserProperty>() },
                    { AssignationRuleType.Value,        To<ValueUserProperty>() },
                    { AssignationRuleType.Variable,     To<DataBindingUserProperty>() },
                };
            }
        }
    }
}
