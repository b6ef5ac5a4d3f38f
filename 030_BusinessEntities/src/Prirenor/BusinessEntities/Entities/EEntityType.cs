namespace PrireNor.BusinessEntities.Entities
{
    /// <summary>
    /// Kind of entity (an entity's entType column). CASE is the application (case) entity, the
    /// same stored number as the Application entity type.
    /// </summary>
    public enum EEntityType
    {
        CASE = 0,
        // Appended for 042 (work-portal query form list): Master is the entType code of master entities (077/114 EntityType);
        // the number of Abstract is not from the tree.
        Master = 1,
        Abstract = 100
    }
}
