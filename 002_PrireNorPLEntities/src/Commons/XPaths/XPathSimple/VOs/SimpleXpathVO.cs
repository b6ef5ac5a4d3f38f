using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs
{
    /// <summary>
    /// Value object for simple xpath
    /// </summary>
    public class SimpleXpathVO : IReusableValueObject
    {
        #region Internal attributes
        private Entity _contextEntity;
        private String _unparsedXpathText;
        private List<ISimpleXPathItem> _xpathItems;
        private Boolean _isParsedWithErrors;
        #endregion

        #region Properties

        /// <summary>
        /// For this moment the XPathVO will be always related witha
        /// entity context instance. In further versions this property will be 
        /// establish
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Entity ContextEntity
        {
            get { return _contextEntity; }
        }

        /// <summary>
        /// Unparsed xpath text.
        /// </summary>
        public String UnparsedXpathText
        {
            get { return _unparsedXpathText; }
            set { _unparsedXpathText = value; }
        }

        /// <summary>
        /// Xpat Items Related to the xpathvo.
        /// </summary>
        public List<ISimpleXPathItem> Items
        {
            get { return _xpathItems; }
            set { _xpathItems = value; }
        }

        /// <summary>
        /// Is parsed property
        /// </summary>
        public Boolean IsParsed
        {
            // True when either the items or the unparsed text is present.
            get { return _xpathItems != null || _unparsedXpathText != null; }
        }

        /// <summary>
        /// Parsed out errors.
        /// </summary>
        public Boolean IsParsedWithErrors
        {
            get { return _isParsedWithErrors; }
        }
        #endregion

        /// <summary>
        /// XPathVO parsed unsuccessfully(IsParseWithErrors=true) constructor.
        /// </summary>
        public SimpleXpathVO(Entity contextEntity, string unparsedXpathText)
        {
            // Used when the step count and item count differ; the text is kept for writing back
            // unchanged.
            _contextEntity = contextEntity;
            _unparsedXpathText = unparsedXpathText;
            _isParsedWithErrors = true;
        }

        /// <summary>
        /// XPathVO parsed succesfully (IsParseWithErrors=false) constructor.
        /// </summary>
        public SimpleXpathVO(Entity contextEntity, List<ISimpleXPathItem> items)
        {
            // The list is kept by reference, not copied.
            _contextEntity = contextEntity;
            _xpathItems = items;
            _isParsedWithErrors = false;
        }
    }
}
