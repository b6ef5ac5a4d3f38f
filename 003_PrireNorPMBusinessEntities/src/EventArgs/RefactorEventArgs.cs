using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Refactor event arguments.
    /// </summary>
    [Serializable]
    public class RefactorEventArgs : BaseElementEventArgs
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RefactorEventArgs()
        {
        }

        /// <summary>
        /// Constructor with command name.
        /// </summary>
        /// <param name="commandName">Command name performed</param>
        public RefactorEventArgs(String commandName)
            : base(commandName)
        {
            // This constructor creates an empty list, while the parameterless one leaves Elements
            // null.
            Elements = new List<GraphicalElementBase>();
        }

        /// <summary>
        /// Constructor with command name, diagram identifier, 
        /// refactor type and elements to refactor.
        /// </summary>
        /// <param name="commandName">Command name performed</param>
        /// <param name="diagramId">Diagram identifier</param>
        /// <param name="type">Refactor type</param>
        /// <param name="elements">Elements to refactor</param>
        public RefactorEventArgs(String commandName, Guid diagramId, RefactorType type, List<GraphicalElementBase> elements)
            : base(commandName, diagramId)
        {
            // Type is assigned before the list is filled; the base constructor has already stored
            // the command name and diagram id.
            Type = type;

            // The caller's list is copied, so later changes to it do not affect this event; a null
            // list throws ArgumentNullException from AddRange.
            Elements = new List<GraphicalElementBase>();
            Elements.AddRange(elements);
        }

        /// <summary>
        /// Constructor with command name, diagram identifier, 
        /// refactor type and elements to refactor.
        /// </summary>
        /// <param name="commandName">Command name performed</param>
        /// <param name="diagramId">Diagram identifier</param>
        /// <param name="subProcessId">Sub-Process Identifier</param>
        /// <param name="type">Refactor type</param>
        /// <param name="elements">Elements to refactor</param>
        public RefactorEventArgs(String commandName, Guid diagramId, Guid subProcessId, RefactorType type, List<GraphicalElementBase> elements)
            : base(commandName, diagramId, subProcessId)
        {
            Type = type;

            // The copy rule matches the other constructor: the caller's list is not kept.
            Elements = new List<GraphicalElementBase>();
            Elements.AddRange(elements);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the refactor type.
        /// </summary>
        public RefactorType Type { get; set;  }

        /// <summary>
        /// Gets the elements to rafactor.
        /// </summary>
        public List<GraphicalElementBase> Elements { get; private set; }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing">Whether it's a user initiated dispose</param>
        protected override void Dispose(Boolean disposing)
        {
            // Base cleanup runs first, then the list is cleared and set to null, so Elements is
            // null after Dispose.
            base.Dispose(disposing);

            if (disposing)
            {
                // Elements can already be null here, from the parameterless constructor or an
                // earlier Dispose.
                if (this.Elements != null)
                {
                    this.Elements.Clear();
                    this.Elements = null;
                }
            }
        }

        #endregion
    }
}
