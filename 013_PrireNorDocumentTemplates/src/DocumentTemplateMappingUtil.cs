using Prirenor.Metadata.Interop.DocumentTemplates;

namespace PrireNor.DocumentTemplates
{
    using System;
    using System.Collections.Generic;

    using PrireNor.EntityManager;

    /// <summary>
    /// Util Mapping Class
    /// Builds xml structure for mapping TDVs
    /// </summary>
    internal class DocumentTemplateMappingUtil
    {
        #region Constants
        
        /// <summary>
        /// The mask text that is used on server side for resolving some functions 
        /// </summary>
        private const string SpecialFunctionValueXpathMask = "{{xpath}}";
        #endregion

        /// <summary>
        /// Converts TDVs into xml structure
        /// </summary>
        /// <param name="mapping">Template mapping object</param>
        /// <param name="contextEntityName">Context entity name used to make mapping resolution</param>
        /// <param name="documentRootName">Template root name</param>
        /// <returns>String like Xml structure with TDVs mapping</returns>
        public static string ConvertToMappingInfoAndLayoutXml(TemplateMappingJson mapping, string contextEntityName, string documentRootName)
        {
            var mappingXmlResult = string.Empty;
            var xmlMappingNode = string.Empty;
            var xmlMappingDocument = string.Empty;

            string xmlFunctionsOut = null;
            string xmlLayoutOut = null;
            int idToReuseOut = -1;

            var idsCaseNumber = new List<int>();
            var idsCaseId = new List<int>();

            // With no links there is nothing to map, so the result is an empty string rather than
            // an empty doc element.
            if (mapping.Links == null || mapping.Links.Count <= 0)
            {
                return mappingXmlResult;
            }

            string contextEntity = contextEntityName;
            // Functions is normalised to empty so the Contains checks and the later emptiness test
            // never see null.
            mapping.Functions = mapping.Functions ?? string.Empty;
            if (mapping.Functions.Contains("CaseNumber") || mapping.Functions.Contains("CaseId"))
            {
                // CaseNumber and CaseId functions are merged into one CaseInfo function;
                // idToReuseOut receives the id they all share afterwards.
                UpdateMapping(out idsCaseNumber, out idsCaseId, mapping, out xmlFunctionsOut, out xmlLayoutOut, out idToReuseOut);
            }
            else
            {
                xmlFunctionsOut = mapping.Functions;
                xmlLayoutOut = mapping.Layout;
            }

            foreach (TemplateMappingItemJson item in mapping.Links)
            {
                if (item.IdFunction != -1)
                {
                    // Links that pointed at a merged CaseNumber or CaseId function are redirected
                    // to the shared id, with position 2 for CaseNumber and 1 for CaseID.
                    if (idToReuseOut != -1 && (idsCaseNumber.Contains(item.IdFunction) || idsCaseId.Contains(item.IdFunction)))
                    {
                        var id = idsCaseNumber.Contains(Convert.ToInt32(item.IdFunction)) ? "2RI:" + "CaseNumber" : "1RI:" + "CaseID";
                        xmlMappingDocument += string.Format("<Map fromField=\"{0}\" fromId=\"{1}\" ", id, idToReuseOut);
                    }
                    else if (item.SpecialFunctionValue != null && !item.SpecialFunctionValue.Equals(string.Empty))
                    {
                        xmlMappingDocument += string.Format(
                           "<Map fromField=\"{0}RI:{1}\" fromId=\"{2}\" ", item.FromPosition ?? "1", GetSpecialFunctionValue(item, true), item.IdFunction);
                    }
                    else
                    {
                        // A function with no special value still writes the position prefix,
                        // followed by a single space, in fromField.
                        xmlMappingDocument += string.Format("<Map fromField=\"{0}RI: \" fromId=\"{1}\" ", item.FromPosition ?? "1", item.IdFunction);
                    }
                }
                else
                {
                    // A plain field link is written as position, context entity and the resolved
                    // path, for example "1RI:Case.Customer.Name".
                    xmlMappingDocument += "<Map fromField=\"" + (item.FromPosition ?? "1") + "RI:" + contextEntity + "." + GenerateMappingString(item.FromField.Xpath.Xpath, contextEntityName) + "\" ";
                }

                if (item.IdFunctionTo != -1)
                {
                    if (item.SpecialFunctionValueTo != null && !item.SpecialFunctionValueTo.Equals(string.Empty))
                    {
                        xmlMappingDocument += string.Format(
                          "toField=\"{0}RI:{1}\" toId=\"{2}\" />", item.ToPosition ?? "1", GetSpecialFunctionValue(item, false), item.IdFunctionTo);
                    }
                    else
                    {
                        xmlMappingDocument += string.Format("toField=\"{0}RI: \" toId=\"{1}\" />", item.ToPosition ?? "1", item.IdFunctionTo);
                    }
                }
                else
                {
                    // The target side is the template root plus the field xpath, and the Map
                    // element is closed here.
                    xmlMappingDocument += "toField=\"" + (item.ToPosition ?? "1") + "RI:" + documentRootName + "." + item.ToField.Xpath + "\" />";
                }
            }

            // An empty functions string is written as a self-closing Functions element so the
            // Mapping node keeps the same shape.
            if (xmlFunctionsOut != null && !xmlFunctionsOut.Equals(string.Empty))
            {
                xmlMappingNode = xmlMappingNode +
                             "<Mapping><Functions>" + xmlFunctionsOut + "</Functions><Links fromPrireNor=\"True\" toPrireNor=\"False\">" +
                             xmlMappingDocument + "</Links></Mapping>";
            }
            else
            {
                xmlMappingNode = xmlMappingNode +
                             "<Mapping><Functions /><Links fromPrireNor=\"True\" toPrireNor=\"False\">" +
                             xmlMappingDocument + "</Links></Mapping>";
            }

            // The layout is placed before the Mapping node inside the doc root; a null layout adds
            // nothing.
            mappingXmlResult = "<doc>" + xmlLayoutOut + xmlMappingNode + "</doc>";
            mappingXmlResult = mappingXmlResult.Trim();

            return mappingXmlResult;
        }

