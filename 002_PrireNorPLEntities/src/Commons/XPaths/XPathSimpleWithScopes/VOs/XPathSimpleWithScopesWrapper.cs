using PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.ManagerVOs;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs
{
    /// <summary>
    /// xpath simple with scope wrapper class
    /// </summary>
    public class XPathSimpleWithScopesWrapper : ReusableValueObjectWrapper<XPathSimpleWithScopesVO, XPathSimpleWithScopesManagerVO, string>
    {
        #region Internal attributes
        private Entity _contextEntity;
        private Task _contextTask;
        private Workflow _contextWorkflow;
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the context entity value
        /// </summary>
        public Entity ContextEntity
        {
            get { return _contextEntity; }
        }

        /// <summary>
        /// Gets the context task value
        /// </summary>
        public Task ContextTask
        {
            get { return _contextTask; }
        }

        /// <summary>
        /// Gets the context workflow value
        /// </summary>
        public Workflow ContextWorkflow
        {
            get { return _contextWorkflow; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the xPATH with scopes and context entity and task
        /// </summary>
        /// <param name="contextEntity">Context entity object</param>
        /// <param name="contextTask">Context task</param>
        /// <param name="persistenceManager">Persistence manager</param>
        public XPathSimpleWithScopesWrapper(Entity contextEntity, Task contextTask, string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise) : base(serializeFormat, persistenceManager, innerAdvise)
        {
            // Fields are set before ValueObject is read, since deserialization reads the context
            // from this wrapper.
            this._contextEntity = contextEntity;
            this._contextTask = contextTask;
            // Only one of task or workflow is ever set, which the manager relies on to choose the
            // value object constructor.
            this._contextWorkflow = null;
            // Reading ValueObject here parses the text at construction time, so errors are
            // reported as soon as the wrapper is built.
            this._valueObject = this.ValueObject;
        }

        /// <summary>
        /// Constructor for the xPATH with scopes and context entity and workflow
        /// </summary>
        /// <param name="contextEntity">Context entity object</param>
        /// <param name="contextWorkflow">Context workflow</param>
        /// <param name="persistenceManager">Persistence manager</param>
        public XPathSimpleWithScopesWrapper(Entity contextEntity, Workflow contextWorkflow, string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise) : base(serializeFormat, persistenceManager, innerAdvise)
        {
            this._contextEntity = contextEntity;
            this._contextTask = null;
            this._contextWorkflow = contextWorkflow;
            // Same order as the task constructor: context first, then the value object is built
            // from it.
            this._valueObject = this.ValueObject;
        }
        #endregion
    }
}
