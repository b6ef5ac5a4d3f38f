namespace Prirenor.Interfaces.Entities
{
    /// <summary>
    /// Entity type enum. For all applications, the application entities will be referenced as ApplicationData. If a criteria
    /// to query entities is applied where a list of entity types is present inspect the code because application entities could
    /// not be included. 
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// Application entity is an entity that is defined in the Web SDK
        /// </summary>
        Application = 0,
        /// <summary>
        /// Master entity is an entity that is created by the administrator
        /// </summary>
        Master = 1,
        /// <summary>
        /// Parameter entity is an entity that is created like a lookup entity
        /// </summary>
        Parameter = 2,
        /// <summary>
        /// System entity
        /// </summary>
        System = 3,
        /// <summary>
        /// StakeHolder entity
        /// </summary>
        StakeHolder = 4,

        /// <summary>
        /// Adhoc entity
        /// </summary>
        Adhoc = 5,

        /// <summary>
        /// Case Info entity
        /// </summary>
        CaseInfo = 6,
        // Kinds 035 (the entity manager) names that this enum lacked.
        Auxiliary = 100,
        Device = 101,
        Mirror = 102,
        Remote = 103,
        Local = 104,
        Group = 105,
        Port = 106,
        SuperTypeParent = 107,
        SuperTypeChild = 108,
        Collection = 109,
        entityType_List = 110,
        EntityFormType = 111,
        AuxiliaryClass = 112,
        Variable = 113,
        PrirenorAutomaticGeneration = 114,
        Entity = 115,
        BAUser = 116,
        BAStage = 117,
        Attribute = 118,
        ExtendedParent = 119,
        Dynamic = 120,
        Detail = 121,
        External = 122,
        Solution = 123,
        Workflow = 124,
        Files = 125,
        CATALOG = 126,
        LETTER = 127,
        NORMAL = 128,
        Composite = 129,
        PrireNorTable = 130,
        // Entity kinds the query engine (096) tests
        Horizontal = 131,
        Shadow = 132,
        Record = 133,
        PropertyValues = 134,
        Task = 135,
        Action = 136,
        // Entity kinds 017 tests (an entity with no table, the process entity, runtime relations)
        NotTableEntity = 137,
        Process = 138,
        RutimeRelations = 139,
        // 049, the legacy forms renderer, names them
        BA_LIST_SINGLE_ENTITY = 140,
        MASTER_DETAIL = 141,
        Notification = 142,
        PropertyXAttribute = 143,
        SPLIT = 144,
        StatusEntityType = 145,
        VersionsInstances = 146,
        // Entity kinds the web services (072) test
        View = 147,
        AttributeSetEntity = 148,
        Medular = 149
    }
}
