/*
 * Sort settings; QueryParser applies them only when SortOrder is above zero.
 */
namespace PrireNor.WFES.Query.Engine
{
    internal class SortConfiguration
    {
        public int SortOrder;
        public bool SortAscending;
    }
}
