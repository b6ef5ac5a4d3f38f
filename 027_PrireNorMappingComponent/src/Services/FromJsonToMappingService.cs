/*
 * Turns a mapping JSON document into a Mapping model made of named data sources and the links
 * between their elements. Load reads the version first and, for Version03, rewrites binary field
 * xpaths in the caller's token. It then builds the sources and walks each link, finding or
 * creating both end elements through the field factory. When a link joins a value to an array or
 * the reverse, one end is swapped for a clone retyped to the other side's kind, and the first and
 * last sources are finally sorted by path depth.
 */
using System;
using System.Linq;
using Prirenor.Injection.Attributes;
using PrireNor.MappingComponent.Model;
using PrireNor.MappingComponent.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.MappingComponent.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class FromJsonToMappingService : IFromJsonToMappingService
    {
        /// <summary>
        /// Picks the literal or model field builder for a link field's JSON; the key comes from
        /// GetFieldType.
        /// </summary>
        private readonly IDataSourceFieldFactory _fieldFactoty;
        private readonly IElementsComparer _elementsComparer;

        public FromJsonToMappingService(IDataSourceFieldFactory fieldFactoty, IElementsComparer elementsComparer)
        {
            _fieldFactoty = fieldFactoty;
            _elementsComparer = elementsComparer;
        }

        /// <summary>
        /// A null token throws; a token with no children returns an empty Mapping with no sources.
        /// </summary>
        public Model.Mapping Load(JToken json, bool sourceIsPrirenor)
        {
            if (json == null)
            {
                throw new ArgumentNullException("json");
            }

            var mapping = new Model.Mapping();
            if (json.HasValues)
            {
                mapping.DisplayName = json["displayname"] != null ? json["displayname"].ToString() : null;
                // A missing version becomes the unnamed default (0); an unknown version name makes Enum.Parse throw.
                mapping.Version = json["version"] != null ? (Web.Interfaces.MappingComponent.Model.MappingVersion)Enum.Parse(typeof(Web.Interfaces.MappingComponent.Model.MappingVersion), json["version"].ToString()) : default(Web.Interfaces.MappingComponent.Model.MappingVersion);
                // Runs before the links are read, so fields are created and matched with the
                // suffixed xpaths it writes.
                if (mapping.Version == Web.Interfaces.MappingComponent.Model.MappingVersion.Version03)
                {
                    FixImageOrFileToValues(json);
                }

                // Runs after Version is set, because each data source copies mapping.Version.
                LoadDataSourcesFromJson(mapping, json);

                if (json["mapping"] != null && json["mapping"]["links"] != null)
                {
                    // Each link names its two sources and carries a fromfield and a tofield.
                    // GetDataSourceElement returns the element that source already holds for the
                    // same xpath or literal value, or adds a new one.
                    foreach (var jTokenField in (JArray)json["mapping"]["links"])
                    {
                        var dataSourceFrom = GetDataSource(jTokenField.Value<string>("fromdatasource"), mapping);
                        var elementFrom = GetDataSourceElement(dataSourceFrom, jTokenField["fromfield"], sourceIsPrirenor);
                        var dataSourceTo = GetDataSource(jTokenField.Value<string>("todatasource"), mapping);
                        var elementTo = GetDataSourceElement(dataSourceTo, jTokenField["tofield"], sourceIsPrirenor);
                        // Only the first branch that matches applies. This one catches a field of
                        // the first source linked to an external-system element whose lower-cased
                        // type name starts with "array" (Array, ArrayAppend or ArrayReplace); a
                        // copy of the from element retyped as Array is linked in its place.
                        if (mapping.FirstSource.Elements.FirstOrDefault(e => e.Field == elementFrom.Field) != null
                            && dataSourceTo.Type == DataSourceTypes.ExternSystem
                            && elementTo.ElementType.ToString().ToLower().StartsWith("array"))
                        {
                            // The copy is appended after the original, so a later link to the same
                            // field still finds the original first and makes another copy: two
                            // such links give two clones.
                            elementFrom = CloneDataSourceElement(elementFrom);
                            elementFrom.ElementType = DataSourceElementType.Array;
                            elementFrom.Field.FieldType = DataSourceElementType.Array;
                            dataSourceFrom.Elements.Add(elementFrom);
                        }
                        else if ((dataSourceFrom.Type == DataSourceTypes.PrirenorModel || dataSourceFrom.Type == DataSourceTypes.Function)
                            && (elementFrom.Field.FieldType == DataSourceElementType.Value || elementFrom.Field.FieldType == DataSourceElementType.ValueBinaryData || elementFrom.Field.FieldType == DataSourceElementType.ValueBinaryFileName)
                            && elementTo.Field.FieldType == DataSourceElementType.Array)
                        {
                            elementTo = CloneDataSourceElement(elementTo);
                            elementTo.ElementType = DataSourceElementType.Value;
                            elementTo.Field.FieldType = DataSourceElementType.Value;
                            dataSourceTo.Elements.Add(elementTo);
                        }
                        else if ((dataSourceFrom.Type == DataSourceTypes.PrirenorModel || dataSourceFrom.Type == DataSourceTypes.Function)
                            && elementFrom.Field.FieldType == DataSourceElementType.Array && elementTo.Field.FieldType == DataSourceElementType.Value)
                        {
                            elementTo = CloneDataSourceElement(elementTo);
                            elementTo.ElementType = DataSourceElementType.Array;
                            elementTo.Field.FieldType = DataSourceElementType.Array;
                            dataSourceTo.Elements.Add(elementTo);
                        }
                        else if ((dataSourceFrom.Type == DataSourceTypes.ExternSystem || dataSourceFrom.Type == DataSourceTypes.Function)
                            && (elementFrom.Field.FieldType == DataSourceElementType.Value || elementFrom.Field.FieldType == DataSourceElementType.ValueBinaryData || elementFrom.Field.FieldType == DataSourceElementType.ValueBinaryFileName)
                            && (elementTo.Field.FieldType == DataSourceElementType.Array || elementTo.Field.FieldType == DataSourceElementType.ArrayAppend || elementTo.Field.FieldType == DataSourceElementType.ArrayReplace))
                        {
                            elementFrom = CloneDataSourceElement(elementFrom);
                            elementFrom.ElementType = DataSourceElementType.Array;
                            elementFrom.Field.FieldType = DataSourceElementType.Array;
                            dataSourceFrom.Elements.Add(elementFrom);
                        }
                        else if ((dataSourceFrom.Type == DataSourceTypes.ExternSystem || dataSourceFrom.Type == DataSourceTypes.Function)
                            && (elementFrom.Field.FieldType == DataSourceElementType.Array || elementFrom.Field.FieldType == DataSourceElementType.ArrayAppend || elementFrom.Field.FieldType == DataSourceElementType.ArrayReplace)
                            && (elementTo.Field.FieldType == DataSourceElementType.Value || elementTo.Field.FieldType == DataSourceElementType.ValueBinaryData || elementTo.Field.FieldType == DataSourceElementType.ValueBinaryFileName))
                        {
                            elementFrom = CloneDataSourceElement(elementFrom);
                            elementFrom.ElementType = DataSourceElementType.Value;
                            elementFrom.Field.FieldType = DataSourceElementType.Value;
                            dataSourceFrom.Elements.Add(elementFrom);
                        }

                        // Links the pair, using the clone if a branch made one. A target reused
                        // across links keeps only the last link's PortFromElement, while
                        // PortToElements grows with each link.
                        elementFrom.PortToElements.Add(elementTo);
                        elementTo.PortFromElement = elementFrom;
                    }

                    // Sorting happens once, after all links, by dot-segment count. OrderBy is
                    // stable, so elements of equal depth keep the order the links added them in;
                    // this runs only when the JSON has a links array.
                    mapping.FirstSource.Elements = mapping.FirstSource.Elements.OrderBy(e => _elementsComparer.Compare(e)).ToList();
                    mapping.LastSource.Elements = mapping.LastSource.Elements.OrderBy(e => _elementsComparer.Compare(e)).ToList();
                }
            }

            return mapping;
        }

        /// <summary>
        /// Clones literal and model fields into a field of their own. Parent and element type are
        /// copied; the PortToElements and PortFromElement links are not.
        /// </summary>
        private DataSourceElement CloneDataSourceElement(DataSourceElement originalElement)
        {
            // At most one of these casts succeeds. A model field is copied when present; otherwise
            // the literal field's members are copied.
            DataSourceElementFieldLiteralXpath originalField = originalElement.Field as DataSourceElementFieldLiteralXpath;
            DataSourceElementFieldModelXpath originalModelField = originalElement.Field as DataSourceElementFieldModelXpath;
            IDataSourceElementField field = originalModelField != null
                                                ? (IDataSourceElementField)new DataSourceElementFieldModelXpath
                                                      {
                                                          // The nested initializer writes the three xpath
                                                          // members into the PrirenorXpath that the new field
                                                          // already holds, instead of assigning the original's
                                                          // object.
                                                          FieldType = originalModelField.FieldType,
                                                          PrirenorXpath =
                                                          {
                                                              Xpath = originalModelField.PrirenorXpath.Xpath,
                                                              ContextEntity = originalModelField.PrirenorXpath.ContextEntity,
                                                              RelatedEntity = originalModelField.PrirenorXpath.RelatedEntity
                                                          }
                                                      }
                                                : new DataSourceElementFieldLiteralXpath
                                                       {
                                                           FieldType = originalField.FieldType,
                                                           Value = originalField.Value,
                                                           ValueFormat = originalField.ValueFormat,
                                                           ValueType = originalField.ValueType
                                                       };

            // The new element shares Parent with the original but starts with no port links; Load
            // connects it afterwards.
            return new DataSourceElement
                   {
                       ElementType = originalElement.ElementType,
                       Parent = originalElement.Parent,
                       Field = field
                   };
        }

        /// <summary>
        /// Appends a suffix, in the caller's token, to the model xpath of fields typed
        /// ValueBinaryFileName or ValueBinaryData. For example, "Person.Photo" becomes
        /// "Person.Photo.fileName" or "Person.Photo.data". Because the token itself changes,
        /// loading the same token again appends the suffix a second time.
        /// </summary>
        private void FixImageOrFileToValues(JToken json)
        {
            if (json.SelectToken("mapping.links") == null)
            {
                return;
            }

            foreach (JValue tofieldFieldType in json.SelectToken("mapping.links").Select(t => t.SelectToken("tofield.fieldtype")))
            {
                switch (tofieldFieldType.Value.ToString())
                {
                    case "ValueBinaryFileName":
                        // The Parent of fieldtype is its JProperty, and that property's Parent is
                        // the tofield object that holds modelxpath.
                        JValue filenameValue = tofieldFieldType.Parent.Parent.SelectToken("modelxpath.xpath.baxpath.xpath") as JValue;
                        filenameValue.Value = $"{filenameValue.Value}.{"fileName"}";
                        break;
                    case "ValueBinaryData":
                        JValue dataValue = tofieldFieldType.Parent.Parent.SelectToken("modelxpath.xpath.baxpath.xpath") as JValue;
                        dataValue.Value = $"{dataValue.Value}.{"data"}";
                        break;
                }
            }

            // The same rewrite runs for each link's fromfield, so both ends of a binary link carry
            // the suffix.
            foreach (JValue fromfieldFieldType in json.SelectToken("mapping.links").Select(t => t.SelectToken("fromfield.fieldtype")))
            {
                switch (fromfieldFieldType.Value.ToString())
                {
                    case "ValueBinaryFileName":
                        JValue filenameValue = fromfieldFieldType.Parent.Parent.SelectToken("modelxpath.xpath.baxpath.xpath") as JValue;
                        filenameValue.Value = $"{filenameValue.Value}.{"fileName"}";
                        break;
                    case "ValueBinaryData":
                        JValue dataValue = fromfieldFieldType.Parent.Parent.SelectToken("modelxpath.xpath.baxpath.xpath") as JValue;
                        dataValue.Value = $"{dataValue.Value}.{"data"}";
                        break;
                }
            }
        }

        private DataSource GetDataSource(string dataSourceName, Model.Mapping mapping)
        {
            // string.Equals is ordinal here, so names match case-sensitively. The first source
            // with that name is returned, and no match returns null.
            return mapping.Sources.Find(x => x.Name.Equals(dataSourceName));
        }

        private DataSourceElement GetDataSourceElement(DataSource dataSource, JToken jTokenField, bool sourceIsPrirenor)
        {
            // Matches by xpath for model fields and by literal value for literal fields, so each
            // distinct field is created once and reused by later links.
            var elements = dataSource.Elements.Where(el => IsElementField(jTokenField, el.Field));

            DataSourceElement dataSourcelement;
            if (elements.Any())
            {
                dataSourcelement = elements.First();
            }
            else
            {
                var field = CreateField(jTokenField, sourceIsPrirenor);
                dataSourcelement = new DataSourceElement
                {
                    Field = field,
                    Parent = dataSource,
                };

                // A new element takes its type from the field the factory built: Value, unless the
                // JSON fieldtype says otherwise.
                dataSourcelement.ElementType = dataSourcelement.Field.FieldType;
                dataSource.Elements.Add(dataSourcelement);
            }

            return dataSourcelement;
        }

        private XpathType GetFieldType(JToken jTokenField)
        {
            // Literal is tested first, so a token carrying both keys counts as literal. A token
            // with neither key gives None, which has no entry in the field factory's key map.
            if (IsLiteralXpath(jTokenField))
            {
                return XpathType.Literal;
            }
            else if (IsModelXpath(jTokenField))
            {
                return XpathType.Model;
            }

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

        private IDataSourceElementField CreateField(JToken jTokenField, bool sourceIsPrirenor)
        {
            return _fieldFactoty.GetInstance(GetFieldType(jTokenField)).CreateField(jTokenField, sourceIsPrirenor);
        }

        private bool IsElementField(JToken jTokenField, IDataSourceElementField element)
        {
            bool isTheSameElement = false;

            // Comparisons are ordinal and case-sensitive, and an element of the other field kind
            // never matches. If the token has both keys and the element is literal, the literal
            // result is the one kept.
            if (jTokenField["modelxpath"] != null)
            {
                if (element is DataSourceElementFieldModelXpath modelXpath)
                {
                    isTheSameElement = modelXpath.PrirenorXpath.Xpath.Equals(jTokenField["modelxpath"]["xpath"]["baxpath"]["xpath"].ToString());
                }
            }

            if (jTokenField["literalxpath"] != null)
            {
                if (element is DataSourceElementFieldLiteralXpath literalXpath)
                {
                    isTheSameElement = literalXpath.Value.Equals(jTokenField["literalxpath"].Value<string>("value"));
                }
            }

            return isTheSameElement;
        }

        /// <summary>
        /// Loads the data sources from json.
        /// </summary>
        /// <param name="mapping">The <see cref="Model.Mapping"/> to fill.</param>
        /// <param name="jTokenMapping">The json token to load.</param>
        private static void LoadDataSourcesFromJson(Model.Mapping mapping, JToken jTokenMapping)
        {
            // Declared outside the loop so that it holds the last source read once the loop ends;
            // that source becomes LastSource. An empty datasources array leaves LastSource null.
            DataSource dataSource = null;

            if (jTokenMapping["mapping"] != null && jTokenMapping["mapping"]["datasources"] != null)
            {
                foreach (JToken datasourceToken in ((JArray)jTokenMapping["mapping"]["datasources"]))
                {
                    // type must name a DataSourceTypes member or Enum.Parse throws; name and title
                    // are read as raw token text.
                    dataSource = new DataSource
                    {
                        Name = datasourceToken["name"].ToString(),
                        Title = datasourceToken["title"].ToString(),
                        Type =
                            (DataSourceTypes)Enum.Parse(typeof(DataSourceTypes), datasourceToken.Value<string>("type")),
                        MappingVersion = mapping.Version,
                    };

                    foreach (var s in datasourceToken["sections"])
                    {
                        var section = JsonConvert.DeserializeObject<DataSourceElementSection>(s.ToString());
                        dataSource.Sections.Add(section);
                    }

                    // The source added while Sources is still empty becomes FirstSource.
                    if (mapping.Sources.Count.Equals(0))
                    {
                        mapping.FirstSource = dataSource;
                    }

                    mapping.Sources.Add(dataSource);
                }

                mapping.LastSource = dataSource;
            }
        }
    }
}
