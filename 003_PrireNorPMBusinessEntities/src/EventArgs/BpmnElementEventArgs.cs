using System;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Common;
    using System.Linq;

    /// <summary>
    /// Represents the event data for the event copy/paste/duplicate
    /// of a BPMN2.0 element
    /// </summary>
    [Serializable]
    public class BpmnElementEventArgs<T> : EventArgsBase where T : BaseElement
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public BpmnElementEventArgs()
        {

        }

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public BpmnElementEventArgs(T element)
        {
            // The element is held by reference; cloning the arguments copies the reference, not
            // the element.
            Element = element;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the element to provide information.
        /// </summary>
        /// <value>
        /// The element.
        /// </value>
        [Cloneable(CloneType.CopyReference)]
        public T Element { get; set; }
        #endregion

        #region Methods

        #region Dispose
        /// <summary>
        ///  Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">Indicate if it is executed from the dispose method</param>
        protected override void Dispose(bool disposing)
        {
            // Only the reference is cleared; the element itself is not disposed, since other
            // holders may still use it.
            base.Dispose(disposing);
            if (disposing)
            {
                this.Element = null;
            }
        }
        #endregion
        #endregion
    }
}
