/*
 * Wraps an XPathComplexWrapper as an assignee rule expression, created by Deserialize for any
 * non-integer text, whose Value reads and writes the wrapper's Format.
 */
using System;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.ExpressionTypes
{
    public class ComplexXPathType : IExpressionType
    {
        #region Variables

        private readonly XPathComplexWrapper _xpath;
        #endregion

        #region Properties
        public XPathComplexWrapper Xpath
        {
            get
            {
                return _xpath;
            }
        }

        public String Value
        {
            get
            {
                // When parsing succeeded, ValueObject is assigned to itself so its setter runs
                // before Format is read; an unparsed wrapper returns Format as stored.
                if (_xpath.IsParsedSuccesfully)
                {
                    _xpath.ValueObject = _xpath.ValueObject;
                }
                return _xpath.Format;
            }
            set
            {
                _xpath.Format = value;
            }
        }
        #endregion

        #region Constructors
        public ComplexXPathType(XPathComplexWrapper xpath)
        {
            _xpath = xpath;
        } 
        #endregion

    }
}
