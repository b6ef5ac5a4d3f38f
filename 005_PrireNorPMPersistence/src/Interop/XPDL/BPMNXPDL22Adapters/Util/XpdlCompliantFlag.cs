/*
 * Holds a single read-only bool and converts implicitly to it, so an instance can be tested
 * directly in an if statement.
 */
namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util
{
    internal class XpdlCompliantFlag
    {
        public bool IsXpdlCompliant { get; private set; }
        public XpdlCompliantFlag(bool isXpdlCompliant)
        {
            IsXpdlCompliant = isXpdlCompliant;
        }

        public static implicit operator bool(XpdlCompliantFlag value)
        {
            return value.IsXpdlCompliant;
        }
    }
}
