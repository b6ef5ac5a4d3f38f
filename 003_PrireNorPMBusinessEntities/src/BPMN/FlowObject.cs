namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// FlowObject class
    /// </summary>
    [Serializable]
    public abstract class FlowObject : GraphicalElement
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowObject"/> class.
        /// </summary>
        protected FlowObject()
        {
            Assignments = new List<Assignment>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the assignment .
        /// </summary>
        /// <value>The assignment .</value>
        public List<Assignment> Assignments { get; private set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public string State { get; set; }

        /// <summary>
        /// Gets the type of the flow object.
        /// </summary>
        /// <value>The type of the flow object.</value>
        public abstract FlowObjectType FlowObjectType {get;}
        #endregion

        #region Miembros de ICopiable
        /// <summary>
        /// Copies values form the instance specified.
        /// </summary>
        /// <param name="obj">The instance with the values to copy.</param>
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            FlowObject flowObject = obj as FlowObject;
            if (flowObject != null)
            {
                // Clears before refilling, so copying does not append to the assignments already
                // present; each one is cloned.
                Assignments.Clear();
                foreach (Assignment assignment in flowObject.Assignments)
                {
                    Assignments.Add((Assignment)assignment.Clone());
                }
            }
        }
        #endregion
    }
}
