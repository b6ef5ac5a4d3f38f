/*
 * Maps each email execution action kind to the class that carries it out, so the action factory
 * can resolve it through the dependency injector. Only DoNextOnWfCase is bound, and it resolves to
 * DoNextOnWfCaseAction.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.Web.Interfaces.Integration.Messaging;
using System.Collections.Generic;


namespace PrireNor.Interop.EmailServices.EmailActions
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ActionsFactoryMapService : FactoryBase<EmailExecutionActions, IEmailExecutionAction>, IEmailExecutionActionsFactory
    {
        public ActionsFactoryMapService(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read, and only the keys listed here have a binding.
        /// </summary>
        protected override Dictionary<EmailExecutionActions, Bind.TypeBinding<IEmailExecutionAction>> Types
        {
            get
            {
                return new Dictionary<EmailExecutionActions, Bind.TypeBinding<IEmailExecutionAction>>()
                {
                    {EmailExecutionActions.DoNextOnWfCase, Bind.To<DoNextOnWfCaseAction>()},
                };
            }
        }
    }
}
