using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Service task with message references, an implementation and modeler settings. CopyFrom
    /// copies every field and Clone builds on it, so a new field must be added to CopyFrom or
    /// clones will lose it.
    /// </summary>
    [Serializable]
    public class ServiceTask : Task, Common.ICopiable
    {
        private Message inMessageRef;
        private Message outMessageRef;
        private Implementation implementation;

        /// <summary>
        /// Nullable settings start as null, meaning "not set". Priority is a plain int and defaults
        /// to 0, so an unset priority cannot be told apart from an explicit 0.
        /// </summary>
        private int? _baCost = null;
        private int _baPriority = 0;
        private bool? _baIsAsynchronous = null;
        private int? _baRetries = null;
        private int? _baRetryInterval = null;
        private bool? _baShowFeedback = null;
        private int? _baTimeout = null;

        #region Properties

        #region BOProperties
        /// <summary>
        /// Custom cost for task in time units (seconds)
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BACost
        {
            get { return _baCost; }
            set { _baCost = value; }
        }

        /// <summary>
        /// Custom priority for task
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAPriority
        {
            get { return _baPriority; }
            set { _baPriority = value; }
        }

        /// <summary>
        /// Determines if the task is asynchronous
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool? BAIsAsynchronous
        {
            get { return _baIsAsynchronous; }
            set { _baIsAsynchronous = value; }
        }

        #region For Automatic Service Task

        /// <summary>
        /// Amount of retries for connection while the task is executing
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BARetries
        {
            get { return _baRetries; }
            set { _baRetries = value; }
        }

        /// <summary>
        /// Interval between retries for connection while the task is executing
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BARetryInterval
        {
            get { return _baRetryInterval; }
            set { _baRetryInterval = value; }
        }

        /// <summary>
        /// Determines if feedback is shown
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool? BAShowFeedback
        {
            get { return _baShowFeedback; }
            set { _baShowFeedback = value; }
        }

        /// <summary>
        /// Amount of time for the task timeout
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BATimeout
        {
            get { return _baTimeout; }
            set { _baTimeout = value; }
        }

        #endregion

        #endregion

        #endregion

        #region Constructors

        public ServiceTask() : base() { }

        #endregion

        #region Abstract property overriding
        
        /// <summary>
        /// Gets the element type.
        /// </summary>
        /// <value>The element type.</value>
        public override ElementType ElementType
        {
            get { return ElementType.ServiceTask; }
        }

        /// <summary>
        /// Gets the type of the task.
        /// </summary>
        /// <value>The type of the task.</value>
        public override TaskType TaskType
        {
            get { return TaskType.Service; }
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Message and implementation references are shared by CopyFrom, not cloned, so a clone and
        /// its source point at the same objects.
        /// </summary>
        public Message InMessageRef
        {
            get { return inMessageRef; }
            set { inMessageRef = value; }
        }

        public Message OutMessageRef
        {
            get { return outMessageRef; }
            set { outMessageRef = value; }
        }

        public Implementation Implementation
        {
            get { return implementation; }
            set { implementation = value; }
        }
        #endregion

        #region ICopiable Members

        /// <summary>
        /// Copies the specified obj.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public override void CopyFrom(object obj)
        {
            // The base copy runs first so the shared Task state is in place before the
            // service-specific fields. It also runs when obj is not a ServiceTask, and then only
            // base data is copied.
            base.CopyFrom(obj);
            var serviceTask = obj as ServiceTask;
            // Any other type, or null, is skipped here so that copying between different task
            // kinds keeps the common data only.
            if (serviceTask != null)
            {
                inMessageRef = serviceTask.inMessageRef;
                outMessageRef = serviceTask.outMessageRef;
                implementation = serviceTask.implementation;

                // The modeler settings are value types, so assigning them gives independent
                // copies. A null stays null.
                _baCost = serviceTask._baCost;
                _baPriority = serviceTask._baPriority;
                _baIsAsynchronous = serviceTask._baIsAsynchronous;
                _baRetries = serviceTask._baRetries;
                _baRetryInterval = serviceTask._baRetryInterval;
                _baShowFeedback = serviceTask._baShowFeedback;
                _baTimeout = serviceTask._baTimeout;
            }
        }

        /// <summary>
        /// Clones this instance of the object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Clone goes through CopyFrom, so the clone holds exactly what CopyFrom copies.
            var clon = new ServiceTask();
            clon.CopyFrom(this);
            return clon;
        }

        #endregion
    }
}
