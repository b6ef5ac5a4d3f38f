/*
 * Sets tskScopeEnabled on the given task row to true. A row already enabled is left untouched, and
 * a null row throws NullReferenceException.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
namespace Prirenor.Metadata.Adapter.Process.Common
{


    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class ScopeDefMapper : IScopeDefMapper
    {
      public void GetScopeDefProperties(TaskRelational taskRelational){
        if(!taskRelational.tskScopeEnabled)
          taskRelational.tskScopeEnabled=true;
        }
    }
}
