/*
 * Names six parameter groups: time, control, cost, priority, property and resource.
 */
namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel
{
    public enum PafPropertyGroupType
    {
        TimeParameters,
        ControlParameters,
        CostParameters,
        PriorityParameters,
        PropertyParameters,
        ResourceParameters
    }
}