        /// <summary>
        /// Generate a valid mapping string
        /// </summary>
        /// <param name="catalogXpath">Xpath that will be use to calculate the mapping</param>
        /// <param name="contextEntityName">Entity name of the context</param>
        /// <returns>Valid mapping string </returns>
        private static string GenerateMappingString(string catalogXpath, string contextEntityName)
        {
            string retorno = string.Empty;
            string value = string.Empty;
            string associationAttribute = string.Empty;            
            // Resolution starts at the context entity and moves through related entities as each
            // path segment is matched.
            string currentPath = contextEntityName;
            string workingPath = currentPath;
            var keepEntity = false;
            var entity = GetEntityFromName(currentPath);
            if (entity != null)
            {
                // Run Types
                string[] groups = catalogXpath.Split(new[] { '.' });
                foreach (string group in groups)
                {
                    // Try as a fact
                    CFact fact = GetFact(entity, group);

                    // Try as an attribute
                    if (fact == null)
                    {
                        // A segment that is not a fact is tried as an attribute; an attribute with
                        // a related entity moves resolution into that entity.
                        CAttribute attrib = GetAttribute(entity, group);
                        if (attrib != null)
                        {
                            // Get association attribute
                            associationAttribute = attrib.Name;
                            if (attrib.RelatedEntity != null)
                            {
                                entity = attrib.RelatedEntity;
                            }
                        }
                    }
                    else
                    {
                        // When a fact matches, the name of its right entity is inserted after the
                        // fact segment in the output path.
                        keepEntity = true;
                    }

                    workingPath += "." + group;
                    retorno += "." + group;

                    if (keepEntity)
                    {
                        entity = fact.RightEntity;
                        value = entity.Name;
                        retorno += "." + value;
                        keepEntity = false;
                    }
                }
            }

            // Returns the complete xpath to use
            retorno = retorno.Substring(1);

            var splitPath = retorno.Split('.');

            // A trailing entity name that was added for a fact is dropped unless the last
            // association attribute has the same name as that entity.
            if (!string.IsNullOrEmpty(value) && splitPath[splitPath.Length - 1].Equals(value) && associationAttribute != value)
            {
                retorno = retorno.Substring(0, retorno.LastIndexOf('.'));
            }

            return retorno;
        }

