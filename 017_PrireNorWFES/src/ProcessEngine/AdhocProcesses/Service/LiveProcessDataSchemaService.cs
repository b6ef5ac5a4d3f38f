/*
 * Builds and maintains the data schema of a process from an ad hoc form definition.
 * CreateDataModel parses the form JSON and loads the stored schema or a fresh one.
 * ExtractProperties then walks the form's nested elements arrays and adds a schema property for
 * each data-bearing element. While doing so it rewrites the form in place: xpaths are normalized,
 * and inline predefined combo values move into the schema, leaving the form pointing back at the
 * property and process. The lookup methods read the saved schema back by serializing it to JSON
 * and searching its properties array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrireNor.Web.Interfaces.AdhocProcesses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository.Enums;
using Vision.Util;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class LiveProcessDataSchemaService : ILiveProcessDataSchemaService
    {
        /// <summary>
        /// Get is queried with the process id, and every schema this class saves goes through this
        /// repository.
        /// </summary>
        private readonly ILiveProcessSingleChildrenRepository<AdhocDataSchema> _dataSchemaRepository;

        public LiveProcessDataSchemaService(ILiveProcessSingleChildrenRepository<AdhocDataSchema> dataSchemaRepository)
        {
            _dataSchemaRepository = dataSchemaRepository;
        }

        /// <summary>
        /// Create or update properties of data model
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="formContent"></param>
        /// <returns></returns>
        public string CreateDataModel(Guid processId, string formContent)
        {
            // ExtractProperties mutates formObj, so the returned string differs from formContent
            // whenever names are normalized or predefined values are moved out.
            var formObj = JObject.Parse(formContent);
            var schema = GetDataSchemaInstance(processId);
            // Existing properties are kept and merged into, so saving the same form again updates
            // matching names instead of duplicating them; a schema loaded without a list gets an
            // empty one.
            var properties = schema.Properties ?? new List<AdhocDataSchemaProperty>();
            ExtractProperties(processId, string.Empty, formObj, properties);
            schema.Properties = properties;
            // A form with no data elements leaves a newly built schema unsaved, so no empty schema
            // record is created.
            if (schema.Properties.Any())
            {
                _dataSchemaRepository.Save(schema);
            }
            return JsonConvert.SerializeObject(formObj);
        }

        /// <summary>
        /// Find the schema
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        public AdhocDataSchema FindBy(Guid processId)
        {
            var instance = _dataSchemaRepository.Get(processId);
            return instance;
        }

        /// <summary>
        /// Updates the data schema model
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        public bool UpdateSchemaDataModel(Guid processId, AdhocDataSchema schema)
        {
            // The supplied schema is persisted as-is without any merging, and true is returned
            // whenever Save returns without throwing.
            _dataSchemaRepository.Save(schema);
            return true;
        }

        /// <summary>
        /// Gets the predefined values of a property of the data model
        /// </summary>
        /// <param name="processGuid"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public string GetPredefinedValues(Guid processGuid, string property)
        {
            var schema = FindBy(processGuid);
            var dataSchemaObj = JObject.Parse(schema != null ? JsonConvert.SerializeObject(schema) : "{}");
            // Works on the JSON form of the schema: the first properties entry whose name equals
            // property exactly (case-sensitive) is taken, and its predefinedValues token is
            // returned as JSON text.
            var prop = ((JArray)dataSchemaObj["properties"]).FirstOrDefault(x => x["name"].Value<string>() == property);
            var values = prop["predefinedValues"].ToString();
            return values;
        }

        /// <summary>
        /// Gets or creates and AdhocDataSchema
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        private AdhocDataSchema GetDataSchemaInstance(Guid processId)
        {
            var schema = FindBy(processId);
            if (schema == null)
            {
                // The new schema is only built here, not saved; CreateDataModel decides whether to
                // persist it. Its catalog name embeds the process id, as Schema_ followed by the
                // GUID text.
                schema = new AdhocDataSchema
                {
                    Id = Guid.NewGuid(),
                    ParentId = processId,
                    DeployOnParent = false,
                    CatalogName = $"Schema_{processId}"
                };
            }
            return schema;
        }

        /// <summary>
        /// Get Predefined value by Instanceid
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="processGuid"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public AdhocEntityInstance GetPredefinedInstance(Guid instanceId, Guid processGuid, string property)
        {
            AdhocEntityInstance instance = null;
            var schema = FindBy(processGuid);
            var dataSchemaObj = JObject.Parse(schema != null ? JsonConvert.SerializeObject(schema) : "{}");
            // Unlike GetPredefinedValues, property is matched as a substring of each name, so
            // several properties can qualify; entries without predefinedValues are skipped.
            var props = ((JArray)dataSchemaObj["properties"]).Where(x => x["name"].Value<string>().Contains(property) && x["predefinedValues"] != null);

            foreach (var prop in props)
            {
                if (instance != null)
                    break; // found!  no more search needed
                foreach (var value in prop["predefinedValues"].Value<JArray>())
                {
                    // Each key must be GUID text, since Guid.Parse throws otherwise; the first key
                    // equal to instanceId ends both loops.
                    if (Guid.Parse(value["key"].Value<string>()).Equals(instanceId))
                    {
                        // The match is returned as an entity instance carrying a key and value
                        // pair; the method returns null when no qualifying property holds the id.
                        instance = new AdhocEntityInstance {Id = instanceId};
                        instance.AddValue("key", instanceId);
                        instance.AddValue("value", value["value"].Value<string>());
                        break;
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// It extracts to properties to add them to the data schema
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="context"></param>
        /// <param name="container"></param>
        /// <param name="properties"></param>
        private void ExtractProperties(Guid processId, string context, JToken container, IList<AdhocDataSchemaProperty> properties, bool isColumnProperty = false)
        {
            // Each container holds its children in an elements array; nested groups, tabs, panels
            // and grids are reached by recursion.
            var items = (JArray)container["elements"];
            foreach (var item in items)
            {
                var elementType = item["type"].Value<string>();
                // The adhoc prefix is stripped before a case-insensitive enum parse, so adhocCombo
                // becomes Combo; the Replace itself is case-sensitive, and an unparseable name
                // yields the enum's default value.
                var type = GetElementType(elementType);

                var datasource = item["properties"]?["data"]?["datasource"];
                if (datasource != null)
                {
                    // A datasource with content but no type and no related entity is marked
                    // predefined by inserting a type property right after values. This runs before
                    // the skip below, so links and labels are marked too; nothing is added when
                    // values is absent.
                    if (String.IsNullOrEmpty(item["properties"]?["xpathAdhoc"]?["relatedEntity"]?.ToString()) && datasource.HasValues && datasource["type"] == null)
                    {
                        ((JToken)datasource["values"]?.Parent)?.AddAfterSelf(new JProperty("type", "predefined"));
                    }
                }

                if (IsLinkOrColumnLinkElement(type) || IsLabelElement(type)) continue;

                if (IsContainerElement(type))
                {
                    // Children of layout containers are recursed with an empty context and with
                    // isColumnProperty reset to false, so their names are not prefixed by the
                    // container.
                    ExtractProperties(processId, string.Empty, item, properties);
                    continue;
                }

                // The formatted xpath is written back into the form without the context, while the
                // schema name gets the context: a column formatted as Amount inside a grid
                // formatted as Orders is stored as Orders.Amount.
                var propName = CString.FormatName(item["properties"]["xpathAdhoc"]["xpath"].Value<string>());
                item["properties"]["xpathAdhoc"]["xpath"] = propName;
                if (context.Length > 0)
                {
                    propName = $"{context}.{propName}";
                }

                // Names match case-insensitively, so an element already in the saved schema, or
                // seen earlier in this form, is updated rather than added twice.
                var property = properties.FirstOrDefault(x => x.Name.Equals(propName, StringComparison.OrdinalIgnoreCase));
                if (property == null)
                {
                    property = new AdhocDataSchemaProperty()
                    {
                        Name = propName,
                        DisplayName = item["properties"]["displayName"].Value<string>(),
                        Type = GetAdhocPropertyType(elementType),
                        IsColumn = isColumnProperty
                    };

                    // RelatedEntity stays null when the text is not a GUID.
                    if (item["properties"]["xpathAdhoc"]["relatedEntity"] != null)
                    {
                        property.RelatedEntity =
                            GetGuid(item["properties"]["xpathAdhoc"]["relatedEntity"].Value<string>());
                    }

                    if (IsComboElement(type) || type == AdhocElementType.Suggest)
                    {
                        property.Source = GetAdhocPropertySourceType(item);

                        // For a source other than predefined, the datasource guid replaces any
                        // related entity taken from xpathAdhoc.
                        if (property.Source.HasValue && property.Source != AdhocPropertySourceType.Predefined)
                        {
                            property.RelatedEntity =
                                GetGuid(item["properties"]["data"]["datasource"]["guid"].Value<string>());
                        }

                        var predefinedValues = GetPredefinedValues(item);
                        ModifytPredefinedValues(predefinedValues, processId, item, propName, property);
                    }

                    properties.Add(property);
                }
                else if (IsComboElement(type) || type == AdhocElementType.Suggest)
                {
                    // For an existing property only combo and suggest elements are refreshed, and
                    // name, display name and type keep their first stored values. Inline values in
                    // the form replace the stored list; otherwise source and related entity are
                    // read again.
                    var predefinedValues = GetPredefinedValues(item);
                    if (predefinedValues != null)
                    {
                        ModifytPredefinedValues(predefinedValues, processId, item, propName, property);
                    }
                    else
                    {
                        property.Source = GetAdhocPropertySourceType(item);
                        if (property.Source.HasValue && property.Source != AdhocPropertySourceType.Predefined)
                        {
                            property.RelatedEntity =
                                GetGuid(item["properties"]["data"]["datasource"]["guid"].Value<string>());
                        }
                    }

                }

                // A grid is first added as a property above. Its columns are then recursed with
                // the grid's normalized xpath as context and flagged as columns.
                if (IsGridElement(type))
                {
                    ExtractProperties(processId,
                        item["properties"]["xpathAdhoc"]["xpath"].Value<string>(),
                        item,
                        properties, true);
                }
            }
        }


        /// <summary>
        /// Moves inline predefined values from the form into the schema property, replacing any
        /// earlier list, and points the datasource at the schema by property name and process id.
        /// Setting values to null leaves a null token, so saving the form again reads no inline
        /// values and takes the source-refresh path.
        /// </summary>
        private void ModifytPredefinedValues(string predefinedValues, Guid processId, JToken item, string propName,
            AdhocDataSchemaProperty property)
        {
            if (predefinedValues != null)
            {
                var values = JArray.Parse(predefinedValues);
                property.PredefinedValues = values.ToObject<List<PredefinedValue>>();
                item["properties"]["data"]["datasource"]["values"] = null;
                item["properties"]["data"]["datasource"]["property"] = propName;
                item["properties"]["data"]["datasource"]["processguid"] = processId;
            }
        }

        private string GetPredefinedValues(JToken item)
        {
            // values is read as text holding a JSON array, which ModifytPredefinedValues parses;
            // the null-conditionals return null when any level is missing.
            return item["properties"]?["data"]?["datasource"]?["values"]?.Value<string>();
        }

        private Guid? GetGuid(string guid)
        {
            // Null or non-GUID text gives null instead of throwing.
            if (Guid.TryParse(guid, out var parsedGuid))
            {
                return parsedGuid;
            }
            return null;
        }

        private static AdhocElementType GetElementType(string elemType)
        {
            Enum.TryParse(elemType.Replace("adhoc", string.Empty), true, out AdhocElementType elementType);
            return elementType;
        }

        private AdhocPropertySourceType? GetAdhocPropertySourceType(JToken item)
        {
            // Returns null when the datasource or its type is missing, or when the text, parsed
            // case-insensitively, names no source member.
            var type = item["properties"]["data"]?["datasource"]?["type"]?.Value<string>();
            if (type != null && Enum.TryParse(type, true, out AdhocPropertySourceType sourceType))
            {
                return sourceType;
            }
            return null;
        }

        private AdhocPropertyType GetAdhocPropertyType(string elemType)
        {
            // Unlike GetElementType, the full element type text is parsed, case-insensitively; no
            // match gives the enum's default value.
            Enum.TryParse(elemType, true, out AdhocPropertyType type);
            return type;
        }

        private static bool IsGridElement(AdhocElementType type)
        {
            return type == AdhocElementType.Grid;
        }

        private bool IsComboElement(AdhocElementType type)
        {
            return type == AdhocElementType.Combo
                   || type == AdhocElementType.ColumnCombo;
        }

        private static bool IsContainerElement(AdhocElementType type)
        {
            // Only these layout types are flattened through recursion; grids are handled apart
            // because they also get a property and pass a context.
            return type == AdhocElementType.Group
                   || type == AdhocElementType.Tab
                   || type == AdhocElementType.TabItem
                   || type == AdhocElementType.ContentPanel
                   || type == AdhocElementType.Horizontal
                   || type == AdhocElementType.Panel
                   || type == AdhocElementType.Section;
        }

        private static bool IsLabelElement(AdhocElementType type)
        {
            return type == AdhocElementType.Label
                   || type == AdhocElementType.ColumnLabel;
        }

        private static bool IsLinkOrColumnLinkElement(AdhocElementType type)
        {
            return type == AdhocElementType.Link
                   || type == AdhocElementType.ColumnLink;
        }
    }
}
