namespace PrireNor.MappingComponent.DataSources
{
    using PrireNor.EntityManager.Entities;
    using PrireNor.MappingComponent.Model;
    using PrireNor.PAL;
    using PrireNor.Web.Interfaces;
    using PrireNor.Web.Interfaces.MappingComponent.DataSources;
    using PrireNor.WFES;
    using PrireNor.WFES.Interfaces;
    using PrireNor.WFES.Util.MapInfoService;
    using Prirenor.Settings;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Xml;

    class PrirenorDataSource : IDataSource
    {
        /// <summary>
        /// Xml helper factory
        /// </summary>
        private CScopesXmlHelper _xmlHelper;

        private readonly IEntityManagerFacade _entityManagerFacade;

        /// <summary>
        /// The URL-encoded form of two backslashes, swapped back to a single backslash before
        /// stored XML is parsed.
        /// </summary>
        private static readonly string EscapedBackSlash = HttpUtility.UrlEncode(@"\\");

        public PrirenorDataSource(IEntityManagerFacade entityManagerFacade)
        {
            _entityManagerFacade = entityManagerFacade;
            this._xmlHelper = new CScopesXmlHelper();
        }

        /// <summary>
        /// Extract the data from the scope with the xsd basis
        /// </summary>
        /// <param name="scope">IScopeable</param>
        /// <param name="contextXpath">Xpath for the entity of the form</param>
        /// <param name="appEntityGuid">guid entity</param>
        /// <param name="xsd">Scheme to obtain the data from the scope</param>
        /// <param name="handleBooleanAsByte">Handle bool type as byte</param>
        /// <returns>Data extracted</returns>
        public string ExtractByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, XmlDocument xsd, bool handleBooleanAsByte)
        {
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(xsd.NameTable);
            nsMgr.AddNamespace("xs", @"http://www.w3.org/2001/XMLSchema");
            XmlNode node = xsd.SelectSingleNode("/xs:schema", nsMgr);

            // The schema's first child must contain children; a schema with no child nodes makes
            // this indexing throw rather than return "{}".
            if (node != null && node.ChildNodes[0].ChildNodes.Count > 0)
            {
                var structure = new StringBuilder();
                var entity = _entityManagerFacade.GetEntityFromGuid(appEntityGuid);
                _xmlHelper.browseXsd((BaseEntity)null, scope, entity.OriginalEntity, node, contextXpath, structure, true);

                // Returns an empty JSON object when nothing was extracted, avoiding the parse of
                // an empty string.
                if (structure.Length == 0) return "{}";

                var doc = new XmlDocument();
                doc.PreserveWhitespace = true;

                doc.LoadXml(structure.ToString());

                // File elements are split into fileName and data before serialization so they come
                // out as plain JSON properties.
                FixFileData(doc, doc);

                return FixDataTypeByXsd(xsd, JsonConvert.SerializeXmlNode(doc), handleBooleanAsByte).ToString();
            }

            return "{}";
        }

        /// <summary>
        /// Looks for invalid special characters with the respective replacement, 
        /// currently only the & character is being looked for to replace it with &amp;
        /// </summary>
        /// <param name="stringXml">xml data</param>
        /// <returns>the string with the replacement of the specials characters</returns>
        private string replaceSpecialCharacters(string stringXml)
        {
            // Every ampersand is escaped, including ones that already begin an entity.
            if (stringXml.Contains("&"))
            {
                return stringXml.Replace("&", "&amp;");
            }
            return stringXml;
        }

