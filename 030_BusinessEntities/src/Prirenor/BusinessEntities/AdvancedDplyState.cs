using System;

namespace PrireNor.BusinessEntities
{
    /// <summary>
    /// Tell if a record has been applied or actived in AccessForm table
    /// </summary>
    [Flags]
    public enum AdvancedDplyState
    {
        /// <summary>
        /// Not
        /// </summary>
        None = 0,
        /// <summary>
        /// Has been applied
        /// </summary>
        Applied = 1,
        /// <summary>
        /// Has been actived
        /// </summary>
        Actived = 2        
    }
}
