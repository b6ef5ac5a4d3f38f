using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
    /// <summary>
    /// Class representing a Visio Milestone
    /// </summary>
    public class VisioMilestone : VisioShape
    {
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VisioMilestone"/> class.
        /// </summary>
        /// <param name="parentDocument">The parent document.</param>
        /// <param name="parentDiagram">The parent diagram.</param>
        /// <param name="shape">The shape.</param>
        public VisioMilestone(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape) : 
            base(parentDocument, parentDiagram, shape)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisioMilestone"/> class.
        /// </summary>
        /// <param name="parentDocument">The parent document.</param>
        /// <param name="parentDiagram">The parent diagram.</param>
        /// <param name="shape">The shape.</param>
        /// <param name="elementType">Type of the element.</param>
        public VisioMilestone(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape, ElementType elementType)
            : base(parentDocument, parentDiagram, shape, elementType)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisioMilestone"/> class.
        /// </summary>
        /// <param name="parentDocument">The parent document.</param>
        /// <param name="parentDiagram">The parent diagram.</param>
        /// <param name="shapeMaster">The shape master.</param>
        /// <param name="text">The text.</param>
        /// <param name="location">The location.</param>
        /// <param name="size">The size.</param>
        public VisioMilestone(VisioDocument parentDocument, VisioDiagram parentDiagram, Master shapeMaster, string text, Point location, Size size)
            : base (parentDocument, parentDiagram, shapeMaster, text, location, size)
        { }
        #endregion
    }
}
