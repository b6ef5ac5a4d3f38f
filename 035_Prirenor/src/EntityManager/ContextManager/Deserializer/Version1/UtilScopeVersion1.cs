/*
 * Implements the version 1 persistence calls by forwarding to static ScopeDA methods; the
 * attribute registers it as the default IUtilScopeVersion1 with a transient lifetime.
 */
using Prirenor.Injection.Attributes;
using LifetimeScopeType = Prirenor.Injection.Attributes.LifetimeScopeType;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version1
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class UtilScopeVersion1 : IUtilScopeVersion1
    {
        public void SaveBackup(long idScope, sbyte[] data)
        {
            // The id is narrowed with Convert.ToInt32, which throws OverflowException for ids
            // beyond int range.
            PrireNor.ContextManager.ScopeDA.saveBackup(System.Convert.ToInt32(idScope), data);
        }

        public void PersistUpdateScope(long idScope, PrireNor.PAL.IScopeable obj)
        {
            // The cast requires obj to be a GenericScope; any other IScopeable throws
            // InvalidCastException.
            PrireNor.ContextManager.ScopeDA.persistScope(idScope, (PrireNor.ContextManager.GenericScope)obj);
        }
    }
}
