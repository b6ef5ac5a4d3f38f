namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using ActivityType = PrireNor.PM.BusinessEntities.BPMN20.ActivityType;

    /// <summary>
    /// Task class
    /// </summary>
    [Serializable]
    public abstract class Task : Activity
    {
         
        /// <summary>
        /// Gets the type of the activity.
        /// </summary>
        /// <value>The type of the activity.</value>
        public override ActivityType ActivityType
        {
            get
            {
                // Every Task reports the activity type Task; subclasses only supply TaskType.
                return ActivityType.Task;
            }
        }

        /// <summary>
        /// Gets the type of the task.
        /// </summary>
        /// <value>The type of the task.</value>
        public abstract TaskType TaskType { get; }
    } 
}
