using System;
using PrireNor.Web.Interfaces.ContextManager;

namespace PrireNor.PAL
{
    /// <summary>
    /// A unit of work over case or admin data: navigated by xpath, committed or rolled back as a
    /// whole. The members are the ones the scopes implement.
    /// </summary>
    public interface IScopeable : IXPathable, IPropertyNavigator
    {
        long Id { get; }

        IScopeable ParentScope { get; }

        EScopeType ScopeType { get; }

        int IdCase { get; }

        IScopeDefinition Definition { get; }

        IBaseEntity getBaseEntity(bool throwOnError = true);

        IScopeItemDefinition getItemDefinition(string name);

        void checkPoint();

        void commit();

        void commitData();

        void Persist();

        void RollBack();

        void RollBackAll();

        void RollBackAllCheckpoints();

        void RollBackAllActions();

        void ExecuteWithoutPV(Action action);

        void useInMemoryHistoryLog();
    }
}
