// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants
{
  /// <summary>
  /// Names the parameter groups that an ElementParameters instance holds.
  /// </summary>
  public enum ElementParameterType
  {
    Control,
    Cost,
    Instance,
    Priority,
    Resource,
    Time,

        // Added: the parameter group names the element parameters editor of PrireNor.PM.UI.Controls sends its page.
        TimeParameters,
        ControlParameters,
        ResourceParameters,
        PriorityParameters,
        CostParameters,
        Property
    }
}
