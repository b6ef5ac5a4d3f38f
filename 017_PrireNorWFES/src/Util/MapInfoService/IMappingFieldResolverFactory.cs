using Prirenor.Injection.Factories;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Resolves the field resolver of a ResolverType (MappingFieldResolverFactoryResolverTypeService).
    /// </summary>
    public interface IMappingFieldResolverFactory : IFactory<ResolverType, IMappingFieldResolver>
    {
    }
}
