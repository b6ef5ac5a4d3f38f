using System;

namespace PrireNor.PAL
{
    /// <summary>
    /// Creates, finds and drops scopes; resolved through ScopeManagerServiceLocator. The members
    /// are the ones its callers use.
    /// </summary>
    public interface IScopeManager
    {
        IScopeable getScope(long idScope);

        bool existScope(long idScope);

        IScopeable getCaseScope(int idCase);

        IScopeable createMetadataScope(Guid entity);

        IScopeable createAdminScope(Guid entity, long? surrogateKey);

        void dropScope(IScopeable scope);

        void removeScope(IScopeable scope);

        void persistScopesInUse();
    }
}
