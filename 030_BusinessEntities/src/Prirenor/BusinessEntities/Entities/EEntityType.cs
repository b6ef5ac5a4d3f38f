namespace PrireNor.BusinessEntities.Entities
{
    /// <summary>
    /// Kind of entity (an entity's entType column). CASE is the application (case) entity, the
    /// same stored number as the Application entity type.
    /// </summary>
    public enum EEntityType
    {
        CASE = 0
    }
}
