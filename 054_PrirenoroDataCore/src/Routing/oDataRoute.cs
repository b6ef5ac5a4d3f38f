/*
 * Binds one controller method to a URL template by turning the template into a regex. The values
 * captured from a matching URL, plus any body property values, become the method's arguments, and
 * the JToken the method returns is wrapped in an oDataRouteResponse. Facts about the method's
 * parameters and attributes are read by reflection lazily, once per route, so Controller, Method,
 * Prefix and Route must be set before the first match. A request first checks the unsupported
 * query options, then goes through the cache. On a miss, it builds the arguments, checks the HTTP
 * verb against the metadata and invokes the method, reporting any error to the controller before
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.oData.Core.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Prirenor.oData.Controllers;
using System.ComponentModel;
using Prirenor.oData.Core.Metadata;
using System.Collections;
using System.Net.Http;

namespace Prirenor.oData.Core.Routing
{
    internal class oDataRoute
    {

        /// <summary>
        /// Matches a key=value parameter list such as (year={year},region={region}). Group 1
        /// captures each key and group 2 each placeholder, one capture per pair, so
        /// GenerateRegexExpression can pair them by index.
        /// </summary>
        private static Regex REGEX_FUNCTION_MATCHER = new Regex(@"\((?:\s*([\w]*)\s*=\s*(\{\w+\})\s*,?)*\s*\)");
        private static Regex REGEX_ARGUMENT_MATCHER = new Regex(@"\{[\w\d-]+\}");
        /// <summary>
        /// Each {placeholder} becomes one capturing group of word characters, digits, '-' or '@',
        /// with optional quotes around it, so both 'ALFKI' and ALFKI capture ALFKI.
        /// </summary>
        private static string REPLACEMENT_ARGUMENT_MATCHER = @"'?""?([\w\d-@]+)'?""?";
        /// <summary>
        /// A single bare placeholder in parentheses, such as ({id}). It is rewritten with escaped
        /// parentheses so they match literally instead of forming a group.
        /// </summary>
        private static Regex REGEX_METHOD_MATCHER = new Regex(@"\(\s*(\{\w+\})\s*\)");
        private static string REPLACEMENT_METHOD_MATCHER = @"\($1\)";

        private static Type _oDataQueryOptionType = typeof(oDataQueryOption);
        private static Type _oDataTotalCountType = typeof(oDataTotalCount);
        private static Type _oDataManageQueryOptionsType = typeof(oDataManageQueryOptions);
        private static Type _oDataExtraPropertiesType = typeof(oDataExtraProperties);
        private static Type _oDataCacheType = typeof(oDataCache);
        private static Type _oDataUnsupportedFilter = typeof(oDataUnsupportedFilter);
        private static Type _oDataUnsupportedSearch = typeof(oDataUnsupportedSearch);

        /// <summary>
        /// Positions of the out parameters in the argument array. CreateParameters records them and
        /// Invoke reads them after the call, so CreateParameters must run first; -1 means the
        /// method has no such parameter.
        /// </summary>
        private int _totalCountIndex = -1;
        private int _manageQueryOptionsIndex = -1;
        private int _oDataExtraPropertiesIndex = -1;
        private Lazy<oDataCache> _cache;
        private Lazy<Dictionary<String, String>> _queryOptionsMapping;
        private Lazy<Regex> _regexExpression;
        private Lazy<ParameterInfo[]> _allParameters;
        private Lazy<ParameterInfo[]> _normalParameters;
        private Lazy<ParameterInfo> _totalCountParameter;
        private Lazy<ParameterInfo> _manageQueryOptionsParameter;
        private Lazy<ParameterInfo> _oDataExtraPropertiesParameter;
        private Lazy<Boolean> _filterSupported;
        private Lazy<Boolean> _searchSupported;
        internal Prirenor.oData.Controllers.oDataBaseController Controller { get; set; }
        internal String Prefix { get; set; }
        internal oDataCache Cache
        {
            get { return _cache.Value; }
        }
        internal Dictionary<String, String> QueryOptionsMapping
        {
            get { return _queryOptionsMapping.Value; }
        }
        internal MethodInfo Method { get; set; }
        internal string Route { get; set; }

        /// <summary>
        /// Fetched from the controller on each access; used to look up metadata targets by URL or
        /// by type name.
        /// </summary>
        MetadataModel Model { get { return Controller.GetModel(); } }
        private Regex RegexExpression { get { return _regexExpression.Value; } }
        private ParameterInfo TotalCountParameter { get { return _totalCountParameter.Value; } }
        private ParameterInfo ManageQueryOptionsParameter { get { return _manageQueryOptionsParameter.Value; } }
        private ParameterInfo ODataExtraPropertiesParameter { get { return _oDataExtraPropertiesParameter.Value; } }
        private ParameterInfo[] AllParameters { get { return _allParameters.Value; } }
        private ParameterInfo[] NormalParameters { get { return _normalParameters.Value; } }
        private bool FilterSupported { get { return _filterSupported.Value; } }
        private bool SearchSupported { get { return _searchSupported.Value; } }

        /// <summary>
        /// Every Lazy reads Method on first access, and the regex also reads Prefix and Route, so
        /// these must be assigned before any matching. Each value is then computed only once for
        /// this route instance.
        /// </summary>
        public oDataRoute()
        {
            _cache = new Lazy<oDataCache>(GetODataCache);
            _queryOptionsMapping = new Lazy<Dictionary<string, string>>(GetQueryOptionsMapping);
            _regexExpression = new Lazy<Regex>(GenerateRegexExpression);
            _allParameters = new Lazy<ParameterInfo[]>(() => Method.GetParameters());
            _normalParameters = new Lazy<ParameterInfo[]>(GetNormalParameters);
            _totalCountParameter = new Lazy<ParameterInfo>(GetTotalCountParameter);
            _manageQueryOptionsParameter = new Lazy<ParameterInfo>(GetManageQueryOptionsParameter);
            _oDataExtraPropertiesParameter = new Lazy<ParameterInfo>(GetODataExtraPropertiesParameter);
            _filterSupported = new Lazy<Boolean>(GetFilterSupported);
            _searchSupported = new Lazy<Boolean>(GetSearchSupported);
        }

        /// <summary>
        /// Returns null when the full URL does not match this route's template, so the caller can
        /// try other routes. The URL without the query string is checked against the metadata;
        /// together with the query string it keys the cache.
        /// </summary>
        internal oDataRouteResponse ExecuteIfValid(String url, String fullUrl, JObject body = null, JObject queryString = null)
        {
            var match = Match(fullUrl);
            if (match != null)
            {
                // Group 0 is the whole match and is skipped. Empty groups, such as those of an
                // omitted optional parameter list, are dropped. The query is deferred, so
                // ValidateGetParameter runs only when the callback calls ToArray, and a cache hit
                // never runs it.
                var args = match
                                .Groups
                                .Cast<Group>()
                                .Skip(1)
                                .Where(g => !String.IsNullOrEmpty(g.Value))
                                .Select(g => ValidateGetParameter(g.Value, queryString))
                                .Cast<object>();

                if (body != null)
                {
                    // Body values are appended after the URL arguments, in the body's property
                    // order. Property names are not matched to parameter names, so the JSON must
                    // list them in parameter order.
                    args = args.Concat(GetParametersFromBody(body));
                }

                // Runs before the cache lookup, so a rejected $filter or $search fails even when a
                // response is already cached.
                ValidateUnsupportedQueryOptions(url, queryString);

                // For example, url Orders and query {"$top":"5"} give the key Orders?{"$top":"5"}.
                // The key is built before CreateQueryOptionParameter writes default values into
                // the query string.
                var cacheKey = url + (queryString == null ? "" : "?" + queryString.ToString(Formatting.None));
                return ExecuteAndCache(cacheKey, body, () => Execute(url, queryString, body, args.ToArray()));
            }

            return null;
        }

        internal Match Match(String url)
        {
            // The pattern is anchored only at its end, so text before the prefix does not prevent
            // a match.
            Match match = RegexExpression.Match(url);
            if (match.Success)
            {
                return match;
            }
            return null;
        }

        /// <summary>
        /// A method without the cache attribute always runs the callback. Otherwise a stored
        /// response for this key and body is returned, and on a miss the freshly computed response
        /// is stored.
        /// </summary>
        private oDataRouteResponse ExecuteAndCache(String url, JObject body, Func<oDataRouteResponse> callback)
        {
            if (Cache == null)
            {
                return callback();
            }

            var cachedValue = Cache.Get(url, body);
            if (cachedValue != null)
            {
                return cachedValue;
            }

            var value = callback();
            Cache.Put(url, body, value);
            return value;
        }

        private oDataRouteResponse Execute(String url, JObject queryString, JObject body, params object[] arguments)
        {
            // URL and body arguments must cover exactly the parameters that carry none of the four
            // special attributes. A POST without a body gets its own exception; any other count
            // mismatch is reported as a route mismatch for this URL.
            if (arguments.Length != NormalParameters.Length)
            {
                if (Controller.Request.Method == HttpMethod.Post && body == null)
                {
                    throw new oDataRouteInvalidJsonInBodyException();
                }
                throw new oDataRouteMismatchException(url);
            }

            // Sized for every method parameter. Out parameters stay unset until Method.Invoke
            // fills them.
            var parameters = new object[AllParameters.Length];

            CreateParameters(url, queryString, arguments, parameters);

            // The verb is checked only after the arguments have converted, so a conversion error
            // surfaces before a method-not-allowed error.
            ValidateAcceptanceVerb(url);

            return Invoke(url, parameters);
        }

        private void CreateParameters(string url, JObject queryString, object[] arguments, object[] parameters)
        {
            var argumentsQueue = new Queue<object>(arguments);
            int totalArguments = arguments.Length;
            for (int i = 0; i < AllParameters.Length; i++)
            {
                var parameter = AllParameters[i];
                // Query-option parameters are filled from the query string and consume no URL or
                // body argument. The three out parameters only have their positions recorded.
                if (QueryOptionsMapping.ContainsKey(parameter.Name))
                {
                    parameters[i] = CreateQueryOptionParameter(queryString, parameter);
                }
                else if (TotalCountParameter != null && TotalCountParameter.Name == parameter.Name)
                {
                    _totalCountIndex = i;
                }
                else if (ManageQueryOptionsParameter != null && ManageQueryOptionsParameter.Name == parameter.Name)
                {
                    _manageQueryOptionsIndex = i;
                }
                else if (ODataExtraPropertiesParameter != null && ODataExtraPropertiesParameter.Name == parameter.Name)
                {
                    _oDataExtraPropertiesIndex = i;
                }
                else
                {
                    // Dequeue runs before the index expression, so the index is the argument's
                    // zero-based position. For example, with 3 arguments, the first dequeue leaves
                    // 2, giving 3 - 2 - 1 = 0.
                    parameters[i] = CreateNormalParameter(url, argumentsQueue.Dequeue(), parameter, totalArguments, totalArguments - argumentsQueue.Count - 1);
                }
            }
        }

        private object CreateNormalParameter(string url, object argument, ParameterInfo parameter, int totalArguments, int i)
        {
            // Metadata, contract and body-format exceptions are rethrown unchanged. Any other
            // failure, such as a converter rejecting the text, is reported to the controller as a
            // 400 and raised as oDataRouteParameterCastException.
            try
            {
                // JTokens come from the body or from an @-alias lookup; they are checked against
                // the metadata and passed through unconverted. Plain strings from the URL go
                // through the parameter type's TypeConverter, e.g. "42" becomes an int.
                if (argument is JToken)
                {
                    return ValidateJTokenArgument(url, (JToken)argument, totalArguments, i);
                }
                else
                    return TypeDescriptor.GetConverter(parameter.ParameterType).ConvertFromString(argument.ToString());
            }
            catch (oDataMetadataBuilderException)
            {
                throw;
            }
            catch (oDataRouteParameterContractViolationException)
            {
                throw;
            }
            catch (oDataRouteInvalidParameterFormatInBodyException)
            {
                throw;
            }
            catch
            {
                Controller.CallBackError($"Cannot cast parameter '{parameter}' in url '{url}' to '{parameter.ParameterType.Name}' type", "400");
                throw new oDataRouteParameterCastException(argument.ToString(), url, parameter.ParameterType.Name);
            }
        }

        private object CreateQueryOptionParameter(JObject queryString, ParameterInfo parameter)
        {
            // The parameter name maps to the query option named by its oDataQueryOption attribute.
            var normalizedParameterName = QueryOptionsMapping[parameter.Name];
            System.ComponentModel.TypeConverter converter = TypeDescriptor.GetConverter(parameter.ParameterType);
            // When the option is absent, a non-null default is written into the caller's query
            // string object. Type.Missing then makes reflection use the optional parameter's
            // default value.
            if (queryString[normalizedParameterName] == null)
            {
                if (parameter.DefaultValue != null)
                    queryString[normalizedParameterName] = parameter.DefaultValue.ToString();
                return Type.Missing;
            }
            else
            {
                try
                {
                    // Reads the option as text and converts it with the parameter type's
                    // converter. A failure is reported to the controller and raised as
                    // oDataRouteInvalidQueryOptionArgument.
                    return converter.ConvertFromString(((JToken)queryString).Value<string>(normalizedParameterName));
                }
                catch
                {
                    Controller.CallBackError("The value '" + queryString[normalizedParameterName].ToString() + "' is not supported in queryoption '" + normalizedParameterName + "'");
                    throw new oDataRouteInvalidQueryOptionArgument(normalizedParameterName, queryString[normalizedParameterName].ToString());
                }
            }
        }

        private oDataRouteResponse Invoke(string url, object[] parameters)
        {
            var response = new oDataRouteResponse();
            try
            {
                // The method must return a JToken. Reflection copies out-parameter values back
                // into the parameters array, which is why the recorded indexes are read only after
                // this call.
                response.Value = (JToken)Method.Invoke(Controller, parameters);
                response.Url = url;
                response.ManageQueryOptions = _manageQueryOptionsIndex >= 0 ? Convert.ToBoolean(parameters[_manageQueryOptionsIndex]) : false;
                if (response.Value is JArray)
                {
                    // A total count is attached only to array results, and it is -1 without the
                    // out parameter. Non-array results leave Count unset.
                    response.Count = _totalCountIndex >= 0 ? Convert.ToInt32(parameters[_totalCountIndex]) : -1;
                }
                if (_oDataExtraPropertiesIndex != -1)
                {
                    // A null or wrongly typed extra-properties value throws here, and the catch
                    // below reports it like any other failure.
                    if (!(parameters[_oDataExtraPropertiesIndex] is Dictionary<String, Object>))
                    {
                        throw new oDataRouteInvalidODataExtraPropertiesParameter("at position " + _oDataExtraPropertiesIndex.ToString());
                    }
                    response.ExtraProperties = (Dictionary<String, Object>)parameters[_oDataExtraPropertiesIndex];
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the invoked method arrive wrapped by reflection. The
                // inner exception is reported and rethrown, so callers see the controller method's
                // own exception type.
                Controller.CallBackError(ex.InnerException?.ToString() ?? ex.Message);
                if (ex.InnerException != null) throw ex.InnerException;
                throw ex;
            }

            return response;
        }

        private void ValidateUnsupportedQueryOptions(string url, JObject queryString)
        {
            if (!FilterSupported && queryString["$filter"] != null)
            {
                throw new oDataRouteUnsupportedQueryOption("$filter", url);
            }
            if (!SearchSupported && queryString["$search"] != null)
            {
                throw new oDataRouteUnsupportedQueryOption("$search", url);
            }
        }

        private object ValidateGetParameter(string parameter, JObject queryString)
        {
            // A captured value starting with '@' is an alias: "@id" is replaced by the JToken
            // queryString["id"], which CreateNormalParameter then treats like a body argument.
            // Using an alias without any query string throws.
            if (parameter.StartsWith("@"))
            {
                string queryParameter = parameter.Substring(1);
                return queryString == null || queryString.Count == 0 ? throw new oDataRouteNoQueryStringInRouteException(queryParameter) : queryString[queryParameter];
            }
            return parameter;
        }

        private Regex GenerateRegexExpression()
        {
            // For example, prefix odata and route Customers({id}) end as
            // odata\/Customers\('?"?([\w\d-@]+)'?"?\)$, which matches odata/Customers('ALFKI').
            string format = Prefix + @"/" + Route;

            // A key=value list becomes an optional non-capturing group, so both Sales and
            // Sales(year=2020) match. The keys stay literal, and each is paired with the
            // placeholder of the same capture index.
            format = REGEX_FUNCTION_MATCHER.Replace(format, m =>
            {
                var buffer = new StringBuilder();
                int count = m.Groups[1].Captures.Count;
                buffer.Append(@"(?:\(");
                for (int i = 0; i < count; i++)
                {
                    var parameter = m.Groups[1].Captures[i].Value;
                    var value = m.Groups[2].Captures[i].Value;
                    buffer.Append(@"\s*" + parameter + @"\s*=\s*" + value + @"\s*,?");
                }
                buffer.Append(@"\))?");
                return buffer.ToString();
            });

            // Slashes are escaped after the list rewrite, and placeholders are replaced last so
            // the earlier rewrites still see them in {name} form.
            format = format.Replace(@"/", @"\/");
            format = REGEX_METHOD_MATCHER.Replace(format, REPLACEMENT_METHOD_MATCHER);
            format = REGEX_ARGUMENT_MATCHER.Replace(format, REPLACEMENT_ARGUMENT_MATCHER);
            return new Regex(format + "$");
        }

        private object[] GetParametersFromBody(JObject body)
        {
            // Property names are discarded; only the values are kept, in document order.
            object[] parameters = body.Children().Cast<JProperty>().Select(p => p.Value).ToArray();
            return parameters;
        }

        private JToken ValidateJTokenArgument(string url, JToken argument, int totalArguments, int i)
        {

            // For a function that is not unbounded, the position is mirrored. For example, with 3
            // arguments, position 0 reads metadata parameter 2.
            var target = Model.GetTarget(url);
            if (target != null && !target.FunctionUnbounded){
              i = totalArguments - i - 1;
            }
            if (target != null && target.FunctionParameters?.Count() > 0)
            {

                // The metadata parameter decides the check. A collection must be a JArray whose
                // items each fit the element type, and an entity must be a JObject whose
                // properties fit the entity type.
                MetadataModelFunctionParameter param = target.FunctionParameters[i];

                if (param.ParameterType == MetadataModelFunctionParameterType.Collection)
                {
                    if (!(argument is JArray)) throw new oDataRouteInvalidParameterFormatInBodyException("collection");
                    foreach (JToken item in argument as JArray)
                    {
                        var argumentTarget = Model.GetTargetByType(param.Type);
                        MustBeOfTargetType(item, argumentTarget);
                    }
                }

                if (param.ParameterType == MetadataModelFunctionParameterType.Entity)
                {
                    if (!(argument is JObject)) throw new oDataRouteInvalidParameterFormatInBodyException("entity");
                    var paramTarget = Model.GetTargetByType(param.Type);
                    MustBeOfTargetType(argument, paramTarget);
                }
            }
            
            return argument;
        }

        private void MustBeOfTargetType(JToken item, MetadataModelElement target)
        {
            // Every property name must be declared on the target. For an array-valued property,
            // the model property of the same name supplies a "ref" type, and each element is
            // checked recursively against it; scalar values get no further check.
            foreach (JProperty entityProperty in item)
            {
                if (!target.ValidProperties.Contains(entityProperty.Name))
                {
                    throw new oDataRouteParameterContractViolationException(entityProperty.Name, target.Name);
                }
                foreach (JToken value in entityProperty.Children())
                {
                    if (!(value is JValue))
                    {
                        JArray valueArray = value as JArray;
                        if (valueArray != null)
                        {
                            foreach (JToken itemArray in valueArray)
                            {
                                var propertyTarget = target.Properties.ToList();
                                MetadataModelElement propertyModel = null;
                                foreach (var property in propertyTarget)
                                {
                                    if (property.Name == entityProperty.Name)
                                    {
                                        var tempModelRef = property.Value["ref"].ToString();
                                        propertyModel = Model.GetTargetByType(tempModelRef);
                                        break;
                                    }
                                }
                                if (propertyModel == null) throw new oDataRouteParameterContractViolationException(entityProperty.Name, target.Name);
                                MustBeOfTargetType(itemArray, propertyModel);
                            }

                        }
                    }
                }

            }
        }

        /// <summary>
        /// Contains only parameters carrying oDataQueryOption, each mapped to that attribute's
        /// Argument.
        /// </summary>
        private Dictionary<String, String> GetQueryOptionsMapping()
        {
            return Method
                .GetParameters()
                .Where(p => p.GetCustomAttribute(_oDataQueryOptionType) != null)
                .Select(p => new { key = p.Name, value = ((oDataQueryOption)p.GetCustomAttribute(_oDataQueryOptionType)).Argument })
                .ToDictionary(p => p.key, p => p.value);
        }

        /// <summary>
        /// The parameters that URL or body arguments must supply; Execute compares their count with
        /// the argument count.
        /// </summary>
        private ParameterInfo[] GetNormalParameters()
        {
            return Method.GetParameters().Where(p => p.GetCustomAttribute(_oDataQueryOptionType) == null && p.GetCustomAttribute(_oDataTotalCountType) == null && p.GetCustomAttribute(_oDataManageQueryOptionsType) == null && p.GetCustomAttribute(_oDataExtraPropertiesType) == null).ToArray();
        }

        private ParameterInfo GetTotalCountParameter()
        {
            ParameterInfo parameterInfo = Method.GetParameters().Where(p => p.GetCustomAttribute(_oDataTotalCountType) != null).FirstOrDefault();
            if (parameterInfo != null)
            {
                // Out parameters show up as by-ref types, so an out int has the full name
                // System.Int32&. Any other type, or a by-ref parameter that is not out, throws
                // when the Lazy is first read.
                if (parameterInfo.ParameterType.FullName != typeof(int).FullName + @"&" || !parameterInfo.IsOut)
                {
                    throw new oDataRouteInvalidTotalCountParameter(parameterInfo.Name);
                }
            }
            return parameterInfo;
        }

        private ParameterInfo GetManageQueryOptionsParameter()
        {
            ParameterInfo parameterInfo = Method.GetParameters().Where(p => p.GetCustomAttribute(_oDataManageQueryOptionsType) != null).FirstOrDefault();
            if (parameterInfo != null)
            {
                if (parameterInfo.ParameterType.FullName != typeof(Boolean).FullName + @"&" || !parameterInfo.IsOut)
                {
                    throw new oDataRouteInvalidManageQueryOptionsParameter(parameterInfo.Name);
                }
            }
            return parameterInfo;
        }

        private ParameterInfo GetODataExtraPropertiesParameter()
        {
            ParameterInfo parameterInfo = Method.GetParameters().Where(p => p.GetCustomAttribute(_oDataExtraPropertiesType) != null).FirstOrDefault();
            if (parameterInfo != null)
            {
                // Only the short name Dictionary`2& is compared, so the generic arguments are not
                // checked here. Invoke checks the runtime type of the returned value instead.
                if (parameterInfo.ParameterType.Name != typeof(Dictionary<String,Object>).Name + @"&" || !parameterInfo.IsOut)
                {
                    throw new oDataRouteInvalidODataExtraPropertiesParameter(parameterInfo.Name);
                }
            }
            return parameterInfo;
        }

        private oDataCache GetODataCache()
        {
            // A null result switches caching off in ExecuteAndCache.
            Attribute attribute = Method.GetCustomAttribute(_oDataCacheType);
            if (attribute == null)
            {
                return null;
            }
            return (oDataCache)attribute;
        }

        /// <summary>
        /// Filtering and searching are allowed unless the method carries the matching unsupported
        /// attribute.
        /// </summary>
        private Boolean GetFilterSupported()
        {
            return Method.GetCustomAttribute(_oDataUnsupportedFilter) == null;
        }

        private Boolean GetSearchSupported()
        {
            return Method.GetCustomAttribute(_oDataUnsupportedSearch) == null;
        }

        private void ValidateAcceptanceVerb(string url)
        {
            try
            {
                // Only non-parameter targets of entity or collection type restrict the verb to
                // GET. A lookup that ends in a NullReferenceException, such as a null target, or
                // in a missing-metadata exception, ends the check without error.
                var target = Model.GetTarget(url);
                // validar que si es un request GET sirva, y si es un request POST, muestr el mensaje de acuerdo a la definicion de metadata
                if (target.ReferenceType != "parameter")
                {
                    if (target.Type == MetadataModelElementType.Entity || target.Type == MetadataModelElementType.Collection)
                    {
                        if (Controller.Request.Method != HttpMethod.Get)
                        {
                            throw new ODataRoutMethodNotAllowedException(Controller.Request.Method.ToString());
                        }
                    }
                }
            }
            catch (NullReferenceException)
            { }
            catch(oDataRouteMetadataNotFoundException)
            { }
        }


    }

}
