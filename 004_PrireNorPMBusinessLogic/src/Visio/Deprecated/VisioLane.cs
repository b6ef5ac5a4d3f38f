using Microsoft.Office.Interop.Visio;

using PrireNor.PM.BusinessEntities.BPMN20;


namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
	/// <summary>
	/// Represents a lane in a Visio diagram. 
	/// </summary>
	public class VisioLane : VisioShape
	{
		/// <summary>
		/// Creates a new instance of a VisioLane class
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shape">VisioShape (Visio shape)</param>
		public VisioLane(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape)
			: base(parentDocument, parentDiagram, shape)
		{
		}

		/// <summary>
		/// Creates a new VisioLane instance
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shape">VisioShape (Visio shape)</param>
		/// <param name="elementType">Element type</param>
		public VisioLane(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape, ElementType elementType)
			: base(parentDocument, parentDiagram, shape, elementType)
		{
		}

		/// <summary>
		/// Creates a new VisioLane instance
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shapeMaster">Shape master to use to create the new shape.</param>
		/// <param name="text">Initial text for the shape</param>
		/// <param name="location">placement coordinate for the shape</param>
		/// <param name="size">size of the shape</param>
		public VisioLane(VisioDocument parentDocument, VisioDiagram parentDiagram, Master shapeMaster, string text, System.Drawing.Point location, System.Drawing.Size size)
			: base(parentDocument, parentDiagram, shapeMaster, text, location, size)
		{
		}
	}
}
