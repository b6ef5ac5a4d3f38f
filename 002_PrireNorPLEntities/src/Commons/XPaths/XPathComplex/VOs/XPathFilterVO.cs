/*
 * Holds an XPath filter together with what it is evaluated against: a context entity, a global
 * entity, and either a task or a workflow. The filter comes in one of two shapes, raw text or an
 * already built FilterXPathNode tree. Four constructors cover the two context kinds times the two
 * shapes. Each constructor sets only one of task or workflow and leaves the other null. The shape
 * chosen also fixes IsParsedWithErrors: true for the text constructors, false for the node
 * constructors, and nothing changes it afterwards.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs
{
    public class XPathFilterVO : IReusableValueObject
    {
        private readonly Entity _contextEntity;
        private readonly Entity _globalContextEntity;
        private readonly Task _contextTask;
        private readonly Workflow _contextWorkflow;
        /// <summary>
        /// The only field left mutable. The node-based constructors leave it null, and the setter
        /// can change it later without touching the node or the error flag.
        /// </summary>
        private string _unparsedXpathText;
        private bool _isParsedWithErrors;
        private readonly FilterXPathNode _filterXPathNode;

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Entity ContextEntity { get { return _contextEntity; } }

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Entity GlobalContextEntity { get { return _globalContextEntity; } }

        public string UnparsedXpathText
        {
            get { return _unparsedXpathText; }
            set { _unparsedXpathText = value; }
        }

        public bool IsParsed
        {
            // True when either a node or raw text was supplied, so it is false only if both are
            // null; a text-built instance with non-null text also reports true here.
            get { return _filterXPathNode != null || _unparsedXpathText != null; }
        }

        public bool IsParsedWithErrors
        {
            get { return _isParsedWithErrors; }
        }

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Task ContextTask
        {
            get { return _contextTask; }
        }

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Workflow ContextWorkflow
        {
            get { return _contextWorkflow; }
        }

        /// <summary>
        /// Exposes the stored FilterXPathNode as INode; it is null for instances built from text.
        /// </summary>
        public INode RootFilterNode
        {
            get { return _filterXPathNode; }
        }

        public XPathFilterVO(Entity contextEntity,Entity globalContextEntity, Task contextTask, string unparsedXpathText)
        {
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _unparsedXpathText = unparsedXpathText;
            _contextTask = contextTask;
            // Text input is flagged as having errors; the node constructors below set the flag to
            // false instead.
            _isParsedWithErrors = true;
        }

        public XPathFilterVO(Entity contextEntity, Entity globalContextEntity, Task contextTask, FilterXPathNode filterNode)
        {
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _filterXPathNode = filterNode;
            _contextTask = contextTask;
            _isParsedWithErrors = false;
        }

        public XPathFilterVO(Entity contextEntity, Entity globalContextEntity, Workflow contextWorkflow, string unparsedXpathText)
        {
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _unparsedXpathText = unparsedXpathText;
            _contextWorkflow = contextWorkflow;
            _isParsedWithErrors = true;
        }

        public XPathFilterVO(Entity contextEntity, Entity globalContextEntity, Workflow contextWorkflow, FilterXPathNode filterNode)
        {
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _filterXPathNode = filterNode;
            _contextWorkflow = contextWorkflow;
            _isParsedWithErrors = false;
        }
    }
}
