/*
 * Holds an internal mapping XPath in one of two forms, raw text or a list of parsed IXPathItem
 * entries. It also keeps the context entity and optionally a task or a workflow. Six constructors
 * cover text or items combined with a task, a workflow or neither. Each sets only the fields its
 * arguments name, leaving the rest null and IsParsedWithErrors false. Text, items and the error
 * flag all stay settable afterwards, so the form can change after construction.
 */
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.Parser {
    /// <summary>
    /// Value object that represents an parsed xpath for internal mapping
    /// </summary>
    public class XPathSimpleMappingSoaVo : IReusableValueObject {
        private Entity _contextEntity;
        private string _unparsedXpathText;
        private List<IXPathItem> _xpathItems;
        private bool _isParsedWithErrors;
        private Task _contextTask;
        private Workflow _contextWorkflow;

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Entity ContextEntity {
            get { return _contextEntity; }
        }

        public string UnparsedXpathText {
            get { return _unparsedXpathText; }
            set { _unparsedXpathText = value; }
        }

        public List<IXPathItem> Items {
            get { return _xpathItems; }
            set { _xpathItems = value; }
        }

        public bool IsParsed {
            // Derived only from the text: true when it is null or empty. Every item-based instance
            // therefore reports true, and a text-based one with non-empty text reports false.
            // Setting the text to "" or null turns it true without touching Items.
            get { return string.IsNullOrEmpty(_unparsedXpathText); }
        }

        /// <summary>
        /// No constructor sets it, so it starts false and changes only through the setter.
        /// </summary>
        public bool IsParsedWithErrors {
            get { return _isParsedWithErrors; }
            set { _isParsedWithErrors = value; }
        }

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Task ContextTask {
            get { return _contextTask; }
        }

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Workflow ContextWorkflow {
            get { return _contextWorkflow; }
        }

        public XPathSimpleMappingSoaVo(Entity contextEntity, Task contextTask, string unparsedXpathText) {
            _contextEntity = contextEntity;
            _unparsedXpathText = unparsedXpathText;
            _contextTask = contextTask;
        }

        public XPathSimpleMappingSoaVo(Entity contextEntity, Task contextTask, List<IXPathItem> items) {
            _contextEntity = contextEntity;
            _xpathItems = items;
            _contextTask = contextTask;
        }

        public XPathSimpleMappingSoaVo(Entity contextEntity, Workflow contextWorkflow, string unparsedXpathText) {
            _contextEntity = contextEntity;
            _unparsedXpathText = unparsedXpathText;
            _contextWorkflow = contextWorkflow;
        }

        public XPathSimpleMappingSoaVo(Entity contextEntity, Workflow contextWorkflow, List<IXPathItem> items) {
            _contextEntity = contextEntity;
            _xpathItems = items;
            _contextWorkflow = contextWorkflow;
        }

        /// <summary>
        /// Without a task or workflow, ContextTask and ContextWorkflow both return null.
        /// </summary>
        public XPathSimpleMappingSoaVo(Entity contextEntity, string unparsedXpathText) {
            _contextEntity = contextEntity;
            _unparsedXpathText = unparsedXpathText;
        }

        public XPathSimpleMappingSoaVo(Entity contextEntity, List<IXPathItem> items) {
            _contextEntity = contextEntity;
            _xpathItems = items;
        }
    }
}
