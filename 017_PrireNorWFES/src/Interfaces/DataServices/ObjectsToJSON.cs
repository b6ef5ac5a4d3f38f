/*
 * Builds one JSON object whose keys are the names of a service's output parameters, filling them
 * from a dictionary of named values. Simple values (primitives, strings, decimals, dates, enums
 * and byte arrays) go under the output parameter of the same name, or else under the first output
 * parameter not yet filled. Other values are serialized, then the resulting JSON is searched for
 * properties named like output parameters; if none turns up, the whole value goes under the next
 * unfilled parameter. Version56 serializes straight through Json.NET; other versions try
 * XmlSerializer, then DataContractSerializer, then Json.NET. Invoke resets the two list fields
 * that the helpers then read and update, so an instance serves one call at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using PrireNor.Interop.ExceptionManagement;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using PrireNor.WFES.Interfaces.Model;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Web.Interfaces.MappingComponent.Model;

namespace PrireNor.WFES.Interfaces.DataServices
{
    /// <summary>
    /// Convert objects to JSON structure with restrictions
    /// </summary>
    [DefaultInterfaceImplementation(typeof(IObjectsToJSON), LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]    
    internal class ObjectsToJSON : IObjectsToJSON
    {
        #region Properties

        /// <summary>
        /// Output parameter names already given a value during the current Invoke. Every write adds
        /// its name once, and Find over this list picks the next unfilled parameter.
        /// </summary>
        private List<String> paramNamesFoundInJSON = null;
        /// <summary>
        /// Output-direction parameters of the current call; BrowseJSON does nothing while this is
        /// still null.
        /// </summary>
        private List<InterfaceParam> outputParams = null;
        private IJSONConvertService _jsonConverter;

        #endregion

        #region Constructors

        public ObjectsToJSON(IJSONConvertService jsonConverter)
        {
            _jsonConverter = jsonConverter;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts the input to JSON
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <param name="serviceParams">The service parameters.</param>
        /// <param name="mappingVersion">The mapping version setted in the interface instance</param>
        /// <returns>
        /// string with a JSON Structure that bundles all the data in the collection
        /// </returns>
        public string Invoke(Dictionary<string, object> objects, List<InterfaceParam> serviceParams, MappingVersion mappingVersion)
        {
            JSONObject jsonObject = new JSONObject();
            // Both list fields are rebuilt here, so nothing from an earlier call on the same
            // instance carries over.
            paramNamesFoundInJSON = new List<string>();

            // FindAll keeps the order of serviceParams, so the first unfilled parameter is the
            // first one in the service's own order.
            outputParams = serviceParams.FindAll(param => param.Direction == PrireNor.Defs.EInterfaceParamDirection.Output);

            // Dictionary order decides which unnamed value goes to which spare parameter. Example:
            // outputs [Total, Status] and objects {Total: 5, X: "ok"} put 5 under Total and "ok"
            // under Status, the first name not yet used.
            foreach (string key in objects.Keys)
            {
                object @object = objects[key];

                // A null value becomes an empty string, so it takes the simple path and is written
                // as "".
                if (@object == null)
                {
                    @object = string.Empty;
                }

                if (IsPrimitiveType(@object))
                {
                    bool found = false;
                    foreach (InterfaceParam outputParam in outputParams)
                    {
                        if (outputParam.Name == key)
                        {
                            found = true;
                            SetDataToJSON(jsonObject, key, @object);
                            // A key that names an output parameter is written even when that name
                            // already holds a value; this check only keeps the list free of
                            // duplicates.
                            if (paramNamesFoundInJSON.Contains(key)) break;

                            paramNamesFoundInJSON.Add(key);     
                            break;
                        }
                    }

                    if (!found)
                    {
                        // When every output parameter is filled, Find returns null and the value
                        // is dropped.
                        InterfaceParam param = outputParams.Find(p => !paramNamesFoundInJSON.Contains(p.Name));
                        if (param != null)
                        {
                            SetDataToJSON(jsonObject, param.Name, @object);
                            if (!paramNamesFoundInJSON.Contains(param.Name))
                            {
                                paramNamesFoundInJSON.Add(param.Name);
                            }
                        }
                    }
                }
                else
                {
                    var config = new JsonSerializerSettings();
                    // Enums are written by name wherever these settings reach Json.NET.
                    config.Converters.Add(new StringEnumConverter());
                    
                    var json = GetJsonFromObject(@object, config, mappingVersion);
                    // Computed here because an empty array gets both the Version56 skip and the
                    // "[]" fallback below.
                    bool emptyArray = @object.GetType().IsArray && @object is Array && (@object as Array).Length == 0;
                    if (@object.GetType().IsArray && mappingVersion == MappingVersion.Version56)
                    {
                        // An empty array under Version56 adds nothing; the values before and after
                        // it are kept.
                        if (emptyArray) continue;

                        JSONArray jsonArray = new JSONArray(json);
                        // Matches found inside the array are written by BrowseJSON itself; the
                        // array as a whole is placed only when nothing matched.
                        bool found = SearchMappedParamInJSON(serviceParams, jsonObject, jsonArray.ToString());

                        InterfaceParam param = outputParams.Find(p => !paramNamesFoundInJSON.Contains(p.Name));
                        if (param != null && !found)
                        {
                            PutInJSON(jsonObject, param.Name, jsonArray);
                            if (!paramNamesFoundInJSON.Contains(param.Name))
                            {
                                paramNamesFoundInJSON.Add(param.Name);
                            }
                        }
                    }
                    else
                    {
                        // Output parameter names are looked for first at the top level of the
                        // serialized value and then deeper, so a nested property named like a
                        // parameter is written under that name on its own.
                        bool found = SearchMappedParamInJSON(serviceParams, jsonObject, json);
                        InterfaceParam param = outputParams.Find(p => !paramNamesFoundInJSON.Contains(p.Name));
                        if (param != null && !found)
                        {
                                // ReplaceRoot wraps the serialized text under the parameter name,
                                // and SelectToken takes that part back out, which drops any single
                                // root wrapper the serializer produced.
                                JToken jobject = JObject.Parse(ReplaceRoot(param.Name, @object, json)).SelectToken(param.Name);
                                // An empty value token prints as an empty string. For an empty
                                // array it is replaced by a string token holding [], because the
                                // string converts implicitly to a JValue.
                                if (emptyArray && jobject.ToString().Equals(string.Empty))
                                {
                                    jobject = "[]";
                                }

                                jsonObject.put(param.Name, jobject);
                                if (!paramNamesFoundInJSON.Contains(param.Name))
                                {
                                    paramNamesFoundInJSON.Add(param.Name);
                                }                            
                        }
                    }
                }
            }

            return jsonObject.ToString();
        }

        /// <summary>
        /// Gets the JSON from object.
        /// </summary>
        /// <param name="object">The object.</param>
        /// <param name="settings">The settings.</param>
        /// <returns>A serialized representation of object {@link JSON}</returns>
        private string GetJsonFromObject(object @object, JsonSerializerSettings settings, MappingVersion mappingVersion)
        {
            // Every version except Version56 goes through the XML serializers and
            // IJSONConvertService; Version56 uses Json.NET on the object directly.
            if (mappingVersion != MappingVersion.Version56)
            {
                return simpleXMLSerialization(@object, settings);
            }

            return JsonConvert.SerializeObject(@object, settings);
        }

        private string simpleXMLSerialization(object @object, JsonSerializerSettings settings)
        {
            string result = String.Empty;
            String xmlOutput = null;

            try
            {
                StringWriter writer = new StringWriter();
                // An empty default namespace, together with the blank prefix mapping added below,
                // keeps XmlSerializer from writing its xsi and xsd declarations.
                XmlSerializer serializer = new XmlSerializer(@object.GetType(), "");
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                
                ns.Add("", "");
                using (XmlWriter xmlWriter = new XmlNoNamespaceWriter(writer))
                {
                    serializer.Serialize(xmlWriter, @object, ns);
                    xmlOutput = writer.ToString();
                    result = _jsonConverter.XMLtoJSON(xmlOutput);
                }
            }
            catch
            {
                // Any failure, from a type XmlSerializer cannot handle to a conversion error,
                // falls back to DataContractSerializer, whose own failure falls back to plain
                // Json.NET.
                result = dataContractSerialization(@object, settings);
            }

            return result;
        }


        private string dataContractSerialization(object @object, JsonSerializerSettings settings)
        {
            string result = String.Empty;
            string xmlOutput = null;

            try
            {
                // DataContractSerializer output keeps its namespace declarations here; XMLtoJSON
                // strips them and their prefixes before converting.
                DataContractSerializer serializer = new DataContractSerializer(@object.GetType());
                using (StringWriter writer = new StringWriter())
                {
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(writer))
                    {
                        xmlWriter.Formatting = System.Xml.Formatting.Indented;

                        serializer.WriteObject(xmlWriter, @object);
                        xmlWriter.Flush();
                        xmlOutput = writer.ToString();
                        result = _jsonConverter.XMLtoJSON(xmlOutput);
                    }
                }
            }
            catch
            {
                result = JsonConvert.SerializeObject(@object, settings);
            }

            return result;
        }

        /// <summary>
        /// To the XML document.
        /// </summary>
        /// <param name="xDocument">The x document.</param>
        /// <returns></returns>
        public XmlDocument ToXmlDocument(XDocument xDocument)
        {
            // Loads through a reader over the XDocument, so the content is not written out as text
            // and parsed again.
            XmlDocument xmlDocument = new XmlDocument();
            using (var xmlReader = xDocument.CreateReader())
                xmlDocument.Load(xmlReader);
            return xmlDocument;
        }

        /// <summary>
        /// Sets the data to JSON.
        /// </summary>
        /// <param name="jsonObject">The jobject.</param>
        /// <param name="key">The key.</param>
        /// <param name="object">The object.</param>
        private void SetDataToJSON(JSONObject jsonObject, string key, object @object)
        {
            // A byte array is first turned into its Json.NET text, a quoted Base64 string, and
            // that text is what gets stored. Example: bytes 1, 2, 3 give "AQID" with the quotes
            // included.
            if (@object.GetType() == typeof(byte[]))
            {

                object bytes = (byte[])@object;
                string bytesJSON = JsonConvert.SerializeObject(bytes);
                PutInJSON(jsonObject, key, bytesJSON);

            }
            else
            {
                PutInJSON(jsonObject, key, @object);
            }
        }

        /// <summary>
        /// Searchs the mapped parameter in JSON.
        /// </summary>
        /// <param name="serviceParams">The service params.</param>
        /// <param name="jobject">The jobject.</param>
        /// <param name="obtainedJSON">The obtained JSON.</param>
        private bool SearchMappedParamInJSON(List<InterfaceParam> serviceParams, JSONObject jobject, string obtainedJSON)
        {
            bool found;
            // JToken.Parse accepts either object or array text; the serviceParams argument takes
            // no part in the search.
            JToken jsonObject = JToken.Parse(obtainedJSON);
            BrowseJSON(jsonObject, jobject, out found);
            return found;
        }

        /// <summary>
        /// Browses the JSON message recursively
        /// </summary>
        /// <param name="json">The json.</param>
        /// <param name="jobject">The jsonObject.</param>
        private void BrowseJSON(JToken json, JSONObject jobject, out bool found)
        {
            found = false;
            if (outputParams != null)
            {
                bool find = false;
                foreach (var outputParam in outputParams)
                {
                    // For a JObject, each output parameter name is tried against its direct
                    // properties and every match is written, so several parameters can be filled
                    // from one level.
                    if (json is JObject)
                    {
                        JToken token = json[outputParam.Name];
                        PutInJSONAndAddInList(jobject, outputParam, token, out found);
                        if (found)
                        {
                            find = found;
                        }
                    }
                    else if (json is JArray)
                    {
                        // Reaching a JArray with at least one output parameter ends the search at
                        // once with found false, so array elements are not searched.
                        return;
                    }
                }

                found = find;

                // The search moves into the children only when nothing matched at this level; a
                // JProperty has no match of its own and passes on to its value. Example:
                // {"Response":{"Total":5}} with output Total finds nothing at the top, then writes
                // Total from the nested object.
                if (!found)
                {
                    foreach (JToken subJson in json.Children())
                    {
                        BrowseJSON(subJson, jobject, out found);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the in JSON and add in list.
        /// </summary>
        /// <param name="jobject">The jsonobject.</param>
        /// <param name="outputParam">The output parameter.</param>
        /// <param name="token">The value.</param>
        /// <param name="found">if set to <c>true</c> [found].</param>
        private void PutInJSONAndAddInList(JSONObject jobject, InterfaceParam outputParam, JToken token, out bool found)
        {
            found = false;   
            
            // Json.NET returns null for a missing property, while a property holding JSON null
            // gives a JValue, which still counts as found.
            if(token != null)
            {
                found = true;
                PutInJSON(jobject, outputParam.Name, token);
                if (!paramNamesFoundInJSON.Contains(outputParam.Name))
                {
                    paramNamesFoundInJSON.Add(outputParam.Name);
                }
            }
        }

        /// <summary>
        /// Puts in JSON handling DateTime type variables.
        /// </summary>
        /// <param name="jobject">The jobject.</param>
        /// <param name="key">The key.</param>
        /// <param name="object">The object.</param>
        private void PutInJSON(JSONObject jobject, string key, object @object)
        {
            // JValue tokens and chars are stored as text, so the number 5 from a parsed response
            // becomes the string "5", and a JSON null becomes an empty string.
            if (@object is JValue || @object is char)
            {
                jobject.put(key, @object.ToString());
                return;
            }

            if (@object is DateTime)
            {

                // The time pattern comes from CurrentCulture, while the date pattern below comes
                // from CurrentUICulture. Seven fraction digits are added after the seconds. For a
                // pattern containing tt, the designator is cut off and put back after the digits,
                // so h:mm:ss tt becomes h:mm:ss.fffffff tt.
                string timePattern = Thread.CurrentThread.CurrentCulture.DateTimeFormat.LongTimePattern;
                if (timePattern.Contains("tt"))
                {
                    timePattern = timePattern.Substring(0, timePattern.IndexOf("t"));
                    timePattern = timePattern.Trim() + ".fffffff tt";
                }
                else
                {
                    timePattern = timePattern.Trim() + ".fffffff";
                }

                String dateJSON = ((DateTime)@object).ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + timePattern);

                jobject.put(key, dateJSON);
                return;
            }

            // Anything else, including JObject and JArray tokens, goes to JSONObject.put
            // unchanged.
            jobject.put(key, @object);
        }

        /// <summary>
        /// Builds object text with key as its single property around an already serialized value,
        /// so the caller can select the key and get the value without the serializer's own root
        /// name.
        /// </summary>
        private string ReplaceRoot(string key, object @object, string json)
        {
            JSONObject jsonObject = new JSONObject();
            StringBuilder jsonBuilder = new StringBuilder();

            if (@object is JValue || @object is System.DateTime || @object is char)
            {
                jsonObject.put(key, @object.ToString());
                return jsonObject.ToString();
            }

            // A serialized array gets one more level named after its element type: an int[]
            // serialized as [1,2] under key P becomes {"P": {"Int32" :[1,2]}}.
            if (@object.GetType().IsArray && json.StartsWith("["))
            {
                string typeName = @object.GetType().GetElementType().Name;
                jsonBuilder.Append("{\"" + key + "\": {\"" + typeName + "\" :");
                jsonBuilder.Append(json + "}}");
                return jsonBuilder.ToString();
            }

            jsonBuilder.Append("{\"");
            jsonBuilder.Append(key);
            jsonBuilder.Append("\" :");
            JObject jobject = JToken.Parse(json) as JObject;
            // An object with several properties, or a JSON array, is nested whole under the key. A single-property
            // object keeps only the text after its first colon, so its own wrapper name is dropped
            // and its closing brace closes the outer object.
            if ((jobject != null && jobject.Count > 1) || json.StartsWith("["))
            {
                jsonBuilder.Append(json + "}");
            }
            else
            {
                // Example: {"Order":{"Id":1}} under key P gives {"P" :{"Id":1}}, because the text
                // after the first colon already ends with the brace that closes the new outer
                // object.
                jsonBuilder.Append(json.Substring(json.IndexOf(":") + 1));
            }


            return jsonBuilder.ToString();
        }

        private bool IsPrimitiveType(object @object)
        {
            // Boxed nullable values arrive as their underlying type, and enums are caught through
            // their Enum base type. Types such as Guid are not listed and take the serialization
            // path.
            if (@object.GetType().IsPrimitive ||
                    @object.GetType() == typeof(string) ||
                    @object.GetType() == typeof(decimal) ||
                    @object.GetType() == typeof(System.DateTime) ||
                    @object.GetType() == typeof(byte[]) ||
                    @object.GetType().BaseType == typeof(Enum))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
    
    /// <summary>
    /// Strips namespaces while XmlSerializer writes. Elements lose their prefix and namespace, and
    /// xmlns declarations and attributes in the XML Schema instance namespace, such as xsi:nil, are
    /// left out together with their values.
    /// </summary>
    public class XmlNoNamespaceWriter : XmlTextWriter
    {
        public XmlNoNamespaceWriter(System.IO.TextWriter writer) : base(writer) {; }

        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            base.WriteStartElement(null, localName, null);
        }

        /// <summary>
        /// Set between the start and end of a skipped attribute so that its value text is
        /// swallowed; element text is written while it is false.
        /// </summary>
        private bool _skipAttribute = false;
    
        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {

            if ((prefix != null && prefix.CompareTo("xmlns") == 0) ||
                    (localName != null && localName.CompareTo("xmlns") == 0) ||
                    (ns != null && ns.Contains(@"http://www.w3.org/2001/XMLSchema-instance"))
                )
            {
                _skipAttribute = true;
            }
            else
            {
                base.WriteStartAttribute(null, localName, null);
            }
        }

        public override void WriteString(string text)
        {
            if (!_skipAttribute)
                base.WriteString(text);
        }

        public override void WriteEndAttribute()
        {
            if (!_skipAttribute)
                base.WriteEndAttribute();

            // Reset after every attribute so the next one is written normally.
            _skipAttribute = false;
        }

        public override void WriteQualifiedName(string localName, string ns)
        {
            // Passing no namespace keeps the writer from looking up or declaring a prefix for
            // qualified-name values.
            base.WriteQualifiedName(localName, null);
        }

    }
}
