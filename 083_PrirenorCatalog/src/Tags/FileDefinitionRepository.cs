/*
 * Loads a tag schema for each object type from a JSON array and serves those schemas by type. The
 * array comes from the file named by the RepositoryFileName setting, or from an embedded resource
 * when that setting is empty. The constructor wraps loading in a thread-safe Lazy, so the source
 * is read and parsed on the first use of Definitions, and later lookups and registrations work on
 * that cached ConcurrentDictionary. LoadAllSchemas rereads and reparses the source on every call
 * and never touches the cache. Each JSON entry becomes a Schema holding a version, tag
 * definitions, i18n rules and index definitions.
 */
using System;
using Prirenor.Catalog.Resources;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using System.Collections.Concurrent;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Prirenor.Catalog.Tags
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class FileDefinitionRepository : IFileRepository
    {
        public const string RepositoryFileNameKey = "RepositoryFileName";
        public const string DefaultRepositoryFileName = "DefinitionRepository.json";
        private const string BY_TAG = "byTag";
        private const string BY_JSON_PATH = "byJsonPath";
        private ISettingsReader _settingsReader;
        /// <summary>
        /// Cache of schemas keyed by object type, built once from the repository JSON and then
        /// changed only by LoadSchema and RegisterSchema.
        /// </summary>
        private Lazy<ConcurrentDictionary<Objects, Schema>> _definitions;

        public FileDefinitionRepository(ISettingsReader settingsReader)
        {
            // The factory runs on first access, after the constructor has set _settingsReader.
            // Passing true makes concurrent first callers share a single load.
            _definitions = new Lazy<ConcurrentDictionary<Objects, Schema>>(() =>
            {
                return LoadSchemas();
            }, true);

            this._settingsReader = settingsReader;
        }

        private ConcurrentDictionary<Objects, Schema> Definitions {
            get {
                return _definitions.Value;
            }
        }

        public int GetSchemaVersion(Objects type)
        {
            Schema tagList = LoadSchema(type);

            return tagList.Version;
        }

        public Schema LoadSchema(Objects type)
        {
            // A type missing from the repository gets an empty Schema stored in the cache, so
            // later calls return that same instance.
            Func<Objects, Schema> addValue = delegate (Objects objectType)
            {
                return new Schema(string.Empty);
            };

            return Definitions.GetOrAdd(type, addValue);
        }

        public SortedList<Objects, Schema> LoadAllSchemas()
        {
            JArray jsonSchemas = ReadRepositoryDefinition();
            return ProcessSchemas(jsonSchemas);
        }

        public TagDefinition LoadTagDefinitionByName(Objects type, string definitionName)
        {
            var schema = LoadSchema(type);
            // Returns null when no tag has that name; the comparison is ordinal and
            // case-sensitive.
            return schema.Tags.Find(def => def.Name.Equals(definitionName));
        }
        
        public TagDefinition LoadTagDefinitionByGuid(Objects type, Guid id)
        {
            var schema = LoadSchema(type);
            return schema.Tags.Find(def => def.Id.Equals(id));
        }

        public void RegisterSchema(Objects type, Schema newDef)
        {
            if (newDef == null) { throw new ArgumentNullException("newDef"); }
            string errorMessage;
            // A schema whose tags clash on id, name or source is rejected before it can reach the
            // cache.
            if (!ValidateSchema(newDef, out errorMessage)) { throw new Exception(errorMessage); }

            Func<Objects, Schema, Schema> setValue = delegate (Objects objectType, Schema oldSchema)
            {
                return newDef;
            };

            // Both the add value and the update delegate yield newDef, so any earlier schema for
            // the type is replaced.
            Definitions.AddOrUpdate(type, newDef, setValue);
        }
        
        /// <summary>
        /// Compares every pair of tags once, so zero or one tag always passes. Within a pair, later
        /// checks overwrite the message: if tags A and B share both name and source, the message
        /// reports the source. Checking stops at the first clashing pair.
        /// </summary>
        private bool ValidateSchema(Schema def, out string errorMessage)
        {
            errorMessage = null;
            var errorMessageTemplate = "There is already a tagdefinition with {0}: {1}";
            for (int i = 0; i < def.Tags.Count - 1; i++)
            {
                for (int j = i + 1; j < def.Tags.Count; j++)
                {
                    if (def.Tags[i].Id.Equals(def.Tags[j].Id)) { errorMessage = string.Format(errorMessageTemplate, "id", def.Tags[i].Id); }
                    if (def.Tags[i].Name.Equals(def.Tags[j].Name)) { errorMessage = string.Format(errorMessageTemplate, "name", def.Tags[i].Name); }
                    if (def.Tags[i].Source.Equals(def.Tags[j].Source)) { errorMessage = string.Format(errorMessageTemplate, "source", def.Tags[i].Source); }

                    if (errorMessage != null) { return false; }
                }
            }
            return true;
        }

        private ConcurrentDictionary<Objects, Schema> LoadSchemas()
        {
            JArray jsonSchemas = ReadRepositoryDefinition();
            // Called only from the Lazy factory, so the cache is filled from the repository once
            // per instance.
            return new ConcurrentDictionary<Objects, Schema>(ProcessSchemas(jsonSchemas));
        }

        private SortedList<Objects, Schema> ProcessSchemas(JArray jsonSchemas)
        {
            // SortedList orders schemas by enum value, and Add throws if two entries name the same
            // type.
            SortedList<Objects, Schema> definitions = new SortedList<Objects, Schema>();
            foreach (var token in jsonSchemas)
            {
                var jsonSchema = (JObject)token;
                Schema schema = new Schema(string.Empty);
                // Enum.Parse throws when the type string is not an Objects member, which stops the
                // whole load.
                Objects objectType = (Objects)Enum.Parse(typeof(Objects), (string)jsonSchema["type"]);
                schema.Version = (int)jsonSchema["version"];
                // The tags, i18n and indexes sections are optional; a schema without them keeps
                // empty lists.
                if (jsonSchema["tags"] != null)
                {
                    foreach (var tagJsonToken in (JArray)jsonSchema["tags"])
                    {
                        JObject jsonTag = (JObject)tagJsonToken;
                        schema.Tags.Add(LoadTagDefinition(jsonTag));
                    }
                }
                AnalizeMultilanguage(jsonSchema, schema);
                AddIndexesToSchema(jsonSchema, schema);
                definitions.Add(objectType, schema);

            }
            return definitions;
        }

        private JArray ReadRepositoryDefinition()
        {
            JArray definitionRepository = null;
            string repositoryFileName = _settingsReader.GetSetting(RepositoryFileNameKey);

            // An empty or missing setting selects the embedded resource; otherwise the value is
            // opened as a file path, and a path that is not rooted resolves against the current
            // directory.
            if(string.IsNullOrEmpty(repositoryFileName))
            {
                // The top-level JSON must be an array, or the JArray cast throws.
                definitionRepository = (JArray)JsonConvert.DeserializeObject(Resource.RepositoryDefinition);
            }
            else
            {
                using (StreamReader reader = new StreamReader(repositoryFileName))
                {
                    definitionRepository = (JArray)JsonConvert.DeserializeObject(reader.ReadToEnd());
                }
            }
            return definitionRepository;
        }

        private void AnalizeMultilanguage(JObject jsonSchema, Schema schema)
        {
            //Multilanguage

            if (jsonSchema["i18n"] != null)
            {
                // The i18n object may hold byTag, a list of strings, and byJsonPath, a list of
                // objects; each list is read independently.
                var jsonI18NDefinition = (JObject)jsonSchema["i18n"];

                AnalizeForByTagDefinitions(jsonI18NDefinition, schema);

                AnalizeForByJsonPathDefinitions(jsonI18NDefinition, schema);
            }
            //End Multilanguage
        }

        private void AnalizeForByJsonPathDefinitions(JObject jsonI18NDefinition, Schema schema)
        {
            if (jsonI18NDefinition[BY_JSON_PATH] != null)
            {
                foreach (var jsonBigByJsonPathDefinitionToken in (JArray)jsonI18NDefinition[BY_JSON_PATH])
                {
                    var byJsonPathDefinition = (JObject)jsonBigByJsonPathDefinitionToken;
                    schema.I18NDefinition.ByJsonPath.Add(GetByJsonPath(byJsonPathDefinition));
                }
            }
        }

        private void AnalizeForByTagDefinitions(JObject jsonI18NDefinition, Schema schema)
        {
            if (jsonI18NDefinition[BY_TAG] != null)
            {
                foreach (var jsonTag in (JArray)jsonI18NDefinition[BY_TAG])
                {
                    var value = (JValue)jsonTag;
                    schema.I18NDefinition.ByTag.Add((string)value);
                }
            }
        }

        private ByJsonPath GetByJsonPath(JObject byJsonPathDefinition)
        {
            // A property missing from the definition leaves the matching field null.
            return new ByJsonPath()
            {
                IdProperty = (string)byJsonPathDefinition["idProperty"],
                Source = (string)byJsonPathDefinition["source"],
                LocalizableProperty = (string)byJsonPathDefinition["localizableProperty"],
            };
        }

        private void AddIndexesToSchema(JObject jsonSchema, Schema schema)
        {
            if (jsonSchema["indexes"] != null)
            {
                foreach (var jsonIndexObject in (JArray)jsonSchema["indexes"])
                {
                    JObject jsonIndex = (JObject)jsonIndexObject;
                    // The schema's own type string is passed in so an index without a source can
                    // default to it.
                    IndexDefinition index = GetIndex(jsonIndex, (string)jsonSchema["type"]);
                    schema.Indexes.Add(index);
                }
            }
        }

        private TagDefinition LoadTagDefinition(JObject jsonTag)
        {
            TagDefinition definition = null;
            Guid id = new Guid((string)jsonTag["id"]);
            string name = (string)jsonTag["name"];
            string source = (string)jsonTag["source"];
            TagType type = (TagType)Enum.Parse(typeof(TagType), (string)jsonTag["type"]);
            // dataType is optional and defaults to String. Only Index and Property tags use it.
            IndexDataType dataType = jsonTag["dataType"] != null ? (IndexDataType)Enum.Parse(typeof(IndexDataType), (string)jsonTag["dataType"]) : IndexDataType.String;
            // A TagType value with no case here leaves definition null, and that null is what the
            // method returns.
            switch (type)
            {
                case TagType.Reference:
                    definition = new TagReference(id, name, source);
                    break;
                case TagType.Index:
                    definition = new TagIndex(id, name, source, dataType);
                    break;
                case TagType.DynamicReference:
                    definition = new TagDynamicReference(id, name, source);
                    break;
                case TagType.XPath:
                    definition = new TagXPath(id, name, source);
                    break;
                case TagType.ParentChild:
                    definition = new TagParentChild(id, name, source);
                    break;
                case TagType.Property:
                    definition = new TagProperty(id, name, source, dataType);
                    break;
            }
            return definition;
        }
        
        private IndexDefinition GetIndex(JObject jsonIndex, string objectType)
        {
            string name = (string)jsonIndex["name"];
            // A missing or empty source falls back to the schema's type. For example, an index
            // with only a name, inside a schema of type "Y", gets source "Y" and
            // SourceClassTypeInt equal to the integer value of Objects.Y.
            string source = (jsonIndex["source"] != null && ((string)jsonIndex["source"]) != string.Empty) ? (string)jsonIndex["source"] : objectType;
            int? sourceClassTypeInt = null;
            // Convert.ToInt32 on the parsed enum gives its underlying integer. A source that is
            // not an Objects member throws here.
            if (source != null) sourceClassTypeInt = Convert.ToInt32(Enum.Parse(typeof(Objects), source));

            return new IndexDefinition(name, source, sourceClassTypeInt);
        }
    }
}
