/*
 * Names four multi-instance exit modes, numbered 1 to 4.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum MultiInstanceExitModeDefinition
    {
        AllTokens = 1,
        EachToken = 2,
        Variable = 3,
        One = 4
    }
}
