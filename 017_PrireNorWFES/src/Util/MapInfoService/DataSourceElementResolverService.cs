/*
 * Every public call here checks its arguments, then picks a field-specific IMappingFieldResolver
 * from the injected factory and forwards the call to it unchanged. The resolver kind comes only
 * from the runtime type of an IDataSourceElementField. A model-xpath field gets the model
 * resolver, a literal-xpath field gets the literal resolver, and any other field throws.
 * Array-taking methods accept only array-typed elements, and the accepted kinds differ between
 * IsArrayChildren and the GetArrayValues overloads. No state is kept between calls beyond the
 * factory reference.
 */
namespace PrireNor.WFES.Util.MapInfoService
{
    using Prirenor.Injection.Attributes;
    using PrireNor.PAL;
    using Model;
    using System;
    using Newtonsoft.Json.Linq;

    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DataSourceElementResolverService : IMappingFieldResolverService
    {
        /// <summary>
        /// Queried on every call; whether the factory hands back a new or a shared resolver is up
        /// to its own lifetime rules.
        /// </summary>
        private IMappingFieldResolverFactory _resolverFactory;

        public DataSourceElementResolverService(IMappingFieldResolverFactory resolverFactory)
        {
            _resolverFactory = resolverFactory;
        }

        #region IMappingFieldResolverService Members

        /// <summary>
        /// The resolver is chosen from arrayElement's field, not from element's field, so the array
        /// side alone decides which resolver judges membership.
        /// </summary>
        public bool IsArrayChildren(DataSourceElement arrayElement, DataSourceElement element)
        {
            if (arrayElement==null) throw new ArgumentNullException("arrayElement");
            if (element == null) throw new ArgumentNullException("element");
            // Only the four array kinds are accepted. A plain value element fails here before any
            // resolver is looked up.
            if (arrayElement.Field.FieldType != DataSourceElementType.Array 
                && arrayElement.Field.FieldType != DataSourceElementType.ArrayReplace
                && arrayElement.Field.FieldType != DataSourceElementType.ArrayAppend
                && arrayElement.Field.FieldType != DataSourceElementType.ArrayReplaceWithChildren) 
                throw new ArgumentException("argument arrayElement is not an array");

            // This dispatch runs only after the array-kind check above, so a non-array
            // arrayElement never reaches a resolver.
            IMappingFieldResolver resolverService = _resolverFactory.GetInstance(GetResolverType(arrayElement.Field));
            return resolverService.IsArrayChildren(arrayElement, element);
        }

        /// <summary>
        /// Get array values from a scope
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="arrayElement"></param>
        /// <returns></returns>
        public IDataSourceArrayValue GetArrayValues(IScopeable scope, DataSourceElement arrayElement)
        {
            if (scope == null) throw new ArgumentNullException("scope");
            if (arrayElement == null) throw new ArgumentNullException("arrayElement");
            // Unlike IsArrayChildren, ArrayReplaceWithChildren is rejected here. Only Array,
            // ArrayReplace and ArrayAppend can be loaded directly from a scope.
            if (arrayElement.Field.FieldType != DataSourceElementType.Array
                && arrayElement.Field.FieldType != DataSourceElementType.ArrayReplace
                && arrayElement.Field.FieldType != DataSourceElementType.ArrayAppend)
                throw new ArgumentException("argument arrayElement is not an array");

            IMappingFieldResolver resolverService = _resolverFactory.GetInstance(GetResolverType(arrayElement.Field));
            return resolverService.GetArrayValues(scope, arrayElement);
        }

        /// <summary>
        /// Get array values from an array value
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="arrayValue"></param>
        /// <param name="arrayPosition"></param>
        /// <returns></returns>
        public IDataSourceArrayValue GetArrayValues(IScopeable scope, IDataSourceArrayValue arrayValue,int arrayPosition, DataSourceElement arrayElement)
        {
            if (scope == null) throw new ArgumentNullException("scope");
            if (arrayValue == null) throw new ArgumentNullException("arrayValue");
            // Only negative positions are rejected; 0 passes as the first index despite the
            // message wording.
            if (arrayPosition <= -1) throw new ArgumentException("arrayPosition must be positive");
            if (arrayElement == null) throw new ArgumentNullException("arrayElement");

            // This nested overload has no array-kind check. The resolver comes from
            // arrayElement.Field alone, and arrayValue and arrayPosition are passed through to it
            // unchanged.
            IMappingFieldResolver resolverService = _resolverFactory.GetInstance(GetResolverType(arrayElement.Field));
            return resolverService.GetArrayValues(scope, arrayValue, arrayPosition,arrayElement);
        }

        /// <summary>
        /// Get arry values from a Json String
        /// </summary>
        /// <param name="jsonData">Json String</param>
        /// <param name="arrayElement"></param>
        /// <returns></returns>
        public IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceElement arrayElement)
        {
            if (jsonData == null) throw new ArgumentNullException("jsonData");
            if (arrayElement == null) throw new ArgumentNullException("arrayElement");
            // Same three accepted kinds as the scope overload, so the JSON and scope paths reject
            // the same elements.
            if (arrayElement.Field.FieldType != DataSourceElementType.Array
                && arrayElement.Field.FieldType != DataSourceElementType.ArrayReplace
                && arrayElement.Field.FieldType != DataSourceElementType.ArrayAppend)
                throw new ArgumentException("argument arrayElement is not an array");

            IMappingFieldResolver resolverService = _resolverFactory.GetInstance(GetResolverType(arrayElement.Field));
            return resolverService.GetArrayValues(jsonData, arrayElement);
        }

