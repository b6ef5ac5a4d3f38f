using PrireNor.Defs;

namespace PrireNor.WFES
{
    /// <summary>
    /// WFManager factory, for create an interface to interact to  workflow
    /// </summary>
    public class CWFManagerFactory
    {

        /// <summary>
        /// Private constructor: the factory is only used through its static method.
        /// </summary>
        private CWFManagerFactory()
        { 

        }
        /// <summary>
        /// create a interface to interact to the workflow. 
        /// </summary>
        /// <param name="wfManType">manager type</param>
        /// <returns>type IWFManager<BR>
        ///     CWorkflowManager if you ask for Normal mode manager<BR>
        ///     null for any other type
        /// </returns>
        public static IWFManager createWorkflowManager(EWFManagerType wfManType) {

            // Only NORMAL yields a manager, and it is the shared CWorkflowManager.WfManager
            // instance rather than a new one; every other type returns null, so callers must check
            // for null.
            switch (wfManType) { 
                case EWFManagerType.PrireNor:
                    return CWorkflowManager.WfManager;
                case EWFManagerType.FORMULATOR:
                    return null;
                case EWFManagerType.SIMULATOR:
                    return null;
                default:
                    return null;
            }
            
        }
    }
}
