/*
 * Pairs a resource name with a numeric usage value.
 */
namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    public class ResourceValue
    {
        #region Properties

        public string ResourceName { get; set; }

        public double ResourceUsage { get; set; }

        #endregion Properties
    }
}
