using System;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the possible values of the Loop Type property.
    /// </summary>
    public enum LoopType
    {
        /// <summary>
        /// Just one pass through of the task.
        /// </summary>
        None,
        /// <summary>
        /// Standard.
        /// </summary>
        Standard,
        /// <summary>
        /// One pass for each instance.
        /// </summary>
        MultiInstance
    }
}
