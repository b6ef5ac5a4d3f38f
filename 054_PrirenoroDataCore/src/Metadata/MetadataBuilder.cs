/*
 * Turns a JSON description of entities, properties and functions into an XML metadata document by
 * filling placeholder templates from MetadataBuilderResources. The constructor does all of the
 * parsing. It deserializes the text and turns each top-level JSON property into a
 * MetadataModelElement stored in Metadata. Each member of type "function" inside such a property
 * also becomes its own element. Every referenced type name is recorded in ReferenceTypesFound
 * along the way and checked only once the whole model exists, so a type may be used before it is
 * declared. BuildXml then walks Metadata, writing the root first and every other entity, complex
 * type or function after it, and pastes the result into the wrapper template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Metadata.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Metadata
{
    internal class MetadataBuilder
    {
        /// <summary>
        /// Placeholder tokens in the resource templates; each Replace call swaps every occurrence
        /// of its token in the template text.
        /// </summary>
        private const string CONTENT = "@CONTENT@";
        private const string FIELDS = "@FIELDS@";
        private const string NAME = "@NAME@";
        private const string TYPE = "@TYPE@";
        private const string PARAMETERS = "@PARAMETERS@";
        private const string RETURN_TYPE = "@RETURN_TYPE@";
        private const string KEY = "@KEY@";
        private const string KEY_TYPE = "@KEY_TYPE@";
        private const string UNICODE = "@UNICODE@";
        private const string OPENTYPE = "@OPENTYPE@";
        private const string OPENTYPE_TEST = "OpenType=\"true\"";
        /// <summary>
        /// Raw JSON input, kept only so the missing-root exception in BuildEntities can report it.
        /// </summary>
        private string _metadata;

        /// <summary>
        /// Parsed model keyed by type or function name; set once in the constructor and read by
        /// every Build method and by the deferred FunctionKeyField lambdas.
        /// </summary>
        internal MetadataModelTypes Metadata { get; private set; }

        /// <summary>
        /// Maps a referrer, such as "Customer.Orders" or a function name, to the type name it
        /// points at; filled during parsing and checked once in the constructor.
        /// </summary>
        private Dictionary<string, string> ReferenceTypesFound = new Dictionary<string, string>();

        public MetadataBuilder(string metadata)
        {
            _metadata = metadata;
            JObject jsonObject = ParseMetadata(metadata);
            Metadata = ParseTypes(jsonObject);
            // Runs after ParseTypes has finished, so a reference to a type declared later in the
            // JSON is already in Metadata. A name passes if it is a model key or a key of
            // ODataPrimitiveTypes.Mapper; the first name that is neither aborts construction.
            foreach (var typeRef in ReferenceTypesFound)
            {
                var typeName = typeRef.Value;
                if (!Metadata.ContainsKey(typeName) &&
                    !ODataPrimitiveTypes.Mapper.ContainsKey(typeName))
                {
                    throw new oDataMetadataBuilderReferencedTypeNotFoundException(typeName);
                }
            }
        }

        /// <summary>
        /// Builds the document again on every call; the check that a "root" element exists happens
        /// here, not in the constructor, so a model without one parses but fails at this point.
        /// </summary>
        public string BuildXml()
        {
            return BuildWrapper();
        }

        /// <summary>
        /// Any exception from Json.NET is replaced by one exception carrying the raw input, so
        /// callers never see the parser's own exception type.
        /// </summary>
        private JObject ParseMetadata(string metadata)
        {
            try
            {
                return JsonConvert.DeserializeObject<JObject>(metadata);
            }
            catch
            {
                throw new oDataMetadataBuilderInvalidJsonException(metadata);                
            }
        }

        private MetadataModelTypes ParseTypes(JObject json)
        {
            var result = new MetadataModelTypes();
            var items = json.Children();
            // Each top-level JSON property becomes one element keyed by its own name; its function
            // members are then added as extra top-level entries keyed by the function name, while
            // still remaining among the entity's Properties.
            foreach (JProperty propertyBasePath in items)
            {
                var element = ParseFromEntity(propertyBasePath);
                result.Add(propertyBasePath.Name, element);
                // Names starting with "@" are dropped first because "@opentype" holds a plain
                // value, and asking a plain JSON value for a "type" child would throw.
                var functions =
                    propertyBasePath.Value.Children<JProperty>()
                        .Where(j => !j.Name.StartsWith("@"))
                        .Where(j => j.Value.Value<string>("type") == "function")
                        .ToList();
                functions.ForEach(j =>
                {
                    var funcElement = ParseFromFunction(j);
                    result.Add(j.Name, funcElement);
                });
            }
            return result;
        }

        private MetadataModelElement ParseFromEntity(JProperty item)
        {
            IEnumerable<JProperty> properties = item.Value.Children<JProperty>();
            bool openType = false;
            foreach (var jsonProperty in properties)
            {
                if (jsonProperty.Name == "@opentype")
                {
                    // bool.TryParse ignores case, so a JSON true (whose text is "True") and the
                    // string "true" both work; any other value, such as 1, throws.
                    if (!bool.TryParse(jsonProperty.Value.ToString(), out openType))
                    {
                        throw new oDataMetadataBuilderException("Invalid value for @opentype in object $" + item.Name);
                    }
                    continue;
                }
                var type = jsonProperty.Value.Value<string>("type");
                var property = jsonProperty.Value.Value<string>("ref");
                AddReference(item.Name + "." + jsonProperty.Name, property);
                // Only plain properties must name a primitive type here; entity, collection and
                // function members are checked against the model later through the reference
                // recorded above.
                if (type == "property")
                {
                    ParsePropertyTypeName(property);
                }
            }

            // Properties stays a lazy query over the JSON object, so each enumeration re-filters
            // the live members, including the two key lookups below and every BuildFields call.
            properties = properties.Where(p => !p.Name.Equals("@opentype"));
            return new MetadataModelElement
            {
                Name = item.Name,
                Type = item.Name == "root"
                    ? MetadataModelElementType.Root: 
                    MetadataModelElementType.Entity,
                Properties = properties,
                ValidProperties = ParseValidProperties(properties),
                KeyField = properties.Where(j => j.Value.Value<bool>("key")).Select(k => k.Name).FirstOrDefault(),
                KeyType = properties.Where(j => j.Value.Value<bool>("key")).Select(k => k.Value.Value<string>("ref")).FirstOrDefault(),
                OpenType = openType,
                ReferenceType = item.Name
            };
        }

        private HashSet<string> ParseValidProperties(IEnumerable<JProperty> properties)
        {
            return new HashSet<string>(properties.Select(j => j.Name).ToList());
        }

        /// <summary>
        /// A returnType other than "simple", including a missing one, must come with
        /// resultEntityPath or parsing stops. "simple" maps to Simple, "entity" maps to Entity, and
        /// any other value maps to Collection.
        /// </summary>
        private MetadataModelElement ParseFromFunction(JProperty item)
        {
            var parameter = item.Value.Value<JObject>("parameters");
            IEnumerable<JProperty> parameters = (parameter != null) ? parameter.Children<JProperty>() : null;
            var functionReturnType = item.Value.Value<string>("returnType");
            var referenceType = item.Value.Value<string>("ref");
            if ((functionReturnType != "simple") && ( item.Value["resultEntityPath"] == null))
            {
                throw new oDataMetadataBuilderFunctionWithComplexReturnTypeWithoutEntitySetPathException(item.Name, functionReturnType);
            }
            var functionResultEntityPath = item.Value.Value<string>("resultEntityPath");
            AddReference(item.Name, referenceType);
            // FunctionKeyField is a lambda because Metadata is only assigned after ParseTypes
            // returns and the referenced entity may not be parsed yet; it looks up the key on each
            // call. ParsePropertyTypeName with false just returns referenceType as given.
            return new MetadataModelElement
            {
                Name = item.Name,
                Type = MetadataModelElementType.Function,
                ReferenceType = ParsePropertyTypeName(referenceType, false),
                FunctionKeyField = () => Metadata[referenceType].KeyField,
                FunctionParameters = ParseFunctionParameters(item.Name, parameters),
                FunctionUnbounded = item.Value.Value<bool>("unbounded"),
                FunctionReturnType =
                    functionReturnType == "simple"
                        ? MetadataModelFunctionReturnType.Simple
                        : functionReturnType == "entity"
                            ? MetadataModelFunctionReturnType.Entity
                            : MetadataModelFunctionReturnType.Collection,
                FunctionResultEntityPath = functionResultEntityPath
            };
        }

        /// <summary>
        /// A function with no "parameters" object gets an empty list, so the XML builders can
        /// always iterate.
        /// </summary>
        private List<MetadataModelFunctionParameter> ParseFunctionParameters(string functionName, IEnumerable<JProperty> parameters)
        {
            if (parameters == null)
            {
                return new List<MetadataModelFunctionParameter>();
            }
            return parameters.Select(p => ParseFunctionParameter(functionName,p)).ToList();
        }

        /// <summary>
        /// An object value supplies ref and type; "simple" maps to Simple, "entity" maps to Entity
        /// and anything else maps to Collection, and its ref is recorded under "function.parameter"
        /// for the constructor's check.
        /// </summary>
        private MetadataModelFunctionParameter ParseFunctionParameter(string functionName, JProperty parameter)
        {
            if (parameter.Value.Type == JTokenType.Object)
            {
                var parameterBaseTypeName = parameter.Value.Value<string>("ref");
                var parameterType = parameter.Value.Value<string>("type");
                AddReference(functionName + "." + parameter.Name, parameterBaseTypeName);

                return new MetadataModelFunctionParameter()
                {
                    Name = parameter.Name,
                    Type = parameter.Value.Value<string>("ref"),
                    ParameterType =
                        (parameterType == "simple")
                            ? MetadataModelFunctionParameterType.Simple
                            : (parameterType == "entity")
                                ? MetadataModelFunctionParameterType.Entity
                                : MetadataModelFunctionParameterType.Collection
                };
            }
            // A non-object value is itself taken as the type name and treated as simple; it is not
            // added to ReferenceTypesFound, so the constructor never checks it.
            return new MetadataModelFunctionParameter()
            {
                Name = parameter.Name,
                Type = parameter.Value.ToString(),
                ParameterType = MetadataModelFunctionParameterType.Simple
            };
        }

        /// <summary>
        /// Throws when name is not a key of ODataPrimitiveTypes.Mapper and throwException is true;
        /// it always returns the input name, never the mapped value.
        /// </summary>
        private string ParsePropertyTypeName(string name, bool throwException = true)
        {
            string type;
            if (!ODataPrimitiveTypes.Mapper.TryGetValue(name, out type))
            {
                if (throwException)
                {
                    throw new oDataMetadataBuilderInvalidPropertyMappingException(name);
                }
            }
            return name;
        }

        /// <summary>
        /// A repeated referrer key keeps only the last type name written for it.
        /// </summary>
        private void AddReference(string from, string to)
        {
            if (!ReferenceTypesFound.ContainsKey(from))
            {
                ReferenceTypesFound.Add(from, to);
            }
            ReferenceTypesFound[from] = to;
        }
   
        private string BuildWrapper()
        {
            // All entity, complex type and function text is built first, then placed where the
            // wrapper has @CONTENT@.
            return MetadataBuilderResources.wrapper.Replace(CONTENT, BuildEntities());
        }

        /// <summary>
        /// The root is written first and skipped inside the loop; every other element follows in
        /// Metadata's enumeration order, with functions and entities sent to different builders.
        /// </summary>
        private string BuildEntities()
        {
            var builder = new StringBuilder();
            if (!Metadata.ContainsKey("root"))
            {
                throw new oDataMetadataBuilderRootNotFoundException(_metadata);
            }
            builder.Append(BuildRoot(Metadata["root"]));
            foreach (var de in Metadata)
            {
                if (de.Key == "root")
                {
                    continue;
                }
                if (de.Value.Type == MetadataModelElementType.Function)
                {
                    builder.Append(BuildFunction(de.Value));
                }
                else
                {
                    builder.Append(BuildEntity(de.Value));
                }
            }
            return builder.ToString();
        }

        private string BuildRoot(MetadataModelElement entity)
        {
            // fromRoot is set so that the root's entity members become singletons and its
            // collection members become entity sets.
            return
                MetadataBuilderResources.root.Replace(FIELDS, BuildFields(entity.Properties, null, true));
        }

        private string BuildEntity(MetadataModelElement entity)
        {
            // An element with a key field becomes an entity type, and one without a key field
            // becomes a complex type.
            if (entity.KeyField != null)
            {
                return BuildEntityType(entity);
            }
            return BuildComplexType(entity);
        }

        private string BuildEntityType(MetadataModelElement entity)
        {
            // The key member is passed as skip so BuildFields leaves it out; it reaches the
            // template only through @KEY@ and @KEY_TYPE@, with the key type turned into a
            // qualified name.
            return
                MetadataBuilderResources.entityType.Replace(KEY, entity.KeyField)
                    .Replace(KEY_TYPE, MetadataModelElement.GetODataQualifiedName(entity.KeyType))
                    .Replace(NAME, entity.Name)
                    .Replace(FIELDS, BuildFields(entity.Properties, entity.KeyField, false))
                    .Replace(OPENTYPE, entity.OpenType?OPENTYPE_TEST:"");
        }

        private string BuildComplexType(MetadataModelElement entity)
        {
            return
                MetadataBuilderResources.complexType.Replace(NAME, entity.Name)
                    .Replace(FIELDS, BuildFields(entity.Properties, null, false));
        }

        /// <summary>
        /// Branches are tried in order and the first match wins; a missing "navigate" counts as
        /// false. Example: {"type":"collection","ref":"Order","navigate":true} becomes an entity
        /// set under root, a navigation collection elsewhere, and a plain collection field when
        /// navigate is false. Entity and property members share the property template, and a
        /// missing or unknown type throws.
        /// </summary>
        private string BuildFields(IEnumerable<JProperty> properties, string skip = null, bool fromRoot = false)
        {
            var builder = new StringBuilder();
            foreach (var field in properties)
            {
                // Drops the key member of an entity type, which the entity template fills
                // separately.
                if ((skip != null) && (field.Name == skip))
                {
                    continue;
                }
             
                var fieldType = field.Value.Value<string>("type");
                var fieldTypeName = field.Value.Value<string>("ref");
                var fieldNavigate = field.Value.Value<bool>("navigate");
                if (fromRoot && fieldType == "entity")
                {
                    builder.Append(BuildSingletonField(field, fieldTypeName));
                }
                else if (fromRoot && fieldType == "collection")
                {
                    builder.Append(BuildEntitySetField(field, fieldTypeName));
                }
                else if (fieldNavigate && fieldType == "collection")
                {
                    builder.Append(BuildNavigateCollectionField(field, fieldTypeName));
                }
                else if (fieldNavigate && fieldType == "entity")
                {
                    builder.Append(BuildNavigateEntityField(field, fieldTypeName));
                }
                else if (fieldType == "collection")
                {
                    builder.Append(BuildCollectionField(field, fieldTypeName));
                }
                else if (fieldType == "entity")
                {
                    builder.Append(BuildPropertyField(field, fieldTypeName));
                }
                else if (fieldType == "property")
                {
                    builder.Append(BuildPropertyField(field, fieldTypeName));
                }
                else if (fieldType == "function")
                {
                    builder.Append(BuildFunctionField(field));
                }
                else
                {
                    throw new oDataMetadataBuilderInvalidFieldException(field.Name);
                }
            }
            return builder.ToString();
        }

        private string BuildNavigateEntityField(JProperty field, string @ref)
        {
            return
                MetadataBuilderResources.navigateEntityField.Replace(NAME, field.Name)
                    .Replace(TYPE, @ref);
        }

        private string BuildNavigateCollectionField(JProperty field, string @ref)
        {
            return
                MetadataBuilderResources.navigateCollectionField.Replace(NAME, field.Name)
                    .Replace(TYPE, @ref);
        }

        private string BuildSingletonField(JProperty field, string @ref)
        {
            return
                MetadataBuilderResources.singletonField.Replace(NAME, field.Name)
                    .Replace(TYPE, @ref);
        }

        private string BuildEntitySetField(JProperty field, string @ref)
        {
            return
                MetadataBuilderResources.entitySetField.Replace(NAME, field.Name)
                    .Replace(TYPE, @ref);
        }

        private string BuildCollectionField(JProperty field, string @ref)
        {
            return
                MetadataBuilderResources.collectionField.Replace(NAME, field.Name)
                    .Replace(TYPE, @ref);
        }

        private string BuildPropertyField(JProperty field, string @ref)
        {
            // Only property fields convert ref to a qualified name; the navigation, singleton,
            // entity set and collection builders insert ref exactly as written.
            return
                MetadataBuilderResources.propertyField.Replace(NAME, field.Name)
                    .Replace(TYPE, MetadataModelElement.GetODataQualifiedName(@ref));
        }

        private string BuildFunctionField(JProperty field)
        {
            // A function member inside an entity writes text only when "unbounded" is present and
            // true; the function's own definition is emitted separately by BuildFunction.
            return ((field.Value["unbounded"] == null) || (!field.Value.Value<bool>("unbounded"))) ? "" :
                MetadataBuilderResources.functionField.Replace(NAME, field.Name);
        }

        private string BuildFunction(MetadataModelElement function)
        {
            // The unbounded flag picks the template. Collection results are wrapped as
            // Collection(...) before the Unicode test, so Unicode="false" is added only when the
            // return type is exactly Edm.String; a collection of strings gets none.
            var template = 
                function.FunctionUnbounded 
                    ? MetadataBuilderResources.unboundedFunctionType 
                    : MetadataBuilderResources.boundedFunctionType;
            var returnType = function.GetODataReferenceType();
            if (function.FunctionReturnType == MetadataModelFunctionReturnType.Collection)
            {
                returnType = "Collection(" + returnType + ")";
            }
            return
                template.Replace(NAME, function.Name)
                    .Replace(PARAMETERS, BuildFunctionParameters(function))
                    .Replace(UNICODE, returnType == "Edm.String" ? "Unicode=\"false\"" : "")
                    .Replace(RETURN_TYPE, returnType);
        }

        private string BuildFunctionParameters(MetadataModelElement function)
        {
            var builder = new StringBuilder();
            // Parameters are written in the order they appeared in the JSON.
            foreach (var parameter in function.FunctionParameters)
            {
                builder.Append(BuildFunctionParameter(parameter));
            }
            return builder.ToString();
        } 

        private string BuildFunctionParameter(MetadataModelFunctionParameter parameter)
        {
            var type = parameter.Type;
            // Example: a collection parameter of type Order becomes Collection(qualified Order);
            // every other kind gets only the qualified name.
            if (parameter.ParameterType == MetadataModelFunctionParameterType.Collection)
            {
                type = "Collection(" + MetadataModelElement.GetODataQualifiedName(type) + ")";
            }
            else
            {
                type = MetadataModelElement.GetODataQualifiedName(type);
            }
            return
                MetadataBuilderResources.functionParameter.Replace(NAME, parameter.Name)
                    .Replace(TYPE, type);
        }
    }
}
