namespace PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs
{

    using PrireNor.PL.Entities.Commons.Interfaces;
    using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.ManagerVOs;
    using PrireNor.PL.Entities.PrireNorObjects.Entities;
    using PrireNor.PL.Entities.PrireNorObjects.Processes;
    using PrireNor.PL.PersistenceEngine;
    using PrireNor.PL.Entities.Validations.Advise;

    /// <summary>
    /// A Simple SOA XPath whit scopes wrapper for use into the PrireNor Entities Model 
    /// </summary>
    public class SOAXPathSimpleWithScopesWrapper : ReusableValueObjectWrapper<SOAXPathSimpleWithScopesVO, SOAXPathSimpleWithScopesManagerVO, string>
    {
        #region Class Properties

        /// <summary>
        /// The context entity
        /// </summary>
        private Entity _contextEntity;

        /// <summary>
        /// The context task
        /// </summary>
        private Task _contextTask;

        /// <summary>
        /// The context workflow
        /// </summary>
        private Workflow _contextWorkflow;

        /// <summary>
        /// Gets the SimpleXPathWithScopes's context entity 
        /// </summary>
        public Entity ContextEntity { get { return this._contextEntity; } }

        /// <summary>
        /// Gets the SimpleXPathWithScopes's context task 
        /// </summary>
        public Task ContextTask { get { return this._contextTask; } }

        /// <summary>
        /// Gets the SimpleXPathWithScopes's context workflow
        /// </summary>
        public Workflow ContextWorkflow { get { return this._contextWorkflow; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of this object using the context as 
        /// </summary>
        /// <param name="contextEntity">the SOA XPath context entity</param>
        /// <param name="contextTask">the SOA XPath context </param>
        /// <param name="serializeFormat">the unparsed SOa XPath text</param>
        /// <param name="persistenceManager">the data access to get other business objects</param>
        /// <param name="innerAdvise">the advise container, in case of any error it is added</param>
        public SOAXPathSimpleWithScopesWrapper(Entity contextEntity, Task contextTask, string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise)
            :
            base(serializeFormat, persistenceManager, innerAdvise)
        {
            // A task context leaves the workflow null. Deserialize then takes the workflow from
            // the task itself.
            this._contextEntity = contextEntity;
            this._contextTask = contextTask;
            this._contextWorkflow = null;
            // Runs after the base constructor, so the contexts above are set before the value
            // object is read.
            this._valueObject = this.ValueObject;                                       // Always must to be parsed
        }

        /// <summary>
        /// Creates a new instance of this object using the context as 
        /// </summary>
        /// <param name="contextEntity">the SOA XPath context entity</param>
        /// <param name="contextWorkflow">the SOA XPath context </param>
        /// <param name="serializeFormat">the unparsed SOa XPath text</param>
        /// <param name="persistenceManager">the data access to get other business objects</param>
        /// <param name="innerAdvise">the advise container, in case of any error it is added</param>
        public SOAXPathSimpleWithScopesWrapper(Entity contextEntity, Workflow contextWorkflow, string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise)
            :
            base(serializeFormat, persistenceManager, innerAdvise)
        {
            // A workflow-only context means that no task scope variables can resolve.
            this._contextEntity = contextEntity;
            this._contextTask = null;
            this._contextWorkflow = contextWorkflow;
            this._valueObject = this.ValueObject;                                       // Always must to be parsed
        }
       
        
        /// <summary>
        /// Creates a new instance of this object taking also the entity as context
        /// </summary>
        /// <param name="contextEntity">the SOA XPath context entity</param>
        /// <param name="serializeFormat">the unparsed SOa XPath text</param>
        /// <param name="persistenceManager">the data access to get other business objects</param>
        /// <param name="innerAdvise">the advise container, in case of any error it is added</param>
        public SOAXPathSimpleWithScopesWrapper(Entity contextEntity, string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise)
            :
            base(serializeFormat, persistenceManager, innerAdvise)
        {
            // With neither a task nor a workflow, only entity attributes, facts and entity names
            // can resolve.
            this._contextEntity = contextEntity;
            this._contextTask = null;
            this._contextWorkflow = null;
            this._valueObject = this.ValueObject;                                       // Always must to be parsed
        }
        #endregion
    }
}
