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
        CaseInfo = 6
    }
}