        /// <summary>
        /// Get arry values from an array value and Json String
        /// </summary>
        /// <param name="jsonData"></param>
        /// <param name="arrayValue"></param>
        /// <param name="arrayPosition"></param>
        /// <returns></returns>
        public IDataSourceArrayValue GetArrayValues(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement)
        {
            if (jsonData == null) throw new ArgumentNullException("jsonData");
            if (arrayValue == null) throw new ArgumentNullException("arrayValue");
            // As in the scope variant, 0 is accepted and only negative positions throw. Element
            // kind is not checked before dispatch.
            if (arrayPosition <= -1) throw new ArgumentException("arrayPosition must be positive");
            if (arrayElement == null) throw new ArgumentNullException("arrayElement");
            
            IMappingFieldResolver resolverService = _resolverFactory.GetInstance(GetResolverType(arrayElement.Field));
            return resolverService.GetArrayValues(jsonData, arrayValue, arrayPosition,arrayElement);
        }


        /// <summary>
        /// Argument checks run in the order arrayValue, jsonData, field, so when several are null
        /// the exception names arrayValue first.
        /// </summary>
        public string ResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field)
        {
            if (arrayValue == null) throw new ArgumentNullException("arrayValue");
            if (jsonData == null) throw new ArgumentNullException("jsonData");
            if (field == null) throw new ArgumentNullException("field");
            if (arrayObjectPosition <= -1) throw new ArgumentException("arrayPosition must be positive");

            IMappingFieldResolver mappingFieldResolver = _resolverFactory.GetInstance(GetResolverType(field));
            return mappingFieldResolver.ResolveArrayValue(jsonData, arrayValue, arrayObjectPosition, field);
        }

        public string ResolveArrayValue(IScopeable scope, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field, string grammaticXpath)
        {
            if (arrayValue == null) throw new ArgumentNullException("arrayValue");
            if (scope == null) throw new ArgumentNullException("scope");
            if (field == null) throw new ArgumentNullException("field");
            // Only null is rejected; an empty xpath string is forwarded to the resolver as is.
            if (grammaticXpath == null) throw new ArgumentNullException("grammaticXpath");
            if (arrayObjectPosition <= -1) throw new ArgumentException("arrayPosition must be positive");

            IMappingFieldResolver mappingFieldResolver = _resolverFactory.GetInstance(GetResolverType(field));
            return mappingFieldResolver.ResolveArrayValue(scope, arrayValue, arrayObjectPosition, field, grammaticXpath);
        }

        public string ResolveValue(IScopeable scope, IDataSourceElementField field, string grammaticXpath)
        {
            if (scope == null) throw new ArgumentNullException("scope");
            if (field == null) throw new ArgumentNullException("field");
            if (grammaticXpath == null) throw new ArgumentNullException("grammaticXpath");
            // The resolver is picked from the field being resolved, so model and literal fields of
            // one mapping can go to different resolvers.
            IMappingFieldResolver mappingFieldResolver = _resolverFactory.GetInstance(GetResolverType(field));
            return mappingFieldResolver.ResolveValue(scope, field, grammaticXpath);
        }

        public string ResolveValue(JObject jsonData, IDataSourceElementField field)
        {
            if (jsonData == null) throw new ArgumentNullException("jsonData");
            if (field == null) throw new ArgumentNullException("field");
            // JSON counterpart of the scope lookup. No xpath is needed because the resolver reads
            // the value from jsonData using the field itself.
            IMappingFieldResolver mappingFieldResolver = _resolverFactory.GetInstance(GetResolverType(field));
            return mappingFieldResolver.ResolveValue(jsonData, field);
        }

        public string GetJsonCompleteArrayPropertyName(DataSourceElement arrayElement, IDataSourceElementField field)
        {
            if (arrayElement == null) throw new ArgumentNullException("arrayElement");
            if (field == null) throw new ArgumentNullException("field");
            // Unlike IsArrayChildren, the resolver here is chosen from field, not from
            // arrayElement.
            IMappingFieldResolver mapFornt = _resolverFactory.GetInstance(GetResolverType(field));
            return mapFornt.GetJsonCompleteArrayPropertyName(arrayElement,field);
        }

        public string GetJsonCompletePropertyName(IDataSourceElementField field)
        {
            if (field == null) throw new ArgumentNullException("field");
            IMappingFieldResolver mapFornt = _resolverFactory.GetInstance(GetResolverType(field));
            return mapFornt.GetJsonCompletePropertyName(field);
        }

        #endregion
        #region Private Methods        

        /// <summary>
        /// The is checks also match subclasses, and the model-xpath check runs first. A field of
        /// any other type, and a null Field reaching here from an element, both end in
        /// InvalidOperationException.
        /// </summary>
        private ResolverType GetResolverType(IDataSourceElementField field)
        {
            if (field is DataSourceElementFieldModelXpath) return ResolverType.ModelResolver;
            if (field is DataSourceElementFieldLiteralXpath) return ResolverType.LiteralResolver;
            throw new InvalidOperationException("field not supported");
        }
        #endregion
    }
}
