/*
 * Registers this library's services with the injection binder. It registers a serializer factory
 * taken once from the shared manager as a single instance and FunctionManager as a lifetime-scoped
 * IFunctionManager. It then registers the default implementations found in this assembly under
 * this module's namespace.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Interfaces.Rules;
namespace Prirenor.MD.BusinessLogic
{
    public class MetadataBusinessLogicModule : IModule
    {
        public void Configure(IBinder binder)
        {
            ISerializerFactory serializerFactory = SerializerFactoryManager.Instance.GetSerializerFactory(0);

            binder.RegisterInstance<ISerializerFactory>(serializerFactory);
            binder.RegisterType<IFunctionManager, BusinessRules.BusinessPolicies.FunctionManager>(LifetimeScopeType.LifetimeScoped);
            binder.RegisterDefaultInterfaceImplementations(System.Reflection.Assembly.GetAssembly(typeof(MetadataBusinessLogicModule)), typeof(MetadataBusinessLogicModule).Namespace);
        }
    }
}
