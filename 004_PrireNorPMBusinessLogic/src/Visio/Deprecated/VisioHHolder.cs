using System.Drawing;

using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
    /// <summary>
    /// Class representing a Visio Horizontal Holder
    /// </summary>
    public class VisioHHolder : VisioShape
    {
        /// <summary>
        /// HHolder size properties
        /// </summary>
        public override Size Size
        {
            set
            {
                // Only the width is applied and the height passed in is ignored, so the holder can
                // only be stretched horizontally.
                Cell width = Shape.get_Cells("Width");
                // The value is taken as whole millimetres; for example a width of 250 sets the
                // cell to 250 mm.
                width.set_ResultFromInt((short)VisUnitCodes.visMillimeters, value.Width);
            }
        }

        #region Constructor

        /// <summary>
        /// Crear una nueva instancia de <see cref="VisioHHolder"/> class.
        /// </summary>
        public VisioHHolder(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape) :
            base (parentDocument, parentDiagram, shape) 
        { }

        #endregion
    }
}
