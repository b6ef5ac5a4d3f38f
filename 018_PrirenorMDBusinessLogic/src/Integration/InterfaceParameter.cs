/*
 * Holds one mapping parameter: its output name, a transformation given either as XSLT markup or as
 * a dot-separated path, and an optional dot-separated context path.
 */
namespace Prirenor.MD.BusinessLogic.Integration
{
    public class InterfaceParameter
    {
        public string ParamName
        {
            get;
            set;
        }

        public string Transformation
        {
            get;
            set;
        }

        public string ContextXPath
        {
            get;
            set;
        }
    }
}
