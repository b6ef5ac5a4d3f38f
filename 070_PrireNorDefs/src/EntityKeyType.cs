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
        Integer = 5,
        // Key kinds the entity manager (035) also names.
        Guid = 6,
        Multiple = 7,
        SingleRecord = 8,
        ExternalFields = 9,
        KeyGenerator = 10,
        SurrogateKey = 11,
        SurrogateKeyInCompositeKeyTable = 12,
        NoSurrogateOrCompositeKey = 13,
        PrimaryKeyStub = 14,
        PrimaryKeyStubBased = 15,
        CompositeReplicated = 16,
        Manual = 17,
        StoreProcedure = 18,
        ExternalStoreProcedure = 19,
        Date = 20,
        Time = 21,
        NOT_SHOWN = 22,
        // Key kinds the query engine (096) joins on
        EntityKey = 23,
        NoEntityKey = 24,
        // The legacy forms renderer (049) names these
        tpdSearchKeys = 25
    }
}
