/*
 * Holds a simple xpath dependency of a case note around a SimpleXpathWrapper. It is the
 * counterpart of CCaseNoteComplexXpathDep, and CCaseNoteXPathDepXpathManagerVO builds it when
 * CommonXPathUtil.IsSimpleXpath accepts the string. XPath maps to the wrapper's Format, and
 * GetCurrentContext defers to CommonXPathUtil.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs.CCaseNoteXpathDepItem
{
    [Serializable]
    class CCaseNoteSimpleXpathDep : ICCaseNoteXpathDepItem
    {
        SimpleXpathWrapper _simpleXpathVo;
        
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public SimpleXpathWrapper SimpleXpathVo
        {
            get { return _simpleXpathVo; }
            set { _simpleXpathVo = value; }
        }
     
        public string XPath
        {
            get
            {
                // The value object is assigned back to itself only after a successful parse, so
                // its setter runs before Format is returned; otherwise Format is returned
                // untouched.
                if (_simpleXpathVo.IsParsedSuccesfully)
                {
                    //Force reload object to get complete xpathTree
                    _simpleXpathVo.ValueObject = _simpleXpathVo.ValueObject;
                }

                return (string)_simpleXpathVo.Format;
            }
            set
            {
                // Setting XPath replaces only the wrapper's Format; the wrapper object itself
                // stays the same.
                _simpleXpathVo.Format = value;
            }
        }
     
        public Entity GetCurrentContext()
        {
            return CommonXPathUtil.GetCurrentContext(_simpleXpathVo);
        }
       
        public CCaseNoteSimpleXpathDep(SimpleXpathWrapper simpleXpathVo)
        {
            _simpleXpathVo = simpleXpathVo;
        }
    }
}
