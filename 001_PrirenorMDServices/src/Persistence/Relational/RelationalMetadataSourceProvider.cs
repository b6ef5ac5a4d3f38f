/*
 * Hands the relational metadata source provider to the Initializer base class, which supplies the
 * IRelationalInitializer behaviour; the internal constructor limits direct construction to this
 * assembly.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Initialization;

namespace Prirenor.MD.Services.Persistence.Relational
{
    /// <summary>
    /// Initializes the relational objects from internal objects (catalogue)
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class RelationalMetadataSourceProvider : Initializer, IRelationalInitializer
    {
        internal RelationalMetadataSourceProvider(IRelationalMetadataSourceProvider relationalProvider)
            : base(relationalProvider)
        {
        }
    }
}