        /// <summary>
        /// Extracts common id for CaseId or CaseNumber functions, creates new Collapsing Record Nodes in the layout and updates the properties of the mapping
        /// </summary>
        /// <param name="idsCaseNumber">List of mapping ids with CaseNumber Function</param>
        /// <param name="idsCaseId">List of mapping ids with CaseId Function</param>
        /// <param name="mapping">The mapping object to update</param>
        /// <param name="functions">The updated functions as string</param>
        /// <param name="Layout">The updated layout as string</param>
        /// <param name="idToReuse">New common id for CaseNumber and CaseId functions</param>
        private static void UpdateMapping(
            out List<int> idsCaseNumber,
            out List<int> idsCaseId,
            TemplateMappingJson mapping,
            out string functions, out string Layout, out int idToReuse)
        {
            // Ids are collected before any removal because RemoveIdFromFunction deletes the
            // elements they are read from.
            idsCaseNumber = GetIdFromFunction(mapping.Functions, "CaseNumber");
            idsCaseId = GetIdFromFunction(mapping.Functions, "CaseId");
            // The first CaseNumber id is preferred over the first CaseId id. This requires at
            // least one of the two lists to be non-empty.
            idToReuse = idsCaseNumber.Count > 0 ? idsCaseNumber[0] : idsCaseId[0];

            functions = RemoveIdFromFunction(mapping.Functions, "CaseNumber");
            functions = RemoveIdFromFunction(functions, "CaseId");
            functions = functions + string.Format("<Function name=\"CaseInfo\" id=\"{0}\" />", idToReuse);

            Layout = RemoveIdFromLayout(mapping.Layout, idsCaseId);
            Layout = RemoveIdFromLayout(Layout, idsCaseNumber);
            // Substring(8) skips the opening "<Layout>" tag so the node for the reused id can be
            // inserted first. This assumes the layout starts with exactly that tag.
            Layout = "<Layout>" + GetIdFromLayout(mapping.Layout, idToReuse) + Layout.Substring(8);
        }

        #region Helpers

        /// <summary>
        /// Loads an enntity from an entity name
        /// </summary>
        /// <param name="entityName">Entity name to search entity</param>
        /// <returns>Loaded entity</returns>
        private static CEntity GetEntityFromName(string entityName)
        {
            CEntity entity;

            // Load Entity
            try
            {
                // Any failure to load the entity is treated as not found, so path resolution is
                // skipped.
                entity = CEntityManager.GetEntity(entityName);
            }
            catch (Exception)
            {
                entity = null;
            }

            return entity;
        }

        /// <summary>
        /// Get a Fact from an entity
        /// </summary>
        /// <param name="entity">Entity to search fact</param>
        /// <param name="factName">Name of the fact to search</param>
        /// <returns>Loaded fact</returns>
        private static CFact GetFact(CEntity entity, string factName)
        {
            CFact fact = null;

            // If there's a fact with this name
            if (entity.Facts.ContainsKey(factName))
            {
                fact = entity.Facts[factName];
            }

            return fact;
        }

        /// <summary>
        /// Get an Attribute from a Entity
        /// </summary>
        /// <param name="entity">Entity to search the attribute</param>
        /// <param name="attributeName">Attribute to search</param>
        /// <returns>Loaded attribute</returns>
        private static CAttribute GetAttribute(CEntity entity, string attributeName)
        {
            CAttribute attrib = null;
            if (entity.Attributes.ContainsKey(attributeName))
            {
                attrib = entity.Attributes[attributeName];
            }

            return attrib;
        }

        /// <summary>
        /// Gets the ids inside xml string of the mapping functions
        /// </summary>
        /// <param name="mappingFunctions">The string of mapping functions</param>
        /// <param name="functionName">Name of the function to search for ids</param>
        /// <returns>List of mapping functions ids with specified name</returns>
        private static List<int> GetIdFromFunction(string mappingFunctions, string functionName)
        {
            const string XmlIdAttributeName = "Function name=\"{0}\" id=\"";
            List<int> ids = new List<int>();

            // The loop ends once no occurrence of the name remains; each pass consumes the text up
            // to just past the id's closing quote.
            while (mappingFunctions.Contains(functionName))
            {                
                // 21 is the length of 'Function name="' plus '" id="', so the index lands on the
                // first digit of the id.
                var indexCaseN = mappingFunctions.IndexOf(string.Format(XmlIdAttributeName, functionName), StringComparison.Ordinal) + 21 + functionName.Length;
                var length = mappingFunctions.Substring(indexCaseN).IndexOf("\"", StringComparison.Ordinal);
                ids.Add(Convert.ToInt32(mappingFunctions.Substring(indexCaseN, length)));
                mappingFunctions = mappingFunctions.Substring(indexCaseN + length + 2);
            }

            return ids;
        }

