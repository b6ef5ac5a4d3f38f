/*
 * Declares six GetProcessImage overloads that return an Image for a diagram Guid. Overloads can
 * optionally narrow to one Activity, take a logo flag, or return bounds.
 */
using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
	public interface IProjectManager
	{
		Image GetProcessImage(System.Guid diagramId);
		Image GetProcessImage(System.Guid diagramId, bool usePrireNorLogo);
        /// <summary>
        /// imageBounds is passed by ref, so the implementation can write the bounds back into the
        /// caller's RectangleF.
        /// </summary>
        Image GetProcessImage(System.Guid diagramId, ref RectangleF imageBounds, bool usePrireNorLogo); 
		Image GetProcessImage(System.Guid diagramId, Activity activity);
		Image GetProcessImage(System.Guid diagramId, Activity activity, bool usePrireNorLogo);
		Image GetProcessImage(System.Guid diagramId, Activity activity, ref RectangleF imageBounds, bool usePrireNorLogo);
	}
}
