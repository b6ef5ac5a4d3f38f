namespace Prirenor.MD.BusinessEntities.Entities
{
    /// <summary>
    /// Holds the Jit entity type
    /// </summary>
    public enum EntityType
    { 
        /// <summary>
        /// Application entity
        /// </summary>
        Application = 0,
        
        /// <summary>
        /// Master entity
        /// </summary>
        Master = 1,
        
        /// <summary>
        /// Parameter entity
        /// </summary>
        Parameter = 2,
        
        /// <summary>
        /// System entity
        /// </summary>
        System = 3 
    }
}
