/*
 * Turns an EntityValuesRelational row into an EntityValue catalog object. Ids and flags are
 * copied, and two kinds of data are resolved through database queries. Field values that refer to
 * other entities or to holiday schemas are replaced by the guid that a query returns. The final
 * entity is looked up by its numeric id when it differs from the parent. Each query opens a
 * provider through the injected factory with the configuration passed to BuildCatalogObject, so
 * the mapper holds only the factory between calls.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.RelationalObjects;
using System;
using System.Collections.Generic;
using System.Globalization;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.MD.Persistence;
using Prirenor.DA.Defs;
using Prirenor.DA;
using Prirenor.Metadata.Entities.Values;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.EntityValues.Mappers
{
    /// <summary>
    /// MapperFactoryKeyTypeMapping binds this mapper to EntityValuesRelational objects.
    /// </summary>
    class EntityValuesMapper : IMapper
    {
        private readonly IDataProviderFactory _dataProviderFactory;

        public EntityValuesMapper(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration)
        {
            // The cast throws InvalidCastException if any other relational type is passed in.
            var entityValueRelational = (EntityValuesRelational)relationalObject;

            var entityValueBuild = new EntityValue();
            entityValueBuild.Id = entityValueRelational.GuidEntityValue;
            // Concatenating the guid uses its default hyphenated format, so the name is
            // "entityValues" followed by something like 0f8fad5b-d9cb-469f-a165-70867728950e.
            entityValueBuild.CatalogName = CalculateCatalogName(entityValueRelational.GuidEntityValue);
            entityValueBuild.ParentId = entityValueRelational.GuidEntityParent;
            entityValueBuild.IdEntityValue = entityValueRelational.IdEntity;
                       
            // Fields and FinalEntity may both run queries, so a failure in either aborts the build
            // and no object is returned.
            entityValueBuild.Fields = CalculateFields(entityValueRelational, configuration);
            entityValueBuild.FinalEntity = CalculateFinalEntity(entityValueRelational, configuration);
            entityValueBuild.HolidaySchema = entityValueRelational.HolidaySchema;
            
            entityValueBuild.DeployOnParent = entityValueRelational.DeployOnParent;
            entityValueBuild.Disable = entityValueRelational.Disable;
            
            return entityValueBuild;

        }

        private string CalculateCatalogName(Guid guidEntityValueBuild)
        {
            return "entityValues" + guidEntityValueBuild;
        }

        

        /// <summary>
        /// Builds a new dictionary with the same keys. ValueOfFieldEntityType values are swapped
        /// for the guid that the query returns; every other value is copied as it is.
        /// </summary>
        private Dictionary<Guid, object> CalculateFields(EntityValuesRelational entityValueRelational,
                                                    CConfiguration configuration)
        {
            var myDictionaryFields = new Dictionary<Guid, object>();


            foreach (var field in entityValueRelational.Fields)
            {
                if (field.Value is ValueOfFieldEntityType)
                {
                    myDictionaryFields.Add(field.Key, this.CalculateValueOfFieldEntityType(field.Value, configuration));
                }
                else
                {
                    myDictionaryFields.Add(field.Key, field.Value);
                }
                
            }
            return myDictionaryFields;
        }

        private string CalculateFinalEntity(EntityValuesRelational entityValueRelational,
                                        CConfiguration configuration)
        {
            var guidFinalEntity = string.Empty;

            // When FinalEnt equals IdEntityParent, the parent guid is the final entity. Otherwise
            // its guid is queried by its id. A null query result makes ToString throw.
            if (entityValueRelational.FinalEnt != entityValueRelational.IdEntityParent)
            {
                // The query text is the resource template with FinalEnt substituted by
                // string.Format under the current culture.
                var finalEntityFunction = _dataProviderFactory.CreateDataProvider(configuration)
                                                              .RunQueryScalar(
                                                                string.Format(
                                                                   EntityValuesResources.Select_GuidEntityByIdEnt
                                                                   , entityValueRelational.FinalEnt));

                guidFinalEntity = finalEntityFunction.ToString();

                return guidFinalEntity;
            }

            return entityValueRelational.GuidEntityParent.ToString();
        }

        /// <summary>
        /// Resolves one entity-type field value to a guid through a fresh provider. Holiday-schema
        /// values are looked up by numeric id in HOLIDAYSCHEMA. Other values are looked up by
        /// related entity id and value through a resource query, with an Oracle-specific step
        /// first. The scalar result is returned unchanged, whatever RunQueryScalar gives back.
        /// </summary>
        private object CalculateValueOfFieldEntityType(object value, CConfiguration configuration)
        {
            var provider = _dataProviderFactory.CreateDataProvider(configuration);

            var valueOfFieldEntity = (ValueOfFieldEntityType)value;
            object guidField;

            if (valueOfFieldEntity.IsHolidaySchema)
            {
                // The id is converted to Int64 with the invariant culture before formatting, so
                // only digits reach the SQL text. A non-numeric string makes Convert throw
                // FormatException.
                guidField = provider.RunQueryScalar(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    "SELECT GUIDHOLIDAYSCHEMA FROM HOLIDAYSCHEMA WHERE IDHOLIDAYSCHEMA = {0}",
                                    Convert.ToInt64(valueOfFieldEntity.Value, CultureInfo.InvariantCulture)));
            }
            else
            {
                if (provider.ProviderType == EProviderType.Oracle)
                {
                    // On Oracle the helper function script from the resources is executed before
                    // the select that uses it, on every call.
                    provider.ExecuteQuery(EntityValuesResources.FUNCTIONOracleGetGuidEntityByIdEnt);

                    // The value passes through EscapeSqlLiteral so that a single quote inside a
                    // string value does not end the literal in the template.
                    guidField = provider.RunQueryScalar(
                                    string.Format(
                                        EntityValuesResources.Select_GuidEntityValueRelatedOracle,
                                        valueOfFieldEntity.IdRelatedEntity,
                                        EscapeSqlLiteral(valueOfFieldEntity.Value)));
                }
                else
                {
                    guidField = provider.RunQueryScalar(
                                    string.Format(
                                        EntityValuesResources.Select_GuidEntityValueRelated,
                                        valueOfFieldEntity.IdRelatedEntity,
                                        EscapeSqlLiteral(valueOfFieldEntity.Value)));
                }
            }

            return guidField;
        }

        /// <summary>
        /// Doubles each single quote in string values, so it's becomes it''s. Non-string values,
        /// including null, are returned unchanged.
        /// </summary>
        private static object EscapeSqlLiteral(object value)
        {
            var text = value as string;
            return text == null ? value : text.Replace("'", "''");
        }
    }
}
