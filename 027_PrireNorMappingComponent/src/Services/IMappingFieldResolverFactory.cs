using Prirenor.Injection.Factories;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    /// <summary>
    /// Resolves the field resolver of a ResolverType (MappingFieldResolverFactoryResolverTypeService).
    /// </summary>
    public interface IMappingFieldResolverFactory : IFactory<ResolverType, IMappingFieldResolver>
    {
    }
}
