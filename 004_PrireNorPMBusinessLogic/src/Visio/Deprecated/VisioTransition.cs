using System.Drawing;

using Microsoft.Office.Interop.Visio;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
    /// <summary>
    /// Class representing a Visio Transition
    /// </summary>
    public class VisioTransition : VisioShape
    {
        /// <summary>
        /// Transition location properties
        /// </summary>
        public override Point Location
        {
            get
            {
                // A connector has no pin position of its own, so its location is read from the
                // begin point; values are rounded to whole millimetres.
                Cell beginX = Shape.get_Cells("BeginX");
                Cell beginY = Shape.get_Cells("BeginY");
                int locationX = beginX.get_ResultInt((short)VisUnitCodes.visMillimeters, (short)VisCellValueType.visConstant);
                int locationY = beginY.get_ResultInt((short)VisUnitCodes.visMillimeters, (short)VisCellValueType.visConstant);
                return new Point(locationX, locationY);
            }
            set
            {
                // Setting the begin point moves only the start of the line; the end point stays
                // where it was, so the connector stretches rather than shifts.
                Cell beginX = Shape.get_Cells("BeginX");
                Cell beginY = Shape.get_Cells("BeginY");
                beginX.set_ResultFromInt((short)VisUnitCodes.visMillimeters, value.X);
                beginY.set_ResultFromInt((short)VisUnitCodes.visMillimeters, value.Y);
            }
        }

        /// <summary>
        /// Transition size properties
        /// </summary>
        public override Size Size
        {
            // An empty setter, so a size coming from the shared shape code never changes a
            // connector, whose extent is set by its two end points.
            set
            {
            }
        }

        #region Constructor

        /// <summary>
        /// Crear una nueva instancia de <see cref="VisioTransition"/> class.
        /// </summary>
        public VisioTransition(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape) :
            base(parentDocument, parentDiagram, shape)
        { }

        /// <summary>
        /// Crear una nueva instancia de <see cref="VisioTransition"/> class.
        /// </summary>
        public VisioTransition(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape, PrireNor.PM.BusinessEntities.BPMN20.ElementType elementType)
            : base(parentDocument, parentDiagram, shape, elementType)
        { }

        /// <summary>
        /// Crear una nueva instancia de <see cref="VisioTransition"/> class.
        /// </summary>
        public VisioTransition(VisioDocument parentDocument, VisioDiagram parentDiagram, Master shapeMaster, string text, Shape startShape, Shape endShape) :
            base(parentDocument, parentDiagram, shapeMaster, text, new Point(0, 0), new Size(0, 0))
        {
            // The shape is first dropped at the origin with zero size, and gluing then places both
            // ends on the given shapes.
            connectTransition(startShape, endShape);
        }

        /// <summary>
        /// Either shape may be null, and that end is left unglued; any error from gluing is
        /// swallowed, so a failed connection leaves a loose connector and no exception.
        /// </summary>
        private void connectTransition(Shape startShape, Shape endShape)
        {
            try
            {
                if (startShape != null)
                {
                    Cell beginX = Shape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXForm1D, (short)VisCellIndices.vis12DBeginX);
                    // The connector's begin point is glued to the pin of the start shape, so
                    // it follows that shape when it moves.
                    beginX.GlueTo(startShape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinX));
                }
                if (endShape != null)
                {
                    Cell endX = Shape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXForm1D, (short)VisCellIndices.vis12DEndX);
                    // The end point is glued to the pin of the target shape, which mirrors
                    // the begin-side glue.
                    endX.GlueTo(endShape.get_CellsSRC((short)VisSectionIndices.visSectionObject, (short)VisRowIndices.visRowXFormOut, (short)VisCellIndices.visXFormPinX));
                }
            }
            catch { }
        }

        #endregion
    }

    /// <summary>
    /// Visio Stencil Injection Map
    /// </summary>
    public class VisioStencilMapEntry
    {
        /// <summary>
        /// A plain pair read and written through the properties below; either value may be null.
        /// </summary>
        private string source;
        /// <summary>
        /// Source element
        /// </summary>
        public string Source
        {
            get { return source;}
            set { source = value;}
        }
        private string target;
        /// <summary>
        /// Target element
        /// </summary>
        public string Target
        {
            get { return target; }
            set { target = value; }
        }
    }
}
