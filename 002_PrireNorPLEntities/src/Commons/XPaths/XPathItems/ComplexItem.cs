/*
 * Wraps an IXPathItem to attach an optional filter node. Type, ValueItem and Position are read
 * live from the wrapped item, while the filter can be set or replaced at any time.
 */
using System;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathItems
{
    public class ComplexItem : IComplexXPathItem
    {
        private readonly IXPathItem _item;
        private INode _filter;

        public ComplexItem(IXPathItem item)
        {
            _item = item;
        }

        public IXPathItem Item { get { return _item; } }

        public XPathItemType Type
        {
            get { return _item.Type; }
        }

        public string ValueItem
        {
            get { return _item.ValueItem; }
        }

        public int Position
        {
            get { return _item.Position; }
        }

        public bool HasFilter
        {
            // Becomes true once a non-null node is assigned to FilterNode, and false again if null
            // is assigned.
            get { return _filter != null; }
        }

        public INode FilterNode
        {
            set { _filter = value; }
            get { return _filter; }
        }
    }
}
