/*
 * Holds the enabled flag and hand-cursor flag for a diagram element.
 */
namespace PrireNor.PM.UI.Simulation.Diagram.PresentationModel
{
    internal class DiagramElementModel
    {
        #region Properties
        public bool IsEnabled { get; set; }

        public bool HasHandCursor { get; set; }
        #endregion
    }
}
