/*
 * Declares the business key contracts: a two-value key kind, a facade for building keys, the two
 * builder interfaces it mirrors, and a uniqueness result for key attributes. IBusinessKeyFacade
 * repeats every BuildFrom, BuildBusinessKeyForAdding and BuildLocalBusinessKey overload of
 * IBusinessKeyValueBuilder, together with the BuildMetadata of IBusinessKeyMetadataBuilder, so
 * callers can reach both through one type. Keys can be built from attribute arrays, dictionaries,
 * DataRows, raw value arrays, local keys or an external data source. Only the external source
 * overload returns a BusinessKeyResult, which carries the IsIncomplete flag.
 */
using System.Collections.Generic;
using System.Data;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Implicit values are LegacyBusinessKey = 0 and NewLogicBusinessKey = 1, so a
    /// default-initialized field reads as LegacyBusinessKey.
    /// </summary>
    internal enum EBusinessKeyType
    {
        LegacyBusinessKey,
        NewLogicBusinessKey
    }

    internal interface IBusinessKeyFacade
    {
        BusinessKeyValue BuildFrom(CAttribute[] keyAttributes);
        /// <summary>
        /// mapping defaults to null here, while the matching builder overload has no default, so
        /// facade callers may leave it out.
        /// </summary>
        BusinessKeyValue BuildFrom(BusinessKeyMetadata businessKeyMetadata, Dictionary<string, object> data, Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties, EntityColumnMapping mapping = null);
        BusinessKeyValue BuildFrom(BusinessKeyMetadata businessKeyMetadata, DataRow dataRow, Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties, EntityColumnMapping columnMapping = null);
        /// <summary>
        /// Takes the entity's IMetadataEntity instead of a BusinessKeyMetadata, with an isLocal
        /// flag.
        /// </summary>
        BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, DataRow dataRow, bool isLocal);
        BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, object[] keyValues);
        BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, LocalBusinessKeyValue localBusinessKey);
        /// <summary>
        /// Returns BusinessKeyResult instead of a bare key, so the caller can check IsIncomplete.
        /// </summary>
        BusinessKeyResult BuildFrom(BusinessKeyMetadata businessKeyMetadata, IExternalDataSource dataSource, Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties);
        BusinessKeyValueForAdding BuildBusinessKeyForAdding(BusinessKeyMetadata businessKeyMetadata, Dictionary<string, object> htAddColsValues, Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties);
        LocalBusinessKeyValue BuildLocalBusinessKey(IMetadataEntity entityMetadata, BusinessKeyValue businessKey);
        LocalBusinessKeyValue BuildLocalBusinessKey(IMetadataEntity entityMetadata, object[] keyValues);

        /// <summary>
        /// Same signature as IBusinessKeyMetadataBuilder.BuildMetadata, with mapping optional.
        /// </summary>
        BusinessKeyMetadata BuildMetadata(
            IMetadataAttribute[] metadataKeyAttributes,
            BusinessKeyMapping mapping = null);
    }

    /// <summary>
    /// Builds BusinessKeyMetadata from attribute metadata, apart from building values.
    /// </summary>
    internal interface IBusinessKeyMetadataBuilder
    {
        BusinessKeyMetadata BuildMetadata(
            IMetadataAttribute[] metadataKeyAttributes,
            BusinessKeyMapping mapping = null);
    }

    /// <summary>
    /// The value-building half: the same overloads the facade exposes, without BuildMetadata.
    /// </summary>
    internal interface IBusinessKeyValueBuilder
    {
        BusinessKeyValue BuildFrom(CAttribute[] keyAttributes);

        /// <summary>
        /// No default for mapping here, so callers through this interface must pass it, even if it
        /// is null.
        /// </summary>
        BusinessKeyValue BuildFrom(
            BusinessKeyMetadata businessKeyMetadata,
            Dictionary<string, object> htAddColsValues,
            Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties,
            EntityColumnMapping mapping);

        BusinessKeyValue BuildFrom(
            BusinessKeyMetadata businessKeyMetadata,
            DataRow dataRow,
            Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties,
            EntityColumnMapping mapping);

        BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, object[] keyValues);
        BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, DataRow drKeyValues, bool isLocal);
        BusinessKeyValue BuildFrom(IMetadataEntity entityMetadata, LocalBusinessKeyValue localBusinessKey);


        BusinessKeyResult BuildFrom(
            BusinessKeyMetadata businessKeyMetadata,
            IExternalDataSource instanceRow,
            Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties);

        BusinessKeyValueForAdding BuildBusinessKeyForAdding(
            BusinessKeyMetadata businessKeyMetadata,
            Dictionary<string, object> htAddColsValues,
            Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties);

        LocalBusinessKeyValue BuildLocalBusinessKey(IMetadataEntity entityMetadata, BusinessKeyValue businessKey);
        LocalBusinessKeyValue BuildLocalBusinessKey(IMetadataEntity entityMetadata, object[] keyAttributeValues);
    }

    /// <summary>
    /// Implicit values are OK = 0, NullValuesFound = 1 and RepeatedValuesFound = 2, so a default
    /// value reads as OK.
    /// </summary>
    public enum EKeyAttribUniqueness
    {
        OK,
        NullValuesFound,
        RepeatedValuesFound
    }
}
