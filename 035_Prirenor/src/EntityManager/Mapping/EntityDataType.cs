namespace PrireNor.EntityManager.Mapping
{
    /// <summary>
    /// Kinds of entity and attribute used in mapping; the numeric values are fixed and must not be
    /// renumbered.
    /// </summary>
    public enum EntityDataType
    {

        None = 0,

        /// <summary>
        /// Application entity
        /// </summary>
        ApplicationEntity = 1,
        MasterEntity = 2,
        ParameterEntity = 3,

        Fact = 4,

        /// <summary>
        /// Attribute
        /// </summary>
        Attribute = 5,
        BoolAttribute = 6,
        CurrencyAttribute = 7,
        DateAttribute = 8,
        FileAttribute = 9,
        FloatAttribute = 10,

        /// <summary>
        /// File name
        /// </summary>
        FileName = 11,

        /// <summary>
        /// File content
        /// </summary>
        FileData = 12,

        LetterAttribute = 13,
        NumberAttribute = 14,
        StringAttribute = 15,
        ImageAttribute = 16,

        /// <summary>
        /// System entity
        /// </summary>
        SystemEntity = 17,

        //Guarda el id de la entidad referenciada por la entidad de StakeHolder
        StakeHolderEntity = 18
    }
}
