using PrireNor.WFES.Query.Processor;

namespace PrireNor.WFES.Query.Facade
{
    public class CaseQueryDefinition : QueryDefinition
    {
    }
}
