/*
 * Names seven task subtypes, numbered 1 to 7; the default 0 matches none of them.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum TaskSubTypeDefinition
    {
        User = 1,
        Service = 2,
        Send = 3,
        Receive = 4,
        Script = 5,
        Reference = 6,
        Manual = 7
    }
}
