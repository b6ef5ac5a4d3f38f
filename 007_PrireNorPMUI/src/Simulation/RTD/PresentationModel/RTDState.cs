/*
 * Lists the RTD render states a simulation presenter toggles between.
 */
namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    public enum RTDState
    {
        Off,
        On,
        Fast
    }
}
