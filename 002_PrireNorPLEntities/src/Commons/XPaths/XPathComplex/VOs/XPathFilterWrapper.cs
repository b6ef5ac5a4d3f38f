/*
 * Combines the persistence-backed reusable value object base with the context an XPathFilterVO is
 * resolved in: context entity, global context entity and optionally a task or a workflow. Each
 * constructor passes the serialized text, persistence manager and advice object to the base,
 * stores its context, then reads ValueObject into _valueObject. The three constructors differ only
 * in which of task or workflow they take. The one not given stays null, and the last constructor
 * takes neither.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.ManagerVOs;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs
{
    public class XPathFilterWrapper : ReusableValueObjectWrapper<XPathFilterVO, XPathFilterManagerVO, string>
    {
        private readonly Entity _contextEntity;
        private readonly Entity _globalContextEntity;
        private readonly Task _contextTask;
        private readonly Workflow _contextWorkflow;

        public Entity ContextEntity { get { return _contextEntity; } }
        public Entity GlobalContextEntity { get { return _globalContextEntity; } }
        public Task ContextTask { get { return _contextTask; } }
        public Workflow ContextWorkflow { get { return _contextWorkflow; } }

        public XPathFilterWrapper(string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise, Entity contextEntity, Task contextTask, Entity globalContextEntity)
            : base(serializeFormat, persistenceManager, innerAdvise) 
        {
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _contextTask = contextTask;
            // Runs after the context fields are assigned, so they already hold their values when
            // the base ValueObject getter is read and its result is stored in _valueObject.
            _valueObject = this.ValueObject;
        }

        public XPathFilterWrapper(string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise, Entity contextEntity, Workflow contextWorkflow, Entity globalContextEntity)
            : base(serializeFormat, persistenceManager, innerAdvise)
        {
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _contextWorkflow = contextWorkflow;
            _valueObject = this.ValueObject;
        }

        /// <summary>
        /// Without a task or workflow, ContextTask and ContextWorkflow both return null.
        /// </summary>
        public XPathFilterWrapper(string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise, Entity contextEntity, Entity globalContextEntity)
            : base(serializeFormat, persistenceManager, innerAdvise)
        {
            _contextEntity = contextEntity;
            _globalContextEntity = globalContextEntity;
            _valueObject = this.ValueObject;
        }
    }
}
