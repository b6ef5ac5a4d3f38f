using System;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.ContextManager;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Gives the scope definitions of workflows and tasks (ScopeDA when it loads a scope; 085 for an
    /// item's definition). The definitions are
    /// those ScopeDA reads from BAScopeDef/BAScopeItemDef (with a workflow's process variables).
    /// </summary>
    public class ScopeDefinitionFacade
    {
        public ScopeDefinition getCaseScopeDefinition(int idWorkflow)
        {
            return ScopeDA.getCaseScopeDefinition(idWorkflow);
        }

        public ScopeDefinition getAutomaticScopeDefinition(int idWorkflow, int idTask)
        {
            return ScopeDA.getAutomaticScopeDefinition(idWorkflow, idTask);
        }

        /// <summary>
        /// The item of a scope definition by name (case ignored, as a scope looks its items up), or null.
        /// </summary>
        public static IScopeItemDefinition getScopeItemDefinition(int idScopeDefinition, string name)
        {
            foreach (ScopeItemDefinition item in ScopeDA.getScopeItemDefinitions(idScopeDefinition))
            {
                if (string.Equals(item.getName(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
