/*
 * Names two phase types, Radication (1) and Flow (2); the default 0 matches neither.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum PhaseTypeDefinition
    {
        Radication = 1,
        Flow = 2,
    }
}
