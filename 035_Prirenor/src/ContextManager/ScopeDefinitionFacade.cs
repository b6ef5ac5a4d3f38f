using PrireNor.PAL;
using PrireNor.Web.Interfaces.ContextManager;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Gives the scope definitions of workflows and tasks (ScopeDA when it loads a scope; 085 for an
    /// item's definition). Written from the callers: the class was not in the tree, nor is where the
    /// definitions are stored. ASSUMED until that storage is known: a workflow's definition holds the
    /// workflow id and no items (MergeAttributes then adds nothing and the scope keeps its serialized
    /// values, as for a workflow id of 0), and no item definition is found.
    /// </summary>
    public class ScopeDefinitionFacade
    {
        public ScopeDefinition getCaseScopeDefinition(int idWorkflow)
        {
            ScopeDefinition definition = new ScopeDefinition();
            definition.setIdWorkflow(idWorkflow);
            return definition;
        }

        public ScopeDefinition getAutomaticScopeDefinition(int idWorkflow, int idTask)
        {
            return getCaseScopeDefinition(idWorkflow);
        }

        public static IScopeItemDefinition getScopeItemDefinition(int idScopeDefinition, string name)
        {
            return null;
        }
    }
}
