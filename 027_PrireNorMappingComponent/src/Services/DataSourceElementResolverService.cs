/*
 * Checks arguments, then hands each field-resolution call to a resolver taken from the injected
 * factory, chosen by the concrete class of a field. Model-XPath fields go to the model resolver
 * and literal-XPath fields to the literal resolver; any other field class throws. The factory
 * reference is the only state. It is set once in the constructor and shared by every call, which
 * matters because the attribute registers the service as a singleton. Array-oriented calls choose
 * the resolver from the array element's own Field, while value and property-name calls choose it
 * from the field argument.
 */
using System;
using PrireNor.MappingComponent.Model;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace PrireNor.MappingComponent.Services
{
    [DefaultInterfaceImplementation(LifetimeScope =LifetimeScopeType.Singleton)]
    class DataSourceElementResolverService : IMappingFieldResolverService
    {
        /// <summary>
        /// Set only in the constructor; every public method asks it for a resolver on each call, so
        /// no resolver is cached here.
        /// </summary>
        private IMappingFieldResolverFactory _resolverFactory;

        public DataSourceElementResolverService(IMappingFieldResolverFactory resolverFactory)
        {
            _resolverFactory = resolverFactory;
        }       

        public Boolean IsArrayChildren(DataSourceElement arrayElement, DataSourceElement element)
        {
            if (arrayElement == null) { throw new ArgumentNullException("arrayElement"); }
            if (element == null) { throw new ArgumentNullException("element"); }
            // Only the four array field types are accepted here. The resolver is picked from
            // arrayElement.Field, so the child element's field type plays no part in the choice.
            if (arrayElement.Field.FieldType != DataSourceElementType.Array && arrayElement.Field.FieldType != DataSourceElementType.ArrayReplace && arrayElement.Field.FieldType != DataSourceElementType.ArrayAppend && arrayElement.Field.FieldType != DataSourceElementType.ArrayReplaceWithChildren) { throw new ArgumentException("argument arrayElement is not an array"); }

            return _resolverFactory.GetInstance(GetResolverType(arrayElement.Field)).IsArrayChildren(arrayElement, element);
        }

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceElement arrayElement)
        {
            if (jsonData == null) { throw new ArgumentNullException("jsonData"); }
            if (arrayElement == null) { throw new ArgumentNullException("arrayElement"); }

            // The first test can only fail when the field type is Array and the element type is
            // also Array, and the second rejects all four array kinds, so in practice only
            // non-array field types are refused.
            if ((arrayElement.Field.FieldType != DataSourceElementType.Array || arrayElement.ElementType != DataSourceElementType.Array)
                && (arrayElement.Field.FieldType != DataSourceElementType.Array && arrayElement.Field.FieldType != DataSourceElementType.ArrayReplace
                && arrayElement.Field.FieldType != DataSourceElementType.ArrayAppend && arrayElement.Field.FieldType != DataSourceElementType.ArrayReplaceWithChildren))
            {
                throw new ArgumentException("argument arrayElement is not an array");
            }

            // Reached only for array field types, as shown by the check above; the resolver is
            // again chosen from arrayElement.Field.
            return _resolverFactory.GetInstance(GetResolverType(arrayElement.Field)).GetArrayValues(jsonData, arrayElement);
        }

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement)
        {
            if (jsonData == null) { throw new ArgumentNullException("jsonData"); }
            if (arrayValue == null) { throw new ArgumentNullException("arrayValue"); }
            // Zero passes, so only negative positions are refused: 0 is accepted and -1 throws.
            if (arrayPosition <= -1) { throw new ArgumentException("arrayPosition must be positive"); }
            if (arrayElement == null) { throw new ArgumentNullException("arrayElement"); }

            // Unlike the overload above, this one does not check that arrayElement is an array
            // before delegating.
            return _resolverFactory.GetInstance(GetResolverType(arrayElement.Field)).GetArrayValues(jsonData, arrayValue, arrayPosition, arrayElement);
        }

        public object ResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field)
        {
            // arrayValue is checked before jsonData, so when both are null the exception names
            // arrayValue.
            if (arrayValue == null) { throw new ArgumentNullException("arrayValue"); }
            if (jsonData == null) { throw new ArgumentNullException("jsonData"); }
            if (field == null) { throw new ArgumentNullException("field"); }
            if (arrayObjectPosition <= -1) { throw new ArgumentException("arrayPosition must be positive"); }

            // Here the resolver comes from the field argument, not from any array element.
            return _resolverFactory.GetInstance(GetResolverType(field)).ResolveArrayValue(jsonData, arrayValue, arrayObjectPosition, field);
        }

        public object ResolveValue(JObject jsonData, IDataSourceElementField field)
        {
            if (jsonData == null) { throw new ArgumentNullException("jsonData"); }
            if (field == null) { throw new ArgumentNullException("field"); }

            // No array check applies; any field class that GetResolverType supports is passed
            // straight on.
            return _resolverFactory.GetInstance(GetResolverType(field)).ResolveValue(jsonData, field);
        }

        public string GetJsonCompleteArrayPropertyName(DataSourceElement arrayElement, IDataSourceElementField field)
        {
            if (arrayElement == null) { throw new ArgumentNullException("arrayElement"); }
            if (field == null) { throw new ArgumentNullException("field"); }

            // The resolver is chosen from field, so arrayElement may belong to a different
            // resolver kind than the one answering.
            return _resolverFactory.GetInstance(GetResolverType(field)).GetJsonCompleteArrayPropertyName(arrayElement, field);
        }

        public string GetJsonCompletePropertyName(IDataSourceElementField field)
        {
            if (field == null) { throw new ArgumentNullException("field"); }
           
            return _resolverFactory.GetInstance(GetResolverType(field)).GetJsonCompletePropertyName(field);
        }

        /// <summary>
        /// Every public method calls this after its null checks. Any field that is neither XPath
        /// class therefore ends with the InvalidOperationException below rather than an argument
        /// exception.
        /// </summary>
        private ResolverType GetResolverType(IDataSourceElementField field)
        {
            if ((field is DataSourceElementFieldModelXpath))
                return ResolverType.ModelResolver;
            else if ((field is DataSourceElementFieldLiteralXpath))
                return ResolverType.LiteralResolver;

            throw new InvalidOperationException("field not supported");
        }
    }
}
