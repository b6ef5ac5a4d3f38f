using PrireNor.Commons.MVP;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel
{
    /// <summary>
    /// What the selector gives back: the parameter and the value type chosen for it.
    /// </summary>
    public class ParameterTypeSelectorPresentationModel : IPresentationModel
    {
        public string ParameterName { get; set; }

        public ParameterValueType SelectedParameterType { get; set; }
    }
}
