namespace PrireNor.BusinessEntities.Entities
{
    /// <summary>
    /// Kind of entity (an entity's entType column). CASE is the application (case) entity, the
    /// same stored number as the Application entity type.
    /// </summary>
    public enum EEntityType
    {
        CASE = 0,
        // Master is the entType code of master entities (077/114 EntityType); the work-portal query form list (042) uses it.
        Master = 1,
        Abstract = 100
    }
}
