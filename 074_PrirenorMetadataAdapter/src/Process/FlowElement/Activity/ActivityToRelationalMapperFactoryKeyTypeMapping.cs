/*
 * Picks the mapper for an activity by a string key through FactoryBase, and is registered as a
 * singleton. User and Manual share the mapper with runtime properties, and Send and Receive share
 * the one without. Service and Script each have their own mapper.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ActivityToRelationalMapperFactoryKeyTypeMapping : FactoryBase<string, IActivityJsonObjectToRelationalMapper>, IActivityToRelationalMapperFactory
    {
        public ActivityToRelationalMapperFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<string, Bind.TypeBinding<IActivityJsonObjectToRelationalMapper>> Types
        {
            get
            {
                // A new dictionary is built on each read of Types. Its keys are case-sensitive, so
                // a key that is not listed, such as "user" in lower case, has no binding here.
                return new Dictionary<string, Bind.TypeBinding<IActivityJsonObjectToRelationalMapper>>
                {
                    { "User", Bind.To<ActivityWithRuntimePropertiesToRelationalMapper>() },
                    { "Service", Bind.To<ServiceActivityRuntimePropertiesToRelationalMapper>() },
                    { "Send", Bind.To<ActivityWithoutRuntimePropertiesToRelationalMapper>() },
                    { "Script", Bind.To<ScriptActivityRuntimePropertiesToRelationalMapper>() },
                    { "Receive", Bind.To<ActivityWithoutRuntimePropertiesToRelationalMapper>() },
                    { "Manual", Bind.To<ActivityWithRuntimePropertiesToRelationalMapper>() }
                };
            }
        }
    }
}
