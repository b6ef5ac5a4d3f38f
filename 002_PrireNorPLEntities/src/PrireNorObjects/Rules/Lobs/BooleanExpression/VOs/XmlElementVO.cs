/*
 * Mutable node of the tree that stores a boolean expression, holding a name, child elements and
 * typed attributes. Both lists start empty and are exposed directly, so adding through the Add
 * methods or through the returned lists has the same effect. Nothing checks for null or
 * duplicates.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public class XmlElementVO : IValueObject
    {
        String _name;
        public String Name { get { return _name; } set { _name = value; } }

        List<XmlElementVO> _childNodes = new List<XmlElementVO>();
        public List<XmlElementVO> ChildNodes { get { return _childNodes; } }

        List<XmlAttributeVO> _attributes = new List<XmlAttributeVO>();
        public List<XmlAttributeVO> Attributes { get { return _attributes; } }

        public void AddChildNode(XmlElementVO childNode)
        {
            _childNodes.Add(childNode);
        }

        public void AddAttributes(XmlAttributeVO attribute)
        {
            _attributes.Add(attribute);
        }
    }
}
