namespace PrireNor.Defs
{
    /// <summary>
    /// The numbers have gaps, so the values cannot be used as a contiguous index or range.
    /// </summary>
    public enum ETaskState
    {
        Expired = 1,
        ExpiresToday = 2,
        ExtendedExpired = 5,
        ExpiresInTheFuture = 7,
    }
}
