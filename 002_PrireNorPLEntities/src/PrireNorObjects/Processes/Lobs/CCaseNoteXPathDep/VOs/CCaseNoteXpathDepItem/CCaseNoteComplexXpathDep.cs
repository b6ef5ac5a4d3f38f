/*
 * Holds a complex xpath dependency of a case note by wrapping an XPathComplexWrapper. It exposes
 * the wrapper through the ICCaseNoteXpathDepItem members: XPath reads and writes the wrapper's
 * Format, and the current context entity is resolved by CommonXPathUtil from the wrapper.
 * CCaseNoteXPathDepXpathManagerVO builds it when the string is not a simple xpath.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs.CCaseNoteXpathDepItem
{
    [Serializable]
    class CCaseNoteComplexXpathDep : ICCaseNoteXpathDepItem
    {
        XPathComplexWrapper _complexXpath;

        /// <summary>
        /// Complex Xpath Wrapper
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public XPathComplexWrapper ComplexXPath
        {
            get { return _complexXpath; }
            set { _complexXpath = value; }
        }

        public string XPath
        {
            get
            {
                // Only a successfully parsed wrapper is assigned its own value object before
                // Format is read, so the setter runs first; an unparsed wrapper returns its Format
                // as it stands.
                if (_complexXpath.IsParsedSuccesfully)
                {
                    //Force reload object to get complete xpathTree
                    _complexXpath.ValueObject = _complexXpath.ValueObject;
                }

                return (string)_complexXpath.Format;
            }
            set
            {
                _complexXpath.Format = value;
            }
        }

        /// <summary>
        /// Return current context
        /// </summary>
        /// <returns>Entity context</returns>
        public Entity GetCurrentContext()
        {
            return CommonXPathUtil.GetCurrentContext(_complexXpath);
        }


        public CCaseNoteComplexXpathDep(XPathComplexWrapper complexXpath)
        {
            _complexXpath = complexXpath;
        }
    }
}
