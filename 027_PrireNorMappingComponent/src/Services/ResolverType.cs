/*
 * Three resolver kinds, ModelResolver, LiteralResolver or None; the default value is
 * ModelResolver.
 */
namespace PrireNor.MappingComponent.Services
{
    public enum ResolverType
    {
        ModelResolver,
        LiteralResolver,
        None
    }
}
