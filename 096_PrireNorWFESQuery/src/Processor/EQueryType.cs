/*
 * Query kinds: cases, several case variants, and work items.
 */
namespace PrireNor.WFES.Query.Processor
{
    internal enum EQueryType
    {
        CASES,
        WPCASES,
        ANALYSISCASES,
        NEWANALYSISCASES,
        WORKITEMS
    }
}