        /// <summary>
        /// Loads the data in a hashtable
        /// </summary>
        /// <param name="node">xsd node</param>
        /// <param name="currentXpath">the xpath of the current node</param>
        /// <param name="xpathUsedToFix">Hashtable that will be used to fix the data from mapping data source</param>
        /// <param name="dataTypesToReplace">data types to replace on json</param>
        private void LoadElementToChange(XmlNode node, string currentXpath, Dictionary<string, string> xpathUsedToFix, List<string> dataTypesToReplace)
        {
            // Builds dotted paths from the nested element names; for example an element b of type
            // xs:int inside element a is recorded as "a.b" -> "int".
            if (node.NodeType == XmlNodeType.Element && node.Attributes["name"] != null)
            {
                if (node.Attributes["type"] != null)
                {
                    int namespaceSeparator = node.Attributes["type"].Value.IndexOf(':');
                    string nodeType = namespaceSeparator != -1 ? node.Attributes["type"].Value.Substring(namespaceSeparator + 1) : node.Attributes["type"].Value;
                    if (dataTypesToReplace.Contains(nodeType))
                    {
                        string xpath = currentXpath + "." + node.Attributes["name"].Value;
                        // Add throws on a duplicate path, which the caller turns into an
                        // InvalidOperationException.
                        xpathUsedToFix.Add(xpath.StartsWith(".") ? xpath.Substring(1) : xpath, nodeType);
                    }
                }

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    LoadElementToChange(childNode, currentXpath + "." + node.Attributes["name"].Value, xpathUsedToFix, dataTypesToReplace);
                }
            }
            else
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    LoadElementToChange(childNode, currentXpath, xpathUsedToFix, dataTypesToReplace);
                }
            }
        }

        /// <summary>
        /// Fixes the data from the mapping data source.
        /// </summary>
        /// <param name="json">json token</param>
        /// <param name="currentPath">the current xpath</param>
        /// <param name="xpathUsedToFix">the hashtable to use to look for the xpaths that need to be fixed</param>
        /// <param name="tokenToRemove">the list of items to remove and add properly converted</param>
        private void FixJsonDataByXsdPaths(JToken json, string currentPath, Dictionary<string, string> xpathUsedToFix, List<KeyValuePair<JToken, string>> tokenToRemove)
        {
            JObject jsonObject = json as JObject;
            JArray jsonArray = json as JArray;
            JValue jsonValue = json as JValue;
            JProperty jsonProperty = json as JProperty;

            if (jsonObject != null)
            {
                foreach (JToken jToken in jsonObject.Children())
                {
                    FixJsonDataByXsdPaths(jToken, currentPath, xpathUsedToFix, tokenToRemove);
                }
            }
            else if (jsonProperty != null)
            {
                FixJsonDataByXsdPaths(jsonProperty.Value, currentPath + "." + jsonProperty.Name, xpathUsedToFix, tokenToRemove);
            }
            else if (jsonArray != null)
            {
                foreach (var jToken in jsonArray.Values())
                {
                    FixJsonDataByXsdPaths(jToken, currentPath, xpathUsedToFix, tokenToRemove);
                }
            }
            else if (jsonValue != null)
            {
                // The leading dot from the empty start path is dropped to match the keys from
                // LoadElementToChange.
                if (xpathUsedToFix.ContainsKey(currentPath.StartsWith(".") ? currentPath.Substring(1) : currentPath))
                {
                    tokenToRemove.Add(new KeyValuePair<JToken, string>(jsonValue, xpathUsedToFix[currentPath.StartsWith(".") ? currentPath.Substring(1) : currentPath]));
                }
            }
        }

        /// <summary>
        /// Fixes the data type of the source through the data type of the Target (the xsd)
        /// </summary>
        /// <param name="xsd">XMl xsd</param>
        /// <param name="sourceJson">String source which is fixed data type</param>
        /// <param name="handleBooleanAsByte">Handle bool type as byte</param>
        /// <returns>Json String fixed</returns>
        private JObject FixDataTypeByXsd(XmlDocument xsd, string jsonString, bool handleBooleanAsByte)
        {
            try
            {
                /* instantiate the list with all the items to replace datatypes */
                List<string> dataTypesToReplace = new List<string>();

                /*define the dictionary that will instantiate the keys of the paths of te.JToken = nodes to find */
                Dictionary<string, string> xpathUsedToFix = new Dictionary<string, string>();
                List<KeyValuePair<JToken, string>> tokenToRemove = new List<KeyValuePair<JToken, string>>();
                List<string> booleanTypes = new List<string>();
                List<string> intTypes = new List<string>();
                List<string> doubleTypes = new List<string>();

                booleanTypes.AddRange(new[] { "Boolean", "boolean" });
                intTypes.AddRange(new[] { "int", "integer", "unsignedInt", "long", "short", "unsignedLong", "unsignedShort" });
                doubleTypes.AddRange(new[] { "decimal", "Double", "double", "Float", "float" });

                dataTypesToReplace.AddRange(new[] { "Boolean", "boolean", "decimal", "Double", "double", "Float", "float", "int", "integer", "unsignedInt", "long", "short", "unsignedLong", "unsignedShort" });

                /* gets the xpaths to replace the type in a dictionary */
                LoadElementToChange(xsd, string.Empty, xpathUsedToFix, dataTypesToReplace);

                /* Loads the json ctreated by mapping in a Linq json to replace while deserializing*/
                JObject jsonObject = JObject.Parse(jsonString);
                // Matches are collected first and replaced afterwards, because changing the JSON
                // tree while walking it would break the enumeration.
                FixJsonDataByXsdPaths(jsonObject, string.Empty, xpathUsedToFix, tokenToRemove);

                foreach (var item in tokenToRemove)
                {
                    JValue jValue = null;
                    if (booleanTypes.Contains(item.Value) && string.IsNullOrEmpty(item.Key.Value<string>()))
                    {
                        continue;
                    }

                    if (booleanTypes.Contains(item.Value))
                    {
                        bool result = false;

                        // Accepts "true" or "false" in any case; "1" and "0" become numbers or
                        // booleans according to handleBooleanAsByte; anything else throws.
                        if (bool.TryParse(item.Key.Value<string>(), out result))
                        {
                            jValue = new JValue(Convert.ToBoolean(result));
                        }
                        else if (item.Key.Value<string>().Equals("1") || item.Key.Value<string>().Equals("0"))
                        {
                            if (handleBooleanAsByte)
                            {
                                jValue = new JValue((long)Convert.ToByte(item.Key.Value<string>()));
                            }
                            else
                            {
                                jValue = new JValue(item.Key.Value<string>().Equals("1"));
                            }
                        }
                        else
                        {
                            throw new InvalidCastException("Cannot convert value " + item.Key.Value<string>() + " to boolean");
                        }
                    }
                    else if (intTypes.Contains(item.Value))
                    {
                        jValue = new JValue(Convert.ToInt64(item.Key.Value<string>()));
                    }
                    else if (doubleTypes.Contains(item.Value))
                    {
                        // When an InterfaceCulture setting exists, decimal values stay as strings,
                        // so they are not parsed with the server culture.
                        if (CSettingsFactory.Settings["InterfaceCulture"] != null && item.Value == "decimal")
                        {
                            jValue = new JValue(item.Key.Value<string>());
                        }
                        else
                        {
                            jValue = new JValue(Convert.ToDouble(item.Key.Value<string>()));
                        }
                    }

                    JProperty parentJProperty = item.Key.Parent as JProperty;
                    JArray parentJArray = item.Key.Parent as JArray;

                    if (parentJProperty != null)
                    {
                        // A replacement property is appended at the end of the parent, so property
                        // order changes after the fix.
                        JProperty newJProperty = new JProperty(parentJProperty.Name, jValue);
                        JContainer itemParent = parentJProperty.Parent;
                        parentJProperty.Remove();
                        itemParent.Add(newJProperty);
                    }
                    else if (parentJArray != null)
                    {
                        // The converted value is appended and the old one removed, so fixed items
                        // move to the end of the array.
                        parentJArray.Add(jValue);
                        item.Key.Remove();
                    }
                    else
                    {
                        throw new InvalidOperationException("Cannot add new property to the json");
                    }
                }

                return jsonObject;
            }
            catch (Exception e)
            {
                // Any failure, including a bad number or boolean, is wrapped so callers get one
                // exception type.
                throw new InvalidOperationException("Cannot fix values on json by data type", e);
            }
        }

        /// <summary>
        /// Fixes the file data of the document adding fileName and data as separated elements
        /// </summary>
        /// <param name="document">XmlDocument to fix</param>
        /// <param name="data">The node to process</param>
        private void FixFileData(XmlDocument document, XmlNode data)
        {
            var nodeToRemove = new List<XmlNode>();

            foreach (XmlNode item in data.ChildNodes.Cast<XmlNode>().ToList())
            {
                if (item.Name.Equals("File") && item.Attributes["fileName"] != null)
                {
                    // A lone File child is replaced in place by fileName and data inside its
                    // parent.
                    if (data.ChildNodes.Count == 1)
                    {
                        nodeToRemove.Add(item);

                        XmlElement fileName = document.CreateElement("fileName");
                        XmlElement fileData = document.CreateElement("data");

                        fileName.InnerText = item.Attributes["fileName"].Value;
                        fileData.InnerText = item.InnerText;

                        item.ParentNode.AppendChild(fileName);
                        item.ParentNode.AppendChild(fileData);
                    }
                    else if (data.ChildNodes.Count > 1)
                    {
                        // When File has siblings, a shallow copy of the parent with fileName and
                        // data is put first under the grandparent, and the original parent is
                        // removed.
                        if (!nodeToRemove.Contains(data))
                        {
                            nodeToRemove.Add(data);
                        }

                        nodeToRemove.Add(item);

                        XmlNode newData = data.CloneNode(false);

                        XmlElement fileName = document.CreateElement("fileName");
                        XmlElement fileData = document.CreateElement("data");

                        fileName.InnerText = item.Attributes["fileName"].Value;
                        fileData.InnerText = item.InnerText;

                        newData.AppendChild(fileName);
                        newData.AppendChild(fileData);

                        data.ParentNode.InsertBefore(newData, data.ParentNode.FirstChild);
                    }
                }
                else
                {
                    FixFileData(document, item);
                }
            }

            // Removal waits until the loop ends because removing children while enumerating
            // ChildNodes would skip nodes.
            foreach (XmlNode item in nodeToRemove)
            {
                item.ParentNode.RemoveChild(item);
            }
        }


        /// <summary>
        /// Extract the data from the scope with the xsd basis
        /// </summary>
        /// <param name="scope">IScopeable</param>
        /// <param name="contextXpath">Xpath for the entity of the form</param>
        /// <param name="appEntityGuid">guid entity</param>
        /// <param name="xsd">Scheme to obtain the data from the scope</param>
        /// <param name="handleBooleanAsByte">Handle bool type as byte</param>
        /// <returns>Data extracted</returns>
        public string ExtractByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, string xsd, bool handleBooleanAsByte)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xsd);
            return ExtractByXsd(scope, contextXpath, appEntityGuid, doc, handleBooleanAsByte);
        }

        /// <summary>
        /// The IDataSource forms without handleBooleanAsByte: booleans are extracted as boolean.
        /// </summary>
        public string ExtractByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, XmlDocument xsd)
        {
            return ExtractByXsd(scope, contextXpath, appEntityGuid, xsd, false);
        }

        public string ExtractByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, string xsd)
        {
            return ExtractByXsd(scope, contextXpath, appEntityGuid, xsd, false);
        }

        /// <summary>
        /// Store the data in the scope with the xsd basis
        /// </summary>
        /// <param name="scope">Scope</param>
        /// <param name="contextXpath">context xpath</param>
        /// <param name="appEntityGuid">guid entity</param>
        /// <param name="xmlData">Xml data</param>
        public void StoreByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, XmlDocument xmlData)
        {
            var entity = _entityManagerFacade.GetEntityFromGuid(appEntityGuid);
            CAPIScopeContext apiScopeContext = new CAPIScopeContext(scope, contextXpath);
            _xmlHelper.fromXmlToEntityWithScopes(contextXpath, (IScopeable)apiScopeContext, entity.OriginalEntity, xmlData, false, true);
        }

        
        /// <summary>
        /// Store the data in the scope with the xsd basis
        /// </summary>
        /// <param name="scope">Scope</param>
        /// <param name="contextXpath">context xpath</param>
        /// <param name="appEntityGuid">guid entity</param>
        /// <param name="xmlData">xml data</param>
        public void StoreByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, string xmlData)
        {
            XmlDocument doc = new XmlDocument();
            // Double backslashes that arrive URL-encoded are restored to a single backslash before
            // parsing.
            if (xmlData.Contains(EscapedBackSlash))
            {
                xmlData = xmlData.Replace(EscapedBackSlash, @"\");
            }
            doc.LoadXml(xmlData);
            this.StoreByXsd(scope, contextXpath, appEntityGuid, doc);
        }
    }
}
