using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Entities;

namespace PrireNor.BL.Entity
{
    /// <summary>
    /// The executor of each entity action kind: a Create action (and an entity constructor) and an
    /// Update action both start a case of the process they reference, on the scope of the new or
    /// the existing instance.
    /// </summary>
    public class ActionExecutorFactory : FactoryBase<EnumEntityActionType, IActionExecutor>, IActionExecutorFactory
    {
        public ActionExecutorFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<EnumEntityActionType, Bind.TypeBinding<IActionExecutor>> Types
        {
            get
            {
                return new Dictionary<EnumEntityActionType, Bind.TypeBinding<IActionExecutor>>
                {
                    { EnumEntityActionType.Create, Bind.To<LaunchProcessActionExecutor>() },
                    { EnumEntityActionType.Update, Bind.To<LaunchProcessActionExecutor>() }
                };
            }
        }
    }
}
