/*
 * Adapts a simple XPath wrapper to ITaskMultiInstanceXPathItem and exposes its text form as Value.
 */
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.VOs.VocabularyXPathItem
{
    public class TaskMultiInstanceSimpleXPathItem : ITaskMultiInstanceXPathItem
    {
        private readonly SimpleXpathWrapper _simpleXPath;

        public TaskMultiInstanceSimpleXPathItem(SimpleXpathWrapper simpleXPath)
        {
            _simpleXPath = simpleXPath;
        }

        public string Value
        {
            get
            {
                // After a successful parse, ValueObject is assigned back to itself so the
                // wrapper's setter runs before Format is read. A failed parse reads Format as it
                // is, and setting Value writes Format directly.
                if (SimpleXPath.IsParsedSuccesfully) { SimpleXPath.ValueObject = SimpleXPath.ValueObject; }
                return SimpleXPath.Format;
            }
            set { SimpleXPath.Format = value; }
        }

        public SimpleXpathWrapper SimpleXPath
        {
            get { return _simpleXPath; }
        }
    }
}
