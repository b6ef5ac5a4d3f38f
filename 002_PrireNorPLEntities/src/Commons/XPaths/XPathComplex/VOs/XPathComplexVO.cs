using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.ManagerVOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs
{
    /// <summary>
    ///   DESIGN NOTES: DESIGN NOTES: A Value Object is a small simple object, like money or a date range, whose equality isn't based on identity.
    /// </summary>
    public class XPathComplexVO : IReusableValueObject
    {
        #region Fields

        private readonly Entity _contextEntity;

        /// <summary>
        /// Each constructor sets only one of task or workflow, so the other always stays null.
        /// </summary>
        private readonly Task _contextTask;
        private readonly Workflow _contextWorkflow;
        /// <summary>
        /// Only the unparsed constructors set this; parsed objects start with it null, but the
        /// setter can change it at any time.
        /// </summary>
        private string _unparsedXpathText;
        /// <summary>
        /// Set only by the constructors: true when the object was built from raw text, false when
        /// built from parsed nodes.
        /// </summary>
        private bool _isParsedWithErrors;
        private readonly INode _rootNode;
        private readonly XPathNode _xpathNode;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the context Entity
        /// </summary>
        /// <value>The context Entity.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Entity ContextEntity
        {
            get { return _contextEntity; }
        }

        /// <summary>
        /// Gets or sets the unparsed Xpath text.
        /// </summary>
        /// <value>The complex Xpath text.</value>
        public string UnparsedXpathText
        {
            get
            {
                return _unparsedXpathText;
            }
            set
            {
                _unparsedXpathText = value;
            }
        }

        /// <summary>
        /// Gets the list of XPaths and System Entities
        /// </summary>
        public List<IComplexXPathItem> Items
        {
            get
            {
                // Null, not an empty list, for objects built from unparsed text, so callers must
                // check for null.
                if (_xpathNode == null)
                    return null;
                // Returns a copy each time, so editing the returned list never changes the path.
                return _xpathNode.Items;
            }
        }

        /// <summary>
        /// Gets the value of attribute IsParsed.
        /// </summary>
        public bool IsParsed
        {
            // Also true for objects built from unparsed text. This says only that a root or some
            // text is held; use IsParsedWithErrors to tell whether the parse worked.
            get { return _rootNode != null || _unparsedXpathText != null; }
        }

        /// <summary>
        /// Gets the value of attribute IsParsedWithErrors.
        /// </summary>
        public bool IsParsedWithErrors
        {
            get { return _isParsedWithErrors; }
        }

        /// <summary>
        /// Gets the xpath context task.
        /// </summary>
        /// <value>The context task.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Task ContextTask
        {
            get { return _contextTask; }
        }

        /// <summary>
        /// Gets the xpath context workflow.
        /// </summary>
        /// <value>The context workflow.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Workflow ContextWorkflow
        {
            get { return _contextWorkflow; }
        }

        /// <summary>
        /// Gets the root node.
        /// </summary>
        /// <value>The root node.</value>
        public INode RootNode
        {
            get
            {
                return _rootNode;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XPathComplexVO" /> class.
        /// </summary>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="contextTask">The context task.</param>
        /// <param name="unparsedXpathText">The unparsed complex xpath text.</param>
        public XPathComplexVO(Entity contextEntity, Task contextTask, string unparsedXpathText)
        {
            _contextEntity = contextEntity;
            _unparsedXpathText = unparsedXpathText;
            _contextTask = contextTask;
            // Storing raw text always marks a failed parse, even if the text itself would be
            // valid.
            _isParsedWithErrors = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XPathComplexVO" /> class.
        /// </summary>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="contextTask">The context task.</param>
        /// <param name="rootNode">The root node.</param>
        /// <param name="xpathNode">The Xpath node.</param>
        public XPathComplexVO(Entity contextEntity, Task contextTask, INode rootNode, XPathNode xpathNode)
        {
            _contextEntity = contextEntity;
            _contextTask = contextTask;
            // Nothing here checks that xpathNode is null or that it really lies under rootNode;
            // the caller must ensure both.
            _isParsedWithErrors = false;
            _rootNode = rootNode;
            _xpathNode = xpathNode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XPathComplexVO" /> class.
        /// </summary>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="contextWorkflow">The context workflow.</param>
        /// <param name="unparsedXpathText">The unparsed Xpath text.</param>
        public XPathComplexVO(Entity contextEntity, Workflow contextWorkflow, string unparsedXpathText)
        {
            _contextEntity = contextEntity;
            _unparsedXpathText = unparsedXpathText;
            _contextWorkflow = contextWorkflow;
            // Same rule as the task form: raw text always means the parse had errors.
            _isParsedWithErrors = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XPathComplexVO" /> class.
        /// </summary>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="contextWorkflow">The context workflow.</param>
        /// <param name="rootNode">The root node.</param>
        /// <param name="xpathNode">The Xpath node.</param>
        public XPathComplexVO(Entity contextEntity, Workflow contextWorkflow, INode rootNode, XPathNode xpathNode)
        {
            _contextEntity = contextEntity;
            _contextWorkflow = contextWorkflow;
            _isParsedWithErrors = false;
            _rootNode = rootNode;
            _xpathNode = xpathNode;
        }

        #endregion
    }
}
