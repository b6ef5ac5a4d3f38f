/*
 * Combines the persistence-backed reusable value object base with the context an
 * XPathSimpleMappingSoaVo is resolved in: a context entity plus optionally a task or a workflow.
 * Each constructor passes the serialized text, persistence manager and advice object to the base.
 * It then sets all three context fields, with the unused ones explicitly null, and only then reads
 * ValueObject into _valueObject. Unlike XPathFilterWrapper, the context arguments come before the
 * base arguments.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Commons.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.Parser
{
    public class XPathSimpleMappingSoaWrapper : ReusableValueObjectWrapper<XPathSimpleMappingSoaVo,XPathSimpleMappingSoaManagerVo,string>
    {
        private Entity _contextEntity;
        private Task _contextTask;
        private Workflow _contextWorkflow;

        public Entity ContextEntity { get { return _contextEntity; } }

        public Task ContextTask { get { return _contextTask; } }

        public Workflow ContextWorkflow { get { return _contextWorkflow; } }

        public XPathSimpleMappingSoaWrapper(Entity contextEntity,Task contextTask, string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise )
            : base(serializeFormat,persistenceManager,innerAdvise)
        {
            _contextEntity = contextEntity;
            _contextTask = contextTask;
            _contextWorkflow = null;
            // Placed after the context assignments so those fields hold their final values when
            // the base ValueObject getter runs and its result is stored.
            _valueObject = this.ValueObject;
        }

        public XPathSimpleMappingSoaWrapper(Entity contextEntity, Workflow contextWorkflow, string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise)
            : base(serializeFormat, persistenceManager, innerAdvise)
        {
            _contextEntity = contextEntity;
            _contextTask = null;
            _contextWorkflow = contextWorkflow;
            _valueObject = this.ValueObject;
        }

        public XPathSimpleMappingSoaWrapper(Entity contextEntity, string serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise)
            : base(serializeFormat, persistenceManager, innerAdvise)
        {
            _contextEntity = contextEntity;
            _contextTask = null;
            _contextWorkflow = null;
            _valueObject = this.ValueObject;
        }
    }
}
