using PrireNor.WFES.Query.Processor;
using PrireNor.Defs.SmartInbox;

namespace PrireNor.WFES.Query.Facade
{
    public class CaseQueryDefinition : QueryDefinition
    {
        /// <summary>
        /// The smart folder whose columns and filters the case query applies (handed on to CCasesQueryProcessor).
        /// </summary>
        public SmartInboxInfo SmartInboxInfo { get; set; }
    }
}
