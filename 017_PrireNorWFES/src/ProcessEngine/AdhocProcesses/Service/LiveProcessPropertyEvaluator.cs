/*
 * Shared base for evaluators that append a behaviour tag for an ad hoc data schema property; each
 * subclass overrides AddValueTobehaviorList using the checks here. Subject validation combines
 * predefined values, basic types and entity sources of Parameter or System type, and content
 * validation adds image and file types.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using PrireNor.Web.Interfaces.PAL;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Interfaces.Entities;


namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    public abstract class LiveProcessPropertyEvaluator
    {
        private readonly IBACEntityManagerUtilServices _entityManagerUtil;
        private static readonly Guid GUIDWFUSER = new Guid("35e453a0-755d-4171-80ed-f2618b092ede");

        private static readonly List<AdhocPropertyType> adhocPropertyImageOrFileTypes = new List<AdhocPropertyType>
        {
            AdhocPropertyType.Image,
            AdhocPropertyType.File
        };
        private static readonly List<AdhocPropertyType> adhocPropertyDataSourceTypes = new List<AdhocPropertyType>
        {
            AdhocPropertyType.Entity,
            AdhocPropertyType.EntityCollection
        };
        private static readonly List<AdhocPropertyType> adhocPropertyBasicTypes = new List<AdhocPropertyType>
        {
            AdhocPropertyType.Text,
            AdhocPropertyType.Integer,
            AdhocPropertyType.Boolean,
            AdhocPropertyType.Date,
            AdhocPropertyType.Decimal
        };
        public abstract void AddValueTobehaviorList(AdhocDataSchemaProperty property, List<string> behaviorList);

        protected LiveProcessPropertyEvaluator( IBACEntityManagerUtilServices entityManagerUtil )
        {
            _entityManagerUtil = entityManagerUtil;
        }
        public bool IsPredefinedProperty(AdhocDataSchemaProperty property)
        {
            // DecisionOption properties never count as predefined, even when they carry predefined
            // values.
            return property.PredefinedValues != null && property.PredefinedValues.Count > 0 && property.Type != AdhocPropertyType.DecisionOption;
        }

        public bool IsPropertyRelatedToWfUser(AdhocDataSchemaProperty property)
        {
            // True only for Entity or EntityCollection properties sourced from an entity whose
            // RelatedEntity equals GUIDWFUSER.
            return (property.Type == AdhocPropertyType.Entity || property.Type == AdhocPropertyType.EntityCollection) && property.Source == AdhocPropertySourceType.Entity && property.RelatedEntity == GUIDWFUSER;
        }
        public bool GetSubjectValidations(AdhocDataSchemaProperty property)
        {
            // The checks short-circuit in order, so the entity type lookup runs only for
            // properties that have no predefined values and are not basic types.
            return IsPredefinedProperty(property) || IsBasicProperty(property)  || IsPropertyWithParametricOrsystemDataSource(property);
        }
        public static bool IsBasicProperty(AdhocDataSchemaProperty property)
        {
            // Reads Type.Value, so a property with no type throws InvalidOperationException here,
            // as it does in the other type-list checks.
            return adhocPropertyBasicTypes.Contains(property.Type.Value);
        }
        public bool IsPropertyWithParametricOrsystemDataSource(AdhocDataSchemaProperty property)
        {
            var isParametricOrSystemDataSourceProp = false;
            // A null RelatedEntity becomes Guid.Empty, so the lookup below is skipped and the
            // result stays false.
            var relatedEntity = property.RelatedEntity ?? Guid.Empty;

            if (adhocPropertyDataSourceTypes.Contains(property.Type.Value) && relatedEntity != Guid.Empty)
            {
                try
                {
                    var propEntityType = _entityManagerUtil.GetEntityType(relatedEntity);
                    isParametricOrSystemDataSourceProp = propEntityType == EntityType.Parameter || propEntityType == EntityType.System;
                }
                catch (Exception)
                {
                    isParametricOrSystemDataSourceProp = false;
                }
            }
                
            return isParametricOrSystemDataSourceProp;
        }
        public bool GetContentValidations(AdhocDataSchemaProperty property) 
        {
            // Image and File are not basic types, so on their type alone they pass content
            // validation but not subject validation.
            return GetSubjectValidations(property) || IsImageOrFile(property) ;
        }
        public bool IsImageOrFile(AdhocDataSchemaProperty property)
        {
            return adhocPropertyImageOrFileTypes.Contains(property.Type.Value);
        }
    }
}
