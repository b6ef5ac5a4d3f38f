/*
 * Supplies the key-to-implementation map that the class attribute registers for
 * IVarContainerFactory, so asking that factory for a VarContainerType resolves the matching
 * IVarContainer.
 */
namespace Prirenor.AutoTesting.Scenario.Runner.VarContainer
{
    using Injection.Attributes;
    using Injection.MapFactory;
    using Injection.MapKeys;

    /// <summary>
    /// Variable container factory
    /// </summary>
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(VarContainerType), BaseType = typeof(IVarContainer), MapProviderType = typeof(IVarContainerFactory))]
    internal class VarContainerFactory : IKeyTypeMapping<VarContainerType, IVarContainer>
    {
        /// <summary>
        /// Binds configuration types and implementations
        /// </summary>
        /// <returns>Returns the KeyTypeMapping</returns>
        public KeyTypeMap<VarContainerType, IVarContainer> GetKeyTypeMapping()
        {
            var map = new KeyTypeMap<VarContainerType, IVarContainer>();
            // Only Default is bound, to VarContainer, so any other key has no entry in this map.
            map.Add<VarContainer>(VarContainerType.Default, Bind.To<VarContainer>());

            return map;
        }
    }
}
