namespace PrireNor.Defs
{
    /// <summary>
    /// Starts at one, so a default zero value is not a defined key type.
    /// </summary>
    public enum EntityKeyType
    {
        Identity = 1,
        BigInt = 2,
        String = 3,
        Composite = 4,
        Integer = 5
    }
}
