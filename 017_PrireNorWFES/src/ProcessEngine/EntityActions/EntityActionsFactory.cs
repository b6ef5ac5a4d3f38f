/*
 * Maps each TypeEntityAction to the IEntityActions that carries it out. CreateCase is the only
 * action bound here.
 */
using System.Collections.Generic;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Web.Interfaces.ProcessEngine.Models;

namespace Prirenor.WFES.ProcessEngine.EntityActions
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntityActionsFactory : FactoryBase<TypeEntityAction, IEntityActions>, IEntityActionsFactory
    {
        public EntityActionsFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Each read returns a new dictionary. An action type not listed here has no implementation
        /// to resolve.
        /// </summary>
        protected override Dictionary<TypeEntityAction, TypeBinding<IEntityActions>> Types
        {
            get
            {
                return new Dictionary<TypeEntityAction, TypeBinding<IEntityActions>>
                {
                    {TypeEntityAction.CreateCase, Bind.To<LaunchCreateCase>()},
                };
            }
        }
    }
}
