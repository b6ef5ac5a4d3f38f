/*
 * Pairs a work item with a count of tokens still to be subtracted from its multi-instance count.
 */
namespace PrireNor.WFES
{
    public class CMultiInstanceDecrement
    {
        public CWorkItem Workitem;
        public int NumberOfTokensToDecrement;

        public CMultiInstanceDecrement()
        {
        }
    }
}
