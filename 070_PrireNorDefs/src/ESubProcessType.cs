namespace PrireNor.Defs
{
    /// <summary>
    /// None is three rather than zero, so a default zero value is not None.
    /// </summary>
    public enum ESubProcessType
    {
        Integrated = 1,
        StandAlone = 2,
        None = 3,
    }
}
