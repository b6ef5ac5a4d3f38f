/*
 * Turns stored catalog content into its read form and turns incoming change-set content into its
 * stored form, by running a chain of JSON parsers chosen per object type. Both directions load the
 * type's schema from the file repository, take up to three parsers from the factory in the fixed
 * order reference, index, multilanguage, and pass one OutputValue through them by ref so each
 * parser sees the previous one's result. Serialize also copies the references, tags and
 * localizable properties the parsers collected, plus one index entry per schema index, back onto
 * the change-set action.
 */
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Serialization.Entities;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Prirenor.Catalog.Server
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CatalogQLJsonParser : ICatalogQLParser
    {
        private IFileRepository _repository;
        private IJsonParsersFactory _parsersFactory;
        private IQueryUtil _queryUtil;

    
        public CatalogQLJsonParser(IFileRepository repository, IJsonParsersFactory parsersFactory, IQueryUtil queryUtil)
        {
            _repository = repository;
            _parsersFactory = parsersFactory;
            _queryUtil = queryUtil;
        
        }

        /// <summary>
        /// Reading direction: rejects objects whose version differs from the schema's, leaves
        /// content that is not valid JSON as stored, and otherwise lets hint attributes on the
        /// object's type drop parsers from the chain.
        /// </summary>
        public void Deserialize(CatalogObject catalogObject)
        {
            //Load the current object's definition
            var schema = _repository.LoadSchema(catalogObject.Type);

            // A mismatch throws before any content is touched; for example, schema version 3 with
            // object version 2 fails here.
            if (catalogObject.Version != schema.Version)
            {
                throw new InvalidContentDefinitionException(
                    $"Version of content not match. The current version is {schema.Version} and the object's version is {catalogObject.Version}");
            }

            // Null content becomes an empty string and no parser runs, so after this method
            // returns the object never holds null content.
            if (catalogObject.Content == null)
            {
                catalogObject.Content = "";
                return;
            }

            // Content that is not valid JSON is left exactly as stored, with no parser run.
            if (!_queryUtil.IsValidJson(catalogObject.Content))
            {
                return;
            }

            var outputValue = new OutputValue(catalogObject.Content);

            // Each flag is true unless the object's enum value carries the matching
            // DoesNotRequire…Hint attribute.
            IEnumerable<IParser> parsers = GetParsers(schema,
                IsRefrenceParserRequired(catalogObject),
                IsIndexParserRequired(catalogObject),
                IsMultilanguageParserRequired(catalogObject)
            );

            
                foreach (var parser in parsers)
                {
                    // The OutputValue is passed by ref, so a parser may replace it and the next
                    // parser works on the replacement.
                    parser.Deserialize(catalogObject, ref outputValue);
                }
        }

        /// <summary>
        /// Writing direction: rebuilds a CatalogObject from the action, runs every parser the
        /// configuration allows, and rewrites the action in place.
        /// </summary>
        public void Serialize(ChangeSetAction action)
        {
            // new Guid throws FormatException on a malformed id, Enum.Parse throws
            // ArgumentException on a type name not in Objects, and a null DeployOnParent counts as
            // false.
            var catalogObject = new CatalogObject()
            {
                Id = new Guid(action.Id),
                Type = (Objects)Enum.Parse(typeof(Objects), action.Type),
                Content = action.Content,
                DeployOnParent = action.DeployOnParent.HasValue && action.DeployOnParent.Value,
                ModifiedByUser = action.ModifiedByUser
            };

            var schema = _repository.LoadSchema(catalogObject.Type);

            var outputValue = new OutputValue(catalogObject.Content);
            // No type hints apply here: all three default flags are true, so only the
            // configuration setting can leave parsers out.
            var parsers = GetParsers(schema);

            foreach (var parser in parsers)
            {
                parser.Serialize(schema, catalogObject, ref outputValue);
            }

            // The parsers' final text becomes the object's content before indexes are built and
            // before anything is copied to the action.
            catalogObject.Content = outputValue.Content;

            ProcessIndexes(action, catalogObject, schema);

            // This must run before the next line: ContentResolved keeps the incoming content, and
            // Content then takes the parsed form.
            action.ContentResolved = action.Content;
            action.Content = catalogObject.Content;
            // References, tags and localizable properties that the parsers gathered on the object
            // are mapped to their string-based change-set forms.
            action.References = catalogObject.References.ConvertAll(
                r => new CatalogReference()
                {
                    PointerId = r.Pointer.ToString(),
                    TargetId = r.Target.ToString()
                });

            action.Tags = catalogObject.Tags.ConvertAll(
                i => new TagValue()
                {
                    TagId = i.TagType.ToString(),
                    Value = i.Value,
                    Name = i.IndexName
                });

            action.Localizable = catalogObject.LocalizableProperties.ConvertAll(
                l => new Localizable()
                {
                    Uri = l.URI.ToString(),
                    ObjContent=l.Content.ToString()
                });
        }

        private void ProcessIndexes(ChangeSetAction action,
            CatalogObject catalogObject,
            Schema objectDefinition)
        {
            // Guarantees a list to append to; entries already on the action are kept and the new
            // ones follow them.
            if (action.Indexes == null)
            {
                action.Indexes = new List<IndexObject>();
            }

            if (objectDefinition.Indexes != null)
            {
                AddIndexesToCatalogObject(action, catalogObject, objectDefinition);
            }
        }

        private void AddIndexesToCatalogObject(ChangeSetAction action, CatalogObject catalogObject, Schema objectDefinition)
        {
            // One IndexObject is added per index the schema defines, and the object's own id is
            // always the last argument.
            foreach (IndexDefinition indexDefinition in objectDefinition.Indexes)
            {
                
                // Example: an action of type "Entity" against an index whose SourceClassType is
                // "Entity" gets the id in both positions; any other type gets null in the second.
                if(IsIndexSourceType(action, indexDefinition)) {
                    action.Indexes.Add(new IndexObject(indexDefinition.Name, catalogObject.Id,catalogObject.Id));
                } else {
                    action.Indexes.Add(new IndexObject(indexDefinition.Name, null, catalogObject.Id));
                }
            }
        }

        private static bool IsIndexSourceType(ChangeSetAction action, IndexDefinition indexDefinition)
        {
            // Plain string equality, so the comparison is ordinal and case-sensitive.
            return action.Type == indexDefinition.SourceClassType;
        }

        private static bool IsRefrenceParserRequired(CatalogObject catalogObject)
        {
            // Looks up the enum field named by the type's value and checks it for the hint
            // attribute; no attribute found means the parser is needed.
            return catalogObject.Type.GetType().GetMember(catalogObject.Type.ToString())[0].GetCustomAttributes(typeof(DoesNotRequireReferenceParsersHint), false).Length == 0;
        }

        private static bool IsIndexParserRequired(CatalogObject catalogObject)
        {
            return catalogObject.Type.GetType().GetMember(catalogObject.Type.ToString())[0].GetCustomAttributes(typeof(DoesNotRequireIndexParsersHint), false).Length == 0;
        }

        private static bool IsMultilanguageParserRequired(CatalogObject catalogObject)
        {
            return catalogObject.Type.GetType().GetMember(catalogObject.Type.ToString())[0].GetCustomAttributes(typeof(DoesNotRequireMultilanguageParsersHint), false).Length == 0;
        }

        /// <summary>
        /// The list order is fixed as reference, index, multilanguage, and both callers run the
        /// parsers in that order.
        /// </summary>
        private List<IParser> GetParsers(Schema def,
            bool requiresReferenceParser = true,
            bool requiresIndexParser = true,
            bool requiresMultilanguageParser = true)
        {
            List<IParser> parsers = new List<IParser>();

            // The reference parser, like the multilanguage one, also needs the configuration
            // switch, while the index parser depends only on its flag.
            if (ExecuteParser())
            {
                if (requiresReferenceParser)
                {
                    parsers.Add(_parsersFactory.GetInstance(JsonParserType.Reference));
                }
            }

            if (requiresIndexParser)
            {
                parsers.Add(_parsersFactory.GetInstance(JsonParserType.Index));
            }

            if (ExecuteParser())
            {
                if (requiresMultilanguageParser)
                {
                    parsers.Add(_parsersFactory.GetInstance(JsonParserType.MultiLanguage));
                }
            }

            return parsers;
        }

        /// <summary>
        /// Indicates whether the temporary catalog parsers are enabled.
        /// </summary>
        /// <returns></returns>
        private bool ExecuteParser()
        {
            // True when the GetCatalogParsersTemp setting is absent or reads as boolean true; a
            // value Convert.ToBoolean cannot parse, such as "yes", throws FormatException.
            return ConfigurationManager.AppSettings["GetCatalogParsersTemp"] == null ||
                   (ConfigurationManager.AppSettings["GetCatalogParsersTemp"] != null
                    && Convert.ToBoolean(ConfigurationManager.AppSettings["GetCatalogParsersTemp"]));
        }
    }
}
