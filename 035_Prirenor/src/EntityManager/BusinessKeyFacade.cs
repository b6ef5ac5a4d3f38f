/*
 * Forwards each business-key operation to one of two collaborators. Building key values goes to a
 * builder that is chosen once, in the constructor, and building key metadata goes to the injected
 * metadata builder. The constructor asks the logic selector for the key type, then asks the
 * factory for the matching builder and keeps it in a readonly field. So, for a given instance, a
 * change to the setting has no effect after construction. Every public method passes its arguments
 * through unchanged and returns the collaborator's result as is.
 */
using System.Collections.Generic;
using System.Data;

using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.ServiceLocator;

using PrireNor.EntityManager.Entity.ExternalSourceProperties;

namespace PrireNor.EntityManager
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class BusinessKeyFacade : IBusinessKeyFacade
    {
        private readonly IBusinessKeyValueBuilder _keyBuilder;
        private readonly IBusinessKeyMetadataBuilder _metadataBuilder;
        public BusinessKeyFacade(
            IBusinessKeyValueBuilderFactory businessKeyFacadeFactory,
            IBusinessKeyMetadataBuilder metadataBuilder)
        {
            // The selector is read only here, so the builder picked now serves every BuildFrom and
            // BuildLocalBusinessKey call on this instance.
            EBusinessKeyType businessKeyLogic = BusinessKeyLogicSelector.GetBusinessKeyLogic();
            _keyBuilder = businessKeyFacadeFactory.GetInstance(businessKeyLogic);
            _metadataBuilder = metadataBuilder;
        }

        public BusinessKeyValue BuildFrom(CAttribute[] keyAttributes)
        {
            return _keyBuilder.BuildFrom(keyAttributes);
        }

        public BusinessKeyValue BuildFrom(
            BusinessKeyMetadata businessKeyMetadata,
            Dictionary<string, object> data,
            IExternalSourceProperties externalSourceProperties,
            EntityColumnMapping mapping)
        {
            return _keyBuilder.BuildFrom(businessKeyMetadata, data, externalSourceProperties, mapping);
        }

        public BusinessKeyValue BuildFrom(
            BusinessKeyMetadata businessKeyMetadata, DataRow dataRow,
            IExternalSourceProperties externalSourceProperties, EntityColumnMapping mapping)
        {
            return _keyBuilder.BuildFrom(businessKeyMetadata, dataRow, externalSourceProperties, mapping);
        }

        public BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, LocalBusinessKeyValue localBusinessKey)
        {
            return _keyBuilder.BuildFrom(entityMetadata, localBusinessKey);
        }

        /// <summary>
        /// Unlike the other BuildFrom overloads, this one returns a BusinessKeyResult rather than a
        /// BusinessKeyValue.
        /// </summary>
        public BusinessKeyResult BuildFrom(BusinessKeyMetadata businessKeyMetadata,
            IExternalDataSource dataSource, IExternalSourceProperties externalSourceProperties)
        {
            return _keyBuilder.BuildFrom(businessKeyMetadata, dataSource, externalSourceProperties);
        }

        public BusinessKeyValueForAdding BuildBusinessKeyForAdding(BusinessKeyMetadata businessKeyMetadata,
            Dictionary<string, object> data, IExternalSourceProperties externalSourceProperties)
        {
            return _keyBuilder.BuildBusinessKeyForAdding(businessKeyMetadata, data, externalSourceProperties);
        }

        public LocalBusinessKeyValue BuildLocalBusinessKey(IMetadataEntity entityMetadata, BusinessKeyValue businessKey)
        {
            return _keyBuilder.BuildLocalBusinessKey(entityMetadata, businessKey);
        }

        public LocalBusinessKeyValue BuildLocalBusinessKey(IMetadataEntity entityMetadata, object[] keyAttributeValues)
        {
            return _keyBuilder.BuildLocalBusinessKey(entityMetadata, keyAttributeValues);
        }

        /// <summary>
        /// isLocal is not interpreted here; the chosen builder decides what it changes.
        /// </summary>
        public BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, DataRow dataRow, bool isLocal)
        {
            return _keyBuilder.BuildFrom(entityMetadata, dataRow, isLocal);
        }

        /// <summary>
        /// This is the only method served by the metadata builder rather than the key builder. When
        /// the caller omits mapping, null is passed on as is.
        /// </summary>
        public BusinessKeyMetadata BuildMetadata(IMetadataAttribute[] metadataKeyAttributes, 
            BusinessKeyMapping mapping = null)
        {
            return _metadataBuilder.BuildMetadata(metadataKeyAttributes, mapping);
        }

        public BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, object[] keyValues)
        {
            return _keyBuilder.BuildFrom(entityMetadata, keyValues);
        }
    }
}
