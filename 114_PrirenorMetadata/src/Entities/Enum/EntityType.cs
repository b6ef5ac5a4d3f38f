namespace Prirenor.Metadata.Entities.Enum
{
    /// <summary>
    /// Kind of an entity. The adapter stores (short)value as entType, so the first five numbers are
    /// the stored entType codes (Application 0, Master 1, Parameter 2, System 3, StakeHolder 4, as
    /// 077's EntityType).
    /// </summary>
    public enum EntityType
    {
        Application = 0,
        Master = 1,
        Parametric = 2,
        System = 3,
        Stackholder = 4,
        Enum = 101,
        User = 102,
        SystemEntity = 103,
        AbstractSubSetEntity = 104,
        ExpressionalEntity = 105,
        InternalTable = 106,
        ParameterContent = 107,
        ParameterTranslations = 108,

        // Older names the adapter's EntityMapper still reads (ETYPE001/ETYPE1ToN are stored as COLLECTION).
        ETYPE001 = 109,
        ETYPE1ToN = 110,
        COLLECTION = 111,
        FOLDER = 112
    }
}
