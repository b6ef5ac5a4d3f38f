/*
 * Turns an XML message mapping into a dictionary from each target field name to an expression
 * string. Chains of two-input functions become nested calls such as "<fn(a,b)>", direct field
 * copies become "<source>", and constant functions become quoted literals. The overload that takes
 * a task message id memoizes results in a static dictionary shared by every instance. Generation
 * runs in two passes. First, each non-constant function whose output reaches a message or PrireNor
 * field is collected by GetFunctionParameters, which walks feeding functions recursively, and then
 * rendered. Second, the remaining direct and constant mappings fill any targets not yet set, with
 * PrireNor XPaths written in dotted form by ToPrireNorXpathString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;

namespace PrireNor.PL.Entities.Commons.ExpressionGenerator
{
    public class ExpressionGenerator
    {
        #region static members
        /// <summary>
        /// Cache Expresions tasks
        /// </summary>
        private static Dictionary<int, Dictionary<string, string>> expresionCache;
        #endregion

        /// <summary>
        /// Generates the function expresion.
        /// </summary>
        /// <param name="xmlMapping">The XML mapping.</param>
        /// <param name="idTaskMessage">The id task message.</param>
        /// <returns></returns>
        public Dictionary<string, string> GenerateFunctionExpresion(MessageXMLMappingVO xmlMapping, int idTaskMessage)
        {
            if (expresionCache == null)
            {
                expresionCache = new Dictionary<int, Dictionary<string, string>>();
            }
            else if (expresionCache.ContainsKey(idTaskMessage))
            {
                // On a hit the xmlMapping argument is not read and the stored dictionary instance
                // itself is returned, so every caller with this id shares one object.
                return expresionCache[idTaskMessage];
            }

            var expresion = GenerateFunctionExpresion(xmlMapping);
            // Reached only after the lookup missed or the cache was just created, so the key is
            // new here.
            expresionCache.Add(idTaskMessage, expresion);

            return expresion;
        }

        /// <summary>
        /// Generates the function expresion.
        /// </summary>
        /// <param name="xmlMapping">The XML mapping.</param>
        public Dictionary<string, string> GenerateFunctionExpresion(MessageXMLMappingVO xmlMapping)
        {
            List<Functions> functions = xmlMapping.Functions;
            var mapExpresion = new Dictionary<string, string>();

            foreach (Functions function in functions)
            {
                // Constant functions render no call; their literal is added in the second pass
                // over the mappings.
                if (function.Name.StartsWith("Constant"))
                {
                    continue;
                }

                int idFromFunction = function.Id;

                //Find MapField for id in FromFields
                foreach (Mapping map in xmlMapping.Mappings)
                {
                    // Only mappings from a function output to a message or PrireNor field start an
                    // expression; function-to-function links are followed by the recursion below.
                    if (map.ToField is MapFunctionField ||
                        !(map.FromField is MapFunctionField))
                    {
                        continue;
                    }

                    var itemFunction = (MapFunctionField)map.FromField;
                    int idMapFunction = itemFunction.Id;


                    // A function feeding several targets renders a separate copy of its expression
                    // for each matching mapping.
                    if (idFromFunction == idMapFunction)
                    {
                        // Filled in pre-order: the function itself comes first, then each feeding
                        // function followed by its own inputs.
                        List<ExpresionData> dicFunctions = new List<ExpresionData>();

                        GetFunctionParameters(idMapFunction, xmlMapping.Mappings, ref dicFunctions);

                        var expresion = new StringBuilder();
                        // These flags delay closing a call whose parameter is another function's
                        // plain Out output: nothing is written for that parameter, and the
                        // enclosing paren is closed after the next entry. Example: f with inputs x
                        // and g's output, and g with inputs a and b, gives "f(x," then
                        // "f(x,g(a,b),", which becomes "f(x,g(a,b))," and finally "f(x,g(a,b))".
                        bool isLastParameterAlone = false;
                        bool isLastParameterAloneCurrenly = false;

                        foreach (ExpresionData parameter in dicFunctions)
                        {
                            if (isLastParameterAlone)
                            {
                                isLastParameterAlone = false;
                                isLastParameterAloneCurrenly = true;
                            }

                            int id = parameter.id;
                            List<IMapField> parametersMappings = parameter.parametersMappings;
                            List<int> idRelated = parameter.idRelated;


                            // Every entry is written with the name of its own function, so a
                            // nested call appears under its own name.
                            expresion.Append(GetFunction(id, functions).Name.ToLower() + "(");

                            // A function input is written inline only when it is this entry's
                            // single feeding function; with two feeding functions nothing is
                            // written here, and both nested calls are rendered by later entries.
                            if (((parametersMappings[0]) is MapFunctionField) &&
                                idRelated.Count == 1)
                            {
                                //Function
                                var fuctionParam = (MapFunctionField) parametersMappings[0];

                                // Out marks a nested function's regular output, which the next
                                // entry renders; any other OutFunction text is emitted as a string
                                // literal and kept as is when already quoted, so abc and "abc"
                                // both give "abc".
                                if (!fuctionParam.OutFunction.Equals("Out"))
                                {
                                    if (fuctionParam.OutFunction.StartsWith("\"") &&
                                        fuctionParam.OutFunction.EndsWith("\""))
                                    {
                                        expresion.Append(fuctionParam.OutFunction);
                                    }
                                    else
                                    {
                                        expresion.Append("\"" + fuctionParam.OutFunction + "\"");
                                    }
                                    expresion.Append(",");
                                }
                                else
                                {
                                    isLastParameterAlone = true;
                                }
                            }
                            else if ((parametersMappings[0]) is MapMessageField)
                            {
                                //Message
                                var messageParam = (MapMessageField) parametersMappings[0];
                                // Writes PvName.PropertyName, or PropertyName alone when PvName is
                                // empty; PvName must not be null here.
                                expresion.Append(messageParam.PvName.Length == 0 ? messageParam.PropertyName : messageParam.PvName + "." + messageParam.PropertyName);
                                expresion.Append(",");
                            }
                            else if ((parametersMappings[0]) is MapPrireNorField)
                            {
                                //PrirenorXpath
                                var prireNorParam = (MapPrireNorField) parametersMappings[0];
                                expresion.Append(ToPrireNorXpathString(prireNorParam.XPath));
                                expresion.Append(",");
                            }

                            // Follows the same rules as the first parameter, but this one ends the
                            // call, so its separator is ")," rather than ",".
                            if (((parametersMappings[1]) is MapFunctionField) &&
                                idRelated.Count == 1)
                            {
                                //Function
                                var fuctionParam = (MapFunctionField) parametersMappings[1];

                                if (!fuctionParam.OutFunction.Equals("Out"))
                                {
                                    if (fuctionParam.OutFunction.StartsWith("\"") &&
                                        fuctionParam.OutFunction.EndsWith("\""))
                                    {
                                        expresion.Append(fuctionParam.OutFunction);
                                    }
                                    else
                                    {
                                        expresion.Append("\"" + fuctionParam.OutFunction + "\"");
                                    }
                                    expresion.Append("),");
                                }
                                else
                                {
                                    isLastParameterAlone = true;
                                }
                            }
                            else if ((parametersMappings[1]) is MapMessageField)
                            {
                                //Message
                                var messageParam = (MapMessageField) parametersMappings[1];
                                expresion.Append(messageParam.PvName.Length == 0 ? messageParam.PropertyName : messageParam.PvName + "." + messageParam.PropertyName);
                                expresion.Append("),");
                            }
                            else if ((parametersMappings[1]) is MapPrireNorField)
                            {
                                //PrirenorXpath
                                var prireNorParam = (MapPrireNorField) parametersMappings[1];
                                expresion.Append(ToPrireNorXpathString(prireNorParam.XPath));
                                expresion.Append("),");
                            }

                            // When some entry has two feeding functions and this entry is the
                            // second of them, its trailing comma becomes ")," to close that outer
                            // call. Example: for f(g(a,b),h(c,d)) the entries run f, g, h; f
                            // writes only "f(", and after h the text is "f(g(a,b),h(c,d)),".
                            foreach (ExpresionData nextParameter in dicFunctions)
                            {
                                if (nextParameter.idRelated.Count <= 1 || nextParameter.idRelated[1] != id)
                                {
                                    continue;
                                }

                                expresion = expresion.Remove(expresion.Length - 1, 1);
                                expresion.Append("),");
                                break;
                            }

                            if (!isLastParameterAloneCurrenly)
                            {
                                continue;
                            }

                            isLastParameterAloneCurrenly = false;
                            expresion = expresion.Remove(expresion.Length - 1, 1);
                            expresion.Append("),");
                        }

                        // Drops the separator left by the last entry, so the stored expression has
                        // no trailing comma.
                        expresion = expresion.Remove(expresion.Length - 1, 1);

                        // Stays empty when the target is neither a message nor a PrireNor field.
                        string toFieldName = string.Empty;

                        if ((map.ToField) is MapMessageField)
                        {
                            var toMessageField = (MapMessageField) map.ToField;
                            toFieldName = toMessageField.PropertyName;
                        }
                        else if ((map.ToField) is MapPrireNorField)
                        {
                            var toPrirenorField = (MapPrireNorField) map.ToField;
                            toFieldName = ToPrireNorXpathString(toPrirenorField.XPath);
                        }

                        // Dictionary.Add throws on a duplicate target name; the second pass
                        // instead checks ContainsKey and keeps the existing value.
                        mapExpresion.Add(toFieldName, "<" + expresion.ToString() + ">");
                    }
                }
            }

            //Other MapFieldExpresion
            foreach (Mapping map in xmlMapping.Mappings)
            {
                // Second pass: mappings into functions are internal links and are skipped, and
                // targets already filled by the first pass keep their function expression because
                // each Add below is guarded.
                if (map.ToField is MapFunctionField)
                {
                    continue;
                }

                string mapString = string.Empty;
                if ((map.ToField) is MapMessageField)
                {
                    var toMessageField = (MapMessageField) map.ToField;
                    mapString = toMessageField.PropertyName;
                }
                else if ((map.ToField) is MapPrireNorField)
                {
                    var toPrirenorField = (MapPrireNorField) map.ToField;
                    mapString = ToPrireNorXpathString(toPrirenorField.XPath);
                }


                // A direct copy is stored as "<source>", with the source in the same dotted form
                // used inside calls.
                if ((map.FromField) is MapPrireNorField)
                {
                    var fromPrirenorField = (MapPrireNorField) map.FromField;
                    string fromXpath = ToPrireNorXpathString(fromPrirenorField.XPath);

                    if (!mapExpresion.ContainsKey(mapString))
                    {
                        mapExpresion.Add(mapString, "<" + fromXpath + ">");
                    }
                }
                else if ((map.FromField) is MapMessageField)
                {
                    var fromMessageField = (MapMessageField) map.FromField;

                    string fromXpath = string.Empty;
                    if (fromMessageField.PvName.Length == 0)
                    {
                        fromXpath = fromMessageField.PropertyName;
                    }
                    else
                    {
                        fromXpath = fromMessageField.PvName + "." + fromMessageField.PropertyName;
                    }

                    if (!mapExpresion.ContainsKey(mapString))
                    {
                        mapExpresion.Add(mapString, "<" + fromXpath + ">");
                    }
                }
                else if ((map.FromField) is MapFunctionField)
                {
                    var fromFunctionFiled = (MapFunctionField) map.FromField;

                    int idFunction = fromFunctionFiled.Id;

                    // GetFunction returns null for an unknown id, so the mapping's function id
                    // must appear in Functions.
                    Functions function = GetFunction(idFunction, functions);

                    // Only constant sources are handled here; other function outputs were rendered
                    // in the first pass.
                    if (function.Name.StartsWith("Constant"))
                    {
                        // The constant is stored as a quoted literal without angle brackets, so
                        // OutFunction abc becomes "abc".
                        string defaultValue = "\"" + fromFunctionFiled.OutFunction + "\"";

                        if (!mapExpresion.ContainsKey(mapString))
                        {
                            mapExpresion.Add(mapString, defaultValue);
                        }
                    }
                }
            }


            return mapExpresion;
        }

        #region Private Functions

        /// <summary>
        /// Gets the function.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="functions">The functions.</param>
        /// <returns></returns>
        private Functions GetFunction(int id, List<Functions> functions)
        {
            // Linear search: the first function with the id wins, and null is returned when none
            // matches.
            foreach (Functions function in functions)
            {
                if (function.Id == id)
                {
                    return function;
                }
            }
            return null;
        }

        /// <summary>
        ///Converts the simpleXPathWithScopes to string representation of prirenor xpath
        /// </summary>
        /// <param name="simpleXPathWithScopes">The simple x path with scopes.</param>
        /// <returns></returns>
        private string ToPrireNorXpathString(Commons.XPaths.SOAXPathSimpleWithScopes.VOs.SOAXPathWithScopes simpleXPathWithScopes)
        {
            // Text that was never parsed is returned unchanged.
            if (!simpleXPathWithScopes.IsParsed)
            {
                return simpleXPathWithScopes.UnparsedXpathText;
            }

            // haveFact drops the one item that follows each FactItem, and FileAttributeItems are
            // never written either. Example: items File F, Entity E, Fact X, Y, Z give "E.X.Z".
            bool haveFact = false;

            string prirenorString = string.Empty;
            foreach (var xpathItem in simpleXPathWithScopes.Items)
            {
                if (haveFact == false)
                {
                    if (xpathItem is Commons.XPaths.XPathItems.FileAttributeItem)
                    {
                        continue;
                    }

                    if (xpathItem is Commons.XPaths.XPathItems.FactItem)
                    {
                        haveFact = true;
                    }

                    prirenorString += xpathItem.ValueItem + ".";
                }
                else
                {
                    haveFact = false;
                }
            }


            // Removes the trailing dot; at least one item must have been written, since Remove(-1)
            // on an empty string throws ArgumentOutOfRangeException.
            prirenorString = prirenorString.Remove(prirenorString.Length - 1);
            return prirenorString;
        }



        #endregion

        #region Auxiliaries Functions

        /// <summary>
        /// Gets the function parameters.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="mappings">The mappings.</param>
        /// <param name="dicFunctions">The dic functions.</param>
        /// <returns></returns>
        private void GetFunctionParameters(int id, List<Mapping> mappings, ref List<ExpresionData> dicFunctions)
        {
            int idIn = id;

            // Each call records one ExpresionData for function id, holding its two inputs in
            // parameter order and the ids of the functions feeding it, then recurses into those
            // functions.
            var parametersMappings = new List<IMapField>(2);
            var prirenorMapParameter = new Dictionary<int, IMapField>();
            var idRelated = new List<int>();

            foreach (Mapping map in mappings)
            {
                MapFunctionField toFunctionField = null;

                if (map.ToField is MapFunctionField)
                {
                    toFunctionField = (MapFunctionField) (map.ToField);
                }

                if (toFunctionField != null &&
                    toFunctionField.Id == idIn)
                {
                    if (map.FromField is MapFunctionField)
                    {
                        // Only function-typed inputs are added, so idRelated counts feeding
                        // functions, not inputs.
                        idRelated.Add(((MapFunctionField) map.FromField).Id);
                    }

                    // The parameter index is the first character of the target's Prefix and must
                    // be a digit; for example, a Prefix starting with 2 gives index 2, and a
                    // repeated index makes Add throw.
                    int index = Convert.ToInt32(toFunctionField.Prefix[0].ToString());

                    prirenorMapParameter.Add(index, map.FromField);

                    // The entry is recorded when the second input arrives, so a function with a
                    // single mapped input is never recorded; rendering reads parametersMappings[0]
                    // and [1] and depends on this.
                    if (prirenorMapParameter.Count == 2)
                    {
                        // Sorting by index puts the inputs in parameter order whatever order the
                        // mappings came in.
                        var param = new SortedDictionary<int, IMapField>(prirenorMapParameter);

                        foreach (KeyValuePair<int, IMapField> imapField in param)
                        {
                            parametersMappings.Add(imapField.Value);
                        }

                        var data = new ExpresionData
                                       {
                                           id = idIn,
                                           parametersMappings = parametersMappings,
                                           idRelated = idRelated
                                       };

                        // Adding before recursing gives the pre-order list the renderer expects:
                        // the parent first, then each feeding function's subtree in mapping order.
                        dicFunctions.Add(data);

                        //Sub function ;D

                        foreach (int i in idRelated)
                        {
                            GetFunctionParameters(i, mappings, ref dicFunctions);
                        }
                    }
                }
            }
        }

        #endregion

        #region Nested type: ExpresionData

        /// <summary>
        /// Describes one rendered call: the function id, its two inputs in parameter order, and the
        /// ids of the functions among those inputs; the struct holds both lists by reference.
        /// </summary>
        public struct ExpresionData
        {
            public int id;
            public List<IMapField> parametersMappings;
            public List<int> idRelated;
        } ;

        #endregion
    }
}
