using System;

namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Null is a third state, separate from true and false.
    /// </summary>
    public interface IEntityActionForExistingEntity
    {
        /// <summary>
        /// Gets or sets the value to indicate if the entity provided exist
        /// </summary>
        Boolean? EntityExist { get; set; }
    }
}
