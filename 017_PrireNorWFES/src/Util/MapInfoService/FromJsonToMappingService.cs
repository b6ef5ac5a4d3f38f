/*
 * Builds a Mapping object graph from its JSON description. Load first rewrites the xpaths of
 * binary fields in the links, then creates every data source with its sections. It then walks each
 * link, finding or creating the element on the from side and on the to side, and wires the two
 * together through PortToElements and PortFromElement. Elements are created lazily from the link
 * JSON, so a source holds only fields that some link refers to, and a field used by several links
 * is shared as one element. Field objects come from IDataSourceFieldFactory, keyed by whether the
 * JSON holds a literal xpath or a model xpath.
 */
using System;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.WFES.Util.MapInfoService.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class FromJsonToMappingService : IFromJsonToMappingService
    {
        private readonly IDataSourceFieldFactory _fieldFactoty;

        public FromJsonToMappingService(IDataSourceFieldFactory fieldFactoty)
        {
            _fieldFactoty = fieldFactoty;
        }

        public Mapping Load(JToken json)
        {
            if (json == null)
                throw new ArgumentNullException(nameof(json));

            var mapping = new Mapping();
            // A token with no children, such as an empty object, yields an empty Mapping with no
            // sources.
            if (json.HasValues)
            {
                mapping.DisplayName = json["displayname"] != null ? json["displayname"].ToString() : null;
                // This must run before the links are read, because element lookup and creation use
                // the rewritten xpath. It changes the caller's token in place, so loading the same
                // token twice appends the suffix twice.
                FixImageOrFileToValues(json);
                LoadDataSourcesFromJson(mapping, json);

                if (json["mapping"] != null && json["mapping"]["links"] != null)
                {
                    foreach (var jsonLink in (JArray)json["mapping"]["links"])
                    {
                        // Link source names must match a loaded data source; otherwise Find
                        // returns null and the element lookup below fails.
                        var dataSource = GetDataSource(jsonLink.Value<string>("fromdatasource"), mapping);
                        var sourceElement = GetDataSourceElement(dataSource, jsonLink["fromfield"]);
                        dataSource = GetDataSource(jsonLink.Value<string>("todatasource"), mapping);
                        var targetElement = GetDataSourceElement(dataSource, jsonLink["tofield"]);
                        // A source element may feed several targets, but a target keeps only one
                        // source: a later link to the same target element overwrites
                        // PortFromElement.
                        sourceElement.PortToElements.Add(targetElement);
                        targetElement.PortFromElement = sourceElement;
                    }
                }
            }
            return mapping;
        }

        /// <summary>
        /// Hack to fix the binaryFile and binaryImage fields to use the .Value.
        /// </summary>
        private void FixImageOrFileToValues(JToken json)
        {
            if (json.SelectToken("mapping.links") == null)
                return;

            var tofieldBinaries = from t in json.SelectToken("mapping.links")
                                  select t.SelectToken("tofield.fieldtype");

            foreach (JValue tofeildBinary in tofieldBinaries)
            {
                string val = tofeildBinary.Value.ToString();
                // Example: a target field with xpath "Doc.File" and fieldtype ValueBinaryFileName
                // becomes "Doc.File.fileName", and with ValueBinaryData it becomes
                // "Doc.File.data".
                if (val == "ValueBinaryFileName")
                {
                    // The parent of the fieldtype value is its JProperty, and that property's
                    // parent is the field object, so climbing twice reaches the field that holds
                    // modelxpath.
                    var element = ((JToken) ((JToken) ((JToken) tofeildBinary).Parent).Parent).SelectToken("modelxpath.xpath.baxpath.xpath") as JValue;
                    element.Value = $"{element.Value}.{"fileName"}";
                }
                else if (val == "ValueBinaryData")
                {
                    var element = ((JToken) ((JToken) ((JToken) tofeildBinary).Parent).Parent).SelectToken("modelxpath.xpath.baxpath.xpath") as JValue;
                    element.Value = $"{element.Value}.{"data"}";
                }
            }

            var fromfieldBinaries = from t in json.SelectToken("mapping.links")
                                    select t.SelectToken("fromfield.fieldtype");

            foreach (JValue fromfieldBinary in fromfieldBinaries)
            {
                var val = fromfieldBinary.Value.ToString();

                //We have to keep the same xpath reference value
                if (val == "ValueBinaryFileName")
                {
                    var element = ((JToken) ((JToken) ((JToken) fromfieldBinary).Parent).Parent).SelectToken("modelxpath.xpath.baxpath.xpath") as JValue;
                    element.Value = $"{element.Value}.{"fileName"}";
                }
                else if (val == "ValueBinaryData")
                {
                    var element = ((JToken) ((JToken) ((JToken) fromfieldBinary).Parent).Parent).SelectToken("modelxpath.xpath.baxpath.xpath") as JValue;
                    element.Value = $"{element.Value}.{"data"}";
                }
            }
        }

        
        private DataSource GetDataSource(string dataSourceName, Mapping mapping)
        {
            // Exact, case-sensitive name match; if names repeat, the first source with that name
            // wins.
            return mapping.Sources.Find(x => x.Name.Equals(dataSourceName));
        }

        private DataSourceElement GetDataSourceElement(DataSource dataSource, JToken jTokenField)
        {
            DataSourceElement element;
            // Reuses an element whose field points at the same model xpath or literal value, so
            // repeated references to one field share a single element.
            var elements = dataSource.Elements.Where(el => IsElementField(jTokenField, el.Field));
            if (elements.Count() > 0)
            {
                element = elements.First();
            }
            else
            {
                element = new DataSourceElement()
                {
                    Field = CreateField(jTokenField),
                    Parent = dataSource,
                };
                // ElementType is copied from the field only when the element is created; a reused
                // element keeps the type it was created with.
                element.ElementType = element.Field.FieldType;
                dataSource.Elements.Add(element);
            }

            return element;
        }

        private XpathType GetFieldType(JToken jTokenField)
        {
            // Literal is tested first, so a field carrying both literalxpath and modelxpath counts
            // as literal; a field with neither gives None.
            if (IsLiteralXpath(jTokenField))
                return XpathType.Literal;
            if (IsModelXpath(jTokenField))
                return XpathType.Model;
            return XpathType.None;
        }

        private bool IsModelXpath(JToken jTokenField)
        {
            return jTokenField["modelxpath"] != null;
        }

        private bool IsLiteralXpath(JToken jTokenField)
        {
            return jTokenField["literalxpath"] != null;
        }

        private IDataSourceElementField CreateField(JToken jTokenField)
        {
            // The factory picks a field class for the XpathType, and that class parses the rest of
            // the JSON field.
            return _fieldFactoty.GetInstance(GetFieldType(jTokenField)).CreateField(jTokenField);
        }

        private bool IsElementField(JToken jTokenField, IDataSourceElementField element)
        {
            var result = false;
            DataSourceElementFieldModelXpath modelXpath;
            // A model JSON field matches only a model element. If the element is of another kind,
            // the literal branch is still tried, and it needs a literalxpath key.
            if (jTokenField["modelxpath"] != null && (modelXpath = element as DataSourceElementFieldModelXpath) != null)
            {
                // Compares against the already rewritten baxpath string with ordinal equality, so
                // a difference in case produces a new element.
                result = modelXpath.PrirenorXpath.Xpath.Equals(jTokenField["modelxpath"]["xpath"]["baxpath"]["xpath"].ToString());
            }
            else if (jTokenField["literalxpath"] != null)
            {
                DataSourceElementFieldLiteralXpath literalXpath;
                if ((literalXpath = element as DataSourceElementFieldLiteralXpath) != null)
                {
                    result = literalXpath.Value.Equals(jTokenField["literalxpath"].Value<string>("value"));
                }
            }
            return result;
        }

        private static void LoadDataSourcesFromJson(Mapping mapping, JToken jTokenMapping)
        {
            DataSource dataSource = null;

            if (jTokenMapping["mapping"] != null && jTokenMapping["mapping"]["datasources"] != null)
            {
                // Each source needs name, title and type keys. Enum.Parse here is case-sensitive
                // and throws on an unknown type name.
                foreach (var jsonSource in (JArray)jTokenMapping["mapping"]["datasources"])
                {
                    dataSource = new DataSource()
                    {
                        Name = jsonSource["name"].ToString(),
                        Title = jsonSource["title"].ToString(),
                        Type = (DataSourceTypes)Enum.Parse(typeof(DataSourceTypes), jsonSource.Value<string>("type")),
                    };

                    // Each section is written back to text and deserialized into a
                    // DataSourceElementSection. A source without a sections key stops the load
                    // with an exception.
                    foreach (var item in jsonSource["sections"])
                    {
                        dataSource.Sections.Add(JsonConvert.DeserializeObject<DataSourceElementSection>(item.ToString()));
                    }
                    // A new Mapping starts with no sources, so the first parsed source becomes
                    // FirstSource.
                    if (mapping.Sources.Count.Equals(0))
                    {
                        mapping.FirstSource = dataSource;
                    }
                    mapping.Sources.Add(dataSource);
                }
                // Set once after the loop to the last source parsed; with an empty datasources
                // array it stays null.
                mapping.LastSource = dataSource;
            }
        }
    }
}
