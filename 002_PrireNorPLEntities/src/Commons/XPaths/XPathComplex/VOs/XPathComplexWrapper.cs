using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.ManagerVOs;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs
{
    /// <summary>
    /// Class that wraps a XPathComplexVO object.
    /// </summary>
    public class XPathComplexWrapper : ReusableValueObjectWrapper<XPathComplexVO, XPathComplexManagerVO, string>
    {
        #region Fields

        private readonly Entity _contextEntity;
        /// <summary>
        /// Kept separate from the context entity so that paths restricted to a sub-entity can still
        /// be rendered against the original context.
        /// </summary>
        private readonly Entity _globalContextEntity;

        /// <summary>
        /// At most one of task or workflow is set, depending on the constructor; both stay null in
        /// the entity-only constructor.
        /// </summary>
        private readonly Task _contextTask;
        private readonly Workflow _contextWorkflow;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the context Entity
        /// </summary>
        /// <value>The context Entity.</value>
        public Entity ContextEntity
        {
            get { return _contextEntity; }
        }

        /// <summary>
        /// Gets the global context entity for the complex Xpath.  This is always the context of
        /// the Xpath, not the entity calculated for the validations or rules.  
        /// This one is necessary in order to correctly render the Xpath when a restricted Xpath is created.
        /// </summary>
        /// <value>The global context entity.</value>
        public Entity GlobalContextEntity
        {
            get { return _globalContextEntity; }
        }

        /// <summary>
        /// Gets the xpath context task.
        /// </summary>
        /// <value>The context task.</value>
        public Task ContextTask
        {
            get { return _contextTask; }
        }

        /// <summary>
        /// Gets the xpath context workflow.
        /// </summary>
        /// <value>The context workflow.</value>
        public Workflow ContextWorkflow
        {
            get { return _contextWorkflow; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XPathComplexWrapper" /> class.
        /// </summary>
        /// <param name="serializeFormat">The serialize format.</param>
        /// <param name="persistenceManager">The <see cref="IPersistenceManager" /> to execute SQL sentences.</param>
        /// <param name="innerAdvise">The inner advise.</param>
        /// <param name="contextEntity">The context <see cref="Entity" /> to start evaluating the XPath filter.</param>
        /// <param name="contextTask">The context task.</param>
        /// <param name="globalContextEntity">The global context entity.</param>
        public XPathComplexWrapper( 
            string serializeFormat, 
            IPersistenceManager persistenceManager, 
            Information innerAdvise,
            Entity contextEntity,
            Task contextTask,
            Entity globalContextEntity)
            : base(serializeFormat, persistenceManager, innerAdvise)
        {
            // The fields must be assigned before ValueObject is read below, because that read
            // deserializes through XPathComplexManagerVO, which takes its context from these
            // properties.
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _contextTask = contextTask;

             //Load value object
            _valueObject = ValueObject;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XPathComplexWrapper" /> class.
        /// </summary>
        /// <param name="serializeFormat">The serialize format.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="innerAdvise">The inner advise.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="contextWorkflow">The context workflow.</param>
        /// <param name="globalContextEntity">The global context entity.</param>
        public XPathComplexWrapper(
            string serializeFormat,
            IPersistenceManager persistenceManager,
            Information innerAdvise,
            Entity contextEntity,
            Workflow contextWorkflow,
            Entity globalContextEntity)
            : base(serializeFormat, persistenceManager, innerAdvise)
        {
            // As in the task constructor, the context must be in place before ValueObject is read.
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _contextWorkflow = contextWorkflow;

            //Load value object
            _valueObject = ValueObject;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XPathComplexWrapper" /> class.
        /// </summary>
        /// <param name="serializeFormat">The serialize format.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="innerAdvise">The inner advise.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="globalContextEntity">The global context entity.</param>
        public XPathComplexWrapper(
            string serializeFormat,
            IPersistenceManager persistenceManager,
            Information innerAdvise,
            Entity contextEntity,
            Entity globalContextEntity)
            : base(serializeFormat, persistenceManager, innerAdvise)
        {
            // With no task and no workflow, Deserialize passes null for both to the parser.
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;

            //Load value object
            _valueObject = ValueObject;
        }

        #endregion
    }
}
