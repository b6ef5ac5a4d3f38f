/*
 * Event-data classes that each wrap one value for handlers to read: a task type, gateway type,
 * activity type, loop type or shape. The value normally comes in through the constructor, and
 * every class also lets it be replaced later through a settable property. The loop-type and shape
 * classes also have parameterless constructors, which leave the value at its type's default until
 * the property is assigned. The activity-type class exposes its value under the property name
 * SubProcessType.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Shapes20;

namespace PrireNor.PM.UI.Logic
{
    public class TaskTypeEventArgs : EventArgs
    {
        private TaskType taskType;

        public TaskTypeEventArgs(TaskType taskType)
        {
            this.taskType = taskType;
        }

        public TaskType TaskType
        {
            get { return taskType; }
            set { taskType = value; }
        }

    }

    public class GatewayTypeEventArgs : EventArgs
    {
        private GatewayType gatewayType;

        public GatewayTypeEventArgs(GatewayType gatewayType)
        {
            this.gatewayType = gatewayType;
        }

        public GatewayType GatewayType
        {
            get { return gatewayType; }
            set { gatewayType = value; }
        }

    }

    public class ActivityTypeEventArgs : EventArgs
    {
        private ActivityType _activityType;

        public ActivityTypeEventArgs(ActivityType activityType)
        {
            this._activityType = activityType;
        }

        /// <summary>
        /// Reads and writes the same field the constructor fills with the activity type.
        /// </summary>
        public ActivityType SubProcessType
        {
            get { return _activityType; }
            set { _activityType = value; }
        }
    }

    public class LoopTypeEventArgs : EventArgs
    {
        private LoopType loopType;

        /// <summary>
        /// Leaves loopType at its default value; callers set LoopType afterwards.
        /// </summary>
        public LoopTypeEventArgs()
        {
        }

        public LoopTypeEventArgs(LoopType loopType)
        {
            this.loopType = loopType;
        }

        public LoopType LoopType
        {
            get { return loopType; }
            set { loopType = value; }
        }
    }
    public class ShapeEventArgs : EventArgs
    {
        private BaseShape shape;

        /// <summary>
        /// Leaves shape at its default value; callers set Shape afterwards.
        /// </summary>
        public ShapeEventArgs()
        {
        }

        public ShapeEventArgs(BaseShape shape)
        {
            this.shape = shape;
        }

        public BaseShape Shape
        {
            get { return shape; }
            set { shape = value; }
        }
    }
}