        /// <summary>
        /// Remove mapping functions by id from xml string
        /// </summary>
        /// <param name="xmlString">Xml string to remove mapping functions ids from</param>
        /// <param name="functionName">Name of the function to remove all ids</param>
        /// <returns>Xml string with removed mapping functions ids</returns>
        private static string RemoveIdFromFunction(string xmlString, string functionName)
        {
            var restOfFunctions = xmlString;
            while (restOfFunctions.Contains(functionName))
            {
                var indexActual = restOfFunctions.IndexOf("Function name=\"" + functionName + "\"", StringComparison.Ordinal) - 1;
                // The removed span runs from the '<' before the element through the "/>" that
                // closes it.
                var lastChar = restOfFunctions.Substring(indexActual + 17 + functionName.Length).IndexOf("/", StringComparison.Ordinal) + 17 + functionName.Length + 2;
                restOfFunctions = restOfFunctions.Substring(0, indexActual) + restOfFunctions.Substring(indexActual + lastChar);
            }

            return restOfFunctions;
        }

        /// <summary>
        /// Remove mapping functions by id from Xml String
        /// </summary>
        /// <param name="xmlString">Xml string to remove mapping functions ids from</param>
        /// <param name="idToRemove">List of functions ids to remove</param>
        /// <returns>Xml string with removed mapping functions ids</returns>
        private static string RemoveIdFromLayout(string xmlString, List<int> idToRemove)
        {
            var restOfFunctions = xmlString;
            foreach (int id in idToRemove)
            {
                // The '<' before "CollapsingRecordNode" is included, and the span ends after the
                // first "/>" that follows.
                var indexActual = restOfFunctions.IndexOf("CollapsingRecordNode id=\"" + id + "\"", StringComparison.Ordinal) - 1;
                var lastChar = restOfFunctions.Substring(indexActual).IndexOf("/", StringComparison.Ordinal) + 2;
                restOfFunctions = restOfFunctions.Substring(0, indexActual) + restOfFunctions.Substring(indexActual + lastChar);
            }

            return restOfFunctions;
        }

        /// <summary>
        /// Get CollapsingRecordNodes and id xml string
        /// </summary>
        /// <param name="xmlString">Xml string to search for collapsing records nodes</param>
        /// <param name="id">Id to search in the xml string</param>
        /// <returns>Xml string with Records nodes and id</returns>
        private static string GetIdFromLayout(string xmlString, int id)
        {
            var restOfFunctions = xmlString;            
            // A missing id gives an IndexOf of -1, which becomes -2 here, so Substring throws.
            var indexActual = restOfFunctions.IndexOf("CollapsingRecordNode id=\"" + id + "\"", StringComparison.Ordinal) - 1;
            var lastChar = restOfFunctions.Substring(indexActual).IndexOf("/", StringComparison.Ordinal) + 2;

            return restOfFunctions.Substring(indexActual, lastChar);
        }

        /// <summary>
        /// Resolves the special function value either trough a client side or server side evaluation
        /// </summary>
        /// <param name="item">The mapping link item</param>
        /// <param name="isFrom">A value indicating whether the item is from or to</param>
        /// <returns>The special function value with its expression resolved based in the evaluation side</returns>
        private static string GetSpecialFunctionValue(TemplateMappingItemJson item, bool isFrom)
        {
            var evaluationSide = string.Empty;
            var specialFunctionValue = string.Empty;
            string xpathValue = null;

            if (isFrom)
            {
                evaluationSide = item.SpecialFunction;
                specialFunctionValue = item.SpecialFunctionValue;
                xpathValue = item.FunctionXpath?.Xpath;
            }
            else
            {
                evaluationSide = item.SpecialFunctionTo;
                specialFunctionValue = item.SpecialFunctionValueTo;
                xpathValue = item.FunctionXpathTo?.Xpath;
            }

            // Only SortFunction values have the xpath mask replaced. Dots and quotes are encoded
            // as [{dot}] and [{quote}] so the value can be resolved on the server.
            if (evaluationSide != null && evaluationSide == "SortFunction")
            {
                specialFunctionValue = specialFunctionValue.Contains(SpecialFunctionValueXpathMask)
                                           ? specialFunctionValue.Replace(
                                                 SpecialFunctionValueXpathMask,
                                                 xpathValue.Replace(".", "[{dot}]")).Replace("'", "[{quote}]")
                                           : specialFunctionValue;
            }

            return Prirenor.MD.BusinessLogic.DocumentTemplates.Util.ToXmlString(specialFunctionValue);
        }
        #endregion
    }
}
