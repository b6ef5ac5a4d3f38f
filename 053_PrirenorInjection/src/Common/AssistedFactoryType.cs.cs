/*
 * Marks which of the four info shapes an attribute instance carries.
 */
namespace Prirenor.Injection.Common
{
    public enum AssistedFactoryType
    {
        ConcreteFactory,
        BaseFactoryData,
        AnnotatedClassInterfaceFactoryData,
        AnnotatedInstanceInterfaceFactoryData,
    }
}
