/*
 * Names three access types, Process, Module and Only_SubProcess, numbered 1 to 3.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum WokflowAccessTypeDefinition
    {
        Process = 1,
        Module = 2,
        Only_SubProcess = 3
    }
}
