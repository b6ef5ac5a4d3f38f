namespace PrireNor.Web.Interfaces.QueryEngine.Model
{
    /// <summary>
    /// Where the wildcard of a Contains filter goes (CQueryParam.WildcardPosition; the numbers are
    /// those CWorkItemQueryDA reads).
    /// </summary>
    public static class WildcardPosition
    {
        /// <summary>A leading %: "ends with".</summary>
        public const int Initial = 0;

        /// <summary>A trailing %: "starts with".</summary>
        public const int Ending = 1;

        /// <summary>Both: "contains".</summary>
        public const int Both = 2;
    }
}
