/*
 * Adapts a complex XPath wrapper to ITaskMultiInstanceXPathItem and exposes its text form as
 * Value.
 */
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.VOs.VocabularyXPathItem
{
    public class TaskMultiInstanceComplexXPathItem : ITaskMultiInstanceXPathItem
    {
        private readonly XPathComplexWrapper _complexXPath;

        public TaskMultiInstanceComplexXPathItem(XPathComplexWrapper complexXPath)
        {
            _complexXPath = complexXPath;
        }

        public string Value
        {
            get
            {
                // After a successful parse, ValueObject is assigned back to itself so the
                // wrapper's setter runs before Format is read. A failed parse reads Format as it
                // is, and the setter writes Format directly.
                if (ComplexXPath.IsParsedSuccesfully) { ComplexXPath.ValueObject = ComplexXPath.ValueObject; }
                return ComplexXPath.Format;
            }
            set { ComplexXPath.Format = value; }
        }

        public XPathComplexWrapper ComplexXPath
        {
            get { return _complexXPath; }
        }
    }
}
