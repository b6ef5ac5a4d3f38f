/*
 * Carries event data for a diagram, held by DiagramEventArgs, together with a list of related
 * diagrams. Clone goes through the copy constructor, and CopyFrom carries the list across. The
 * list is shared between copies, not duplicated.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.EventArgs{
	/// <summary>
	/// This derive from DiagramEventArgs however it has one list of the diagrams
	/// </summary>    
	public class DiagramListEventArgs : DiagramEventArgs
	{
        #region Class Members;
        List<BusinessProcessDiagram> diagramList;
        #endregion

        #region Class constructor
        public DiagramListEventArgs() : base()
        { }

        public DiagramListEventArgs(BusinessProcessDiagram diagram) : base(diagram) { }

        public DiagramListEventArgs(BusinessProcessDiagram diagram, List<BusinessProcessDiagram> diagramList) : base(diagram)
        {
            this.diagramList = diagramList;
        }

        /// <summary>
        /// The body is empty; copying is left to the base constructor, and CopyFrom below adds the
        /// list.
        /// </summary>
        public DiagramListEventArgs(DiagramListEventArgs prototype) : base (prototype)
        { }
        #endregion

        #region Class Properties

        /// <summary>
        /// Created lazily on first read, so callers never get null even when no list was supplied.
        /// </summary>
        public List<BusinessProcessDiagram> DiagramList
        {
            get
            {
                if (this.diagramList == null)
                {
                    this.diagramList = new List<BusinessProcessDiagram>();
                }
                return this.diagramList;
            }
            set { this.diagramList = value; }
        }

        #endregion

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            DiagramListEventArgs args = obj as DiagramListEventArgs;
            
            if (args != null)
            {
                // Reads the field, not the property, so a null list stays null instead of being
                // created. A non-null list is the same instance, so changes through one args
                // object show in its copy.
                this.DiagramList = args.diagramList;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Shallow copy: the clone shares the diagram list with this object.
        /// </summary>
        public override object Clone()
        {
            return new DiagramListEventArgs(this);
        }

        #endregion
    }
}
