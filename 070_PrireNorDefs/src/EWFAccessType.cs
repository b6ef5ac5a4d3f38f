/*
 * Workflow access scope: process, module, or only as a subprocess.
 */
namespace PrireNor.Defs
{
    public enum EWFAccessType
    {
        Process=1,
        Module=2,
        OnlySubProcess=3
    }
}
