using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Represents a NoneTask instance in a BPMN diagram
    /// </summary>
    [Serializable]
    public class NoneTask : Task, Common.ICopiable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NoneTask"/> class.
        /// </summary>
        public NoneTask() : base() { }
        #endregion

        #region Abstract property overriding        
        /// <summary>
        /// Gets the element type.
        /// </summary>
        /// <value>The element type.</value>
        public override ElementType ElementType
        {
            get { return ElementType.NoneTask; }
        }

        /// <summary>
        /// Gets the type of the task.
        /// </summary>
        /// <value>The type of the task.</value>
        public override TaskType TaskType
        {
            get { return TaskType.None; }
        }

        #endregion

        #region ICopiable Members

        /// <summary>
        /// Copies the specified obj.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public override void CopyFrom(object obj)
        {
            // Nothing is added to the base copy. This override exists so that later NoneTask
            // fields have a place to be copied.
            base.CopyFrom(obj);
        }

        /// <summary>
        /// Clones this instance of the object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Clone must create a NoneTask and not a base instance, so that ElementType and
            // TaskType report NoneTask and None on the copy.
            var clon = new NoneTask();
            clon.CopyFrom(this);
            return clon;
        }

        #endregion
    }
}
