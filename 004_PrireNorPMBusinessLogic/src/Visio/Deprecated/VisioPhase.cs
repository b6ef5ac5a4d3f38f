using Microsoft.Office.Interop.Visio;

using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
	/// <summary>
	/// Represents a Container Lane (A lane that can contain another lane) in a Visio diagram. 
	/// </summary>
	public class VisioPhase : VisioShape
	{
		/// <summary>
		/// Defines the starting point for the Phase's shape
		/// </summary>
		public override System.Drawing.Point Location
		{
			// Only PinX is set; the vertical position is left to Visio, so the Y value of a
			// location is ignored. The getter is inherited.
			set
			{
				Cell x = this.Shape.Cells["PinX"];
				x.set_ResultFromInt(VisUnitCodes.visPoints, value.X);
			}
		}

		/// <summary>
		/// Defines the size for the Phase's shape
		/// NOTE: Not really used. Phase's shape gets its size from the size of the compartment
		/// </summary>
		public override System.Drawing.Size Size
		{
			// Size changes are ignored on purpose, so the size-taking base constructor has no
			// effect on phases.
			set
			{
			}
		}

		/// <summary>
		/// Creates a new VisioPhase instance
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shape">VisioShape (Visio shape)</param>
		public VisioPhase(VisioDocument parentDocument, VisioDiagram parentDiagram, Shape shape)
			: base(parentDocument, parentDiagram, shape)
		{
		}

		/// <summary>
		/// Creates a new VisioPhase instance
		/// </summary>
		/// <param name="parentDocument">Document it belongs to.</param>
		/// <param name="parentDiagram">Diagram it belongs to.</param>
		/// <param name="shapeMaster">Shape master to use to create the new shape.</param>
		/// <param name="text">Initial text for the shape</param>
		/// <param name="location">placement coordinates for the shape</param>
		public VisioPhase(VisioDocument parentDocument, VisioDiagram parentDiagram, Master shapeMaster, string text, System.Drawing.Point location)
			: base(parentDocument, parentDiagram, shapeMaster, text, location)
		{
		}

	}
}
