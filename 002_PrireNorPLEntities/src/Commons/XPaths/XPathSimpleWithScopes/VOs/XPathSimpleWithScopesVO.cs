using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs
{
    /// <summary>
    /// Value object for simple xpath with scopes
    /// </summary>
    public class XPathSimpleWithScopesVO : IReusableValueObject
    {
        #region Internal attributes
        /// <summary>
        /// Only one of _contextTask and _contextWorkflow is set by any constructor; the other stays
        /// null.
        /// </summary>
        private Entity _contextEntity;
        private String _unparsedXpathText;
        private List<ISimpleXPathWithScopeItem> _xpathItems;
        private Boolean _isParsedWithErrors;
        private Task _contextTask;
        private Workflow _contextWorkflow;
        #endregion

        #region Properties

        /// <summary>
        /// For this moment the XPathVO will be always related witha
        /// entity context instance. In further versions this property will be 
        /// establish
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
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
        public List<ISimpleXPathWithScopeItem> Items
        {
            get { return _xpathItems; }
            set { _xpathItems = value; }
        }

        /// <summary>
        /// Is parsed property
        /// </summary>
        public Boolean IsParsed
        {
            // True once either form exists; an instance from the items constructor with a null
            // list and no text reports false.
            get { return _xpathItems != null || _unparsedXpathText != null; }
        }

        /// <summary>
        /// Parsed out errors.
        /// </summary>
        public Boolean IsParsedWithErrors
        {
            // Fixed by the constructor used: text constructors set true, item constructors set
            // false.
            get { return _isParsedWithErrors; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// XPathVOWithScopes parsed unsuccessfully(IsParseWithErrors=true) constructor.
        /// </summary>
        public XPathSimpleWithScopesVO(Entity contextEntity, Task contextTask, string unparsedXpathText)
        {
            // Only the text is kept; Items stays null, so readers must check IsParsedWithErrors
            // before using Items.
            _contextEntity = contextEntity;
            _unparsedXpathText = unparsedXpathText;
            _contextTask = contextTask;
            _isParsedWithErrors = true;
        }

        /// <summary>
        /// XPathVOWithScopes parsed succesfully (IsParseWithErrors=false) constructor.
        /// </summary>
        public XPathSimpleWithScopesVO(Entity contextEntity, Task contextTask, List<ISimpleXPathWithScopeItem> items)
        {
            // The list is stored as given, not copied, so later changes by the caller show through
            // here.
            _contextEntity = contextEntity;
            _xpathItems = items;
            _contextTask = contextTask;
            _isParsedWithErrors = false;
        }

        /// <summary>
        /// XPathVOWithScopes parsed unsuccessfully(IsParseWithErrors=true) constructor.
        /// </summary>
        public XPathSimpleWithScopesVO(Entity contextEntity, Workflow contextWorkflow, string unparsedXpathText)
        {
            _contextEntity = contextEntity;
            _unparsedXpathText = unparsedXpathText;
            _contextWorkflow = contextWorkflow;
            _isParsedWithErrors = true;
        }

        /// <summary>
        /// XPathVOWithScopes parsed succesfully (IsParseWithErrors=false) constructor.
        /// </summary>
        public XPathSimpleWithScopesVO(Entity contextEntity, Workflow contextWorkflow, List<ISimpleXPathWithScopeItem> items)
        {
            // The workflow variants mirror the task ones; which pair is used decides whether
            // ContextTask or ContextWorkflow is filled.
            _contextEntity = contextEntity;
            _xpathItems = items;
            _contextWorkflow = contextWorkflow;
            _isParsedWithErrors = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the context task value
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Task ContextTask
        {
            get { return _contextTask; }
        }

        /// <summary>
        /// Gets the context workflow value
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Workflow ContextWorkflow
        {
            get { return _contextWorkflow; }
        }
        #endregion
    }
}
