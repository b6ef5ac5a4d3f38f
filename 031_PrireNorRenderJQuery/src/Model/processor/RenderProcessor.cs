/*
 * Resolves the metadata-defined properties of render controls into concrete values while a form is
 * rendered. Process first evaluates a control's visible property, then skips asynchronous
 * properties (and the data property when the control is hidden). For each remaining property it
 * fills the parameter values, substitutes @parameter placeholders in the definition, and lets
 * ProcessMetaValue dispatch on the metadata type: XPath evaluation, rules, lists, JSON, query-form
 * lookups, resources, or calls with side effects to pipelines, interfaces and SAP connectors. All
 * of these share the processor's Scope, Workitem and credential, and some paths push an API work
 * item into the operation cache or write default values back into the scope.
 */
using PrireNor.BL;
using PrireNor.Cache;
using PrireNor.EntityManager.Entities;
using PrireNor.Globalization.TimeZone;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.WFES;
using PrireNor.WFES.Connectors.DataServices;
using PrireNor.WFES.Connectors.Model;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.WFES.Interfaces.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.UtilCommon.JSON;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;
using PrireNor.Defs.Validations;
using PrireNor.Authentication;
using PrireNor.WFES.ProcessEngine.ActionEvents;
using PrireNor.Authorization;
using Prirenor.Injection;
using Prirenor.DA.Defs;
using System.Globalization;
using System.Threading;
using PrireNor.Render.JQuery.View;
using PrireNor.Util;
using Prirenor.BusinessEntities.Forms;
using Prirenor.MD.Services.Forms.AutoGenerate.Model;
using PrireNor.Render.JQuery.Model.Processor.ProcessorPropetry;
using PrireNor.Defs.EntityManager;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.SapCloud;
using PrireNor.Web.Interfaces.Connectors;
using PrireNor.Render.JQuery.Metadata.Entities;
using Prirenor.Metadata.Forms;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using BaseException = PrireNor.Render.JQuery.ExceptionManagement.BaseException;

namespace PrireNor.Render.JQuery.Model.processor
{
	/// <summary>
	/// Process the metadata element that need to be evaluated
	/// </summary>
	public class RenderProcessor : AbstractProcessor
	{
        /// <summary>
        /// Name of the control property whose Definition Process passes down to every property as
        /// its searchType, which then filters query-form parameter lookups.
        /// </summary>
        private const string RANGE_QUERY_PROPERTY_NAME = "rangeQuery";
        /// <summary>
        /// The four literals below are the only spellings ProcessRule maps straight to booleans;
        /// the comparison is case-sensitive, so "True" falls through to integer and Guid parsing.
        /// </summary>
        private const string ZERO_STRING_VALUE = "0";
        private const string FALSE_STRING_VALUE = "false";
        private const string ONE_STRING_VALUE = "1";
        private const string TRUE_STRING_VALUE = "true";
        /// <summary>
        /// Property name compared case-sensitively; a "data" property of LIST type on a combo-like
        /// control sets the IsComboCntrl flag, and the data property is skipped entirely when the
        /// control is hidden.
        /// </summary>
        private const string DATA_PROPERTY_NAME = "data";
        /// <summary>
        /// Parameter name compared case-insensitively; its value is SQL-encoded instead of
        /// quote-escaped when substituted into a definition.
        /// </summary>
        private const string TERM_PARAMETER = "term";
        /// <summary>
        /// Compared against the lower-cased property name, so "defaultValue" matches; for such
        /// properties the default is always computed, and a non-empty ArrayList result is reduced
        /// to its first item.
        /// </summary>
        private const string DEFAULT_VALUE_PROPERTY_NAME = "defaultvalue";

		/// <summary>
		/// Matches tokens such as &lt;columnLabel-xpath-column:lblName&gt; whose body after the
		/// prefix uses only ASCII letters, digits, '-', ':' and ','; whitespace or other characters
		/// stop the match.
		/// </summary>
		static Regex columnLabelRegex = new Regex(@"\<columnLabel-xpath-column:([a-z]|[A-Z]|[0-9]|-|:|,)+\>");
        /// <summary>
        /// Properties these requires to adjust the timezone to the user one
        /// </summary>
        private static readonly List<string> PROPERTIES_TIMEZONE_CONVERSION_REQUIRED = new List<string>() { "minValue", "maxValue" };

		/// <summary>
		/// Logging variable
		/// </summary>
		private static RenderTrace _log = new RenderTrace(typeof(RenderProcessor));

		/// <summary>
		/// Parameters process values pattern
		/// </summary>
		private static Regex _parameterValuesRegExp = new Regex(@"\@(\w+)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Set only by the stored-query constructor; while null, QUERYLIST properties resolve to
        /// null and ProcessQueryValues only returns values from a JSON definition's default.
        /// </summary>
        private StoredQueryForm _storedQueryForm;

        /// <summary>
        /// Passed to every XPath evaluation, and its TimeZoneName selects the zone in
        /// ConvertUserToServerTimeZone.
        /// </summary>
        private CCredential _credential;

        /// <summary>
        /// Set only by the device-type constructor and otherwise left at the enum's default; its
        /// lower-cased name is the key read from LAYOUTCSS JSON.
        /// </summary>
        private EDeviceType _deviceType;

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderProcessor" /> class.
		/// </summary>
		/// <param name="scope">Process scope</param>
		/// <param name="workitem">Process work item</param>
        /// <param name="credential">user credential</param>
        public RenderProcessor(IXPathable scope, CWorkItem workitem, CCredential credential)
			: base(scope, workitem, credential)
		{
            _credential = credential;
		}

        /// <summary>
        /// Initializes a new storedQueryForm instance of the <see cref="RenderProcessor" /> class.
        /// </summary>
        /// <param name="scope">Process scope</param>
        /// <param name="workitem">Process work item</param>
        /// <param name="storedQueryForm">storedquery form</param>
        /// <param name="credential">user credential</param>
        public RenderProcessor(IXPathable scope, CWorkItem workitem, CCredential credential, StoredQueryForm storedQueryForm)
            : base(scope, workitem, credential)
        {
            // The stored query form supplies the JSON parameter definitions that query-related
            // property types look up by xpath.
            _storedQueryForm = storedQueryForm;
            _credential = credential;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderProcessor" /> class.
        /// </summary>
        /// <param name="scope">Process scope</param>
        /// <param name="workitem">Process work item</param>
        /// <param name="deviceType">device type information</param>
        /// <param name="credential">user credential</param>
        public RenderProcessor(IXPathable scope, CWorkItem workitem, CCredential credential, EDeviceType deviceType)
            : base(scope, workitem, credential)
        {
            _credential = credential;
            this._deviceType = deviceType;
        }
		
		/// <summary>
		/// Processes the meta value.
		/// </summary>
		/// <param name="metadataValue">The metadata value.</param>
		/// <param name="type">The type.</param>
		/// <param name="containerXPath">The container X path.</param>
		/// <param name="baseXPathContext">The base X path context.</param>
		/// <param name="searchType">Search type related to the query property to be processed</param>
		/// <param name="propertyName">The property name.</param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		/// <exception cref="BaseException"></exception>
		private object ProcessMetaValue(string metadataValue, PrireNor.Defs.Validations.MetadataPropertyType type, string containerXPath, string baseXPathContext, string searchType, string propertyName)
		{
			// Null or empty metadata skips the dispatch below, so the value stays null, except for
			// the empty-XPATH case handled after the switch.
			_log.LogParameters("processMetaValue", metadataValue, type, containerXPath, baseXPathContext);
			// PIPELINE, INTERFACE, SAP, SAPCLOUD and POLICY run only for their side effects and
			// never assign this, so those properties resolve to null.
			object value = null;

			try
			{
				if (metadataValue != null && metadataValue.Length > 0)
				{
					switch (type)
					{
						case PrireNor.Defs.Validations.MetadataPropertyType.UserfieldRule:
							// A user-field rule is evaluated against the base context alone; the
							// container path is replaced by an empty string.
							value = ProcessRule(metadataValue, baseXPathContext, string.Empty);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.USERFIELDCODE:
							// The definition is JSON describing a user field; see
							// ProcessUserfieldCode for the keys it reads.
							value = ProcessUserfieldCode(metadataValue, baseXPathContext, containerXPath);
							break;
                        case PrireNor.Defs.Validations.MetadataPropertyType.RULE:
							value = ProcessRule(metadataValue, baseXPathContext, containerXPath);
                            break;
					    case PrireNor.Defs.Validations.MetadataPropertyType.XPATHVALUE:
							{
								try
								{
									// The definition is JSON with an "xpath" key and an optional
									// "default"; any failure is rethrown with the metadata text in
									// its message.
									value = ProcessXPathValue(metadataValue, baseXPathContext, containerXPath, propertyName);
								}
								catch (Exception exception)
								{
									throw new BaseException("Unable to find xpath value:" + metadataValue + ". " + exception.Message, exception);
								}
								break;
							}
						case PrireNor.Defs.Validations.MetadataPropertyType.LIST:
							value = ProcessList(metadataValue, baseXPathContext, containerXPath);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.XPATHLIST:
							// An @Context base is dropped for lists drawn from @Metadata or
							// allStakeholders, so those expressions are not evaluated relative to
							// the record context.
							if (baseXPathContext.StartsWith("@Context"))
							{
								if (metadataValue.StartsWith("@Metadata") || metadataValue.StartsWith("allStakeholders"))
								{
									baseXPathContext = string.Empty;
								}
							}

							// The second while was created to for nested columnLabel tags 
							// it's useful because we have not created a especific metadata controls for this .
							// when we have special controls that needs order the items, we will need to create a especific control
							if (metadataValue.Contains(@"<columnLabel-xpath-column:"))
							{
								// Matches are collected from the string as it was before the loop,
								// so the replacements made inside the loop do not change which
								// tokens are visited.
								foreach (Match match in columnLabelRegex.Matches(metadataValue))
								{
									string name = match.Value;
									// Takes everything after the first ':' and strips '>', e.g.
									// <columnLabel-xpath-column:lblName> gives lblName, and
									// <columnLabel-xpath-column:a:b> gives a:b.
									string pathColumn = name.Substring(name.Trim().IndexOf(':') + 1).Replace(">", "");

                                    string pathColumnResource = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrEmpty(pathColumn);

									// Replaces every occurrence of that key anywhere in the
									// definition with its resource text, including occurrences
									// outside the token itself.
									metadataValue = metadataValue.Replace(pathColumn, pathColumnResource);
								}
							}

							value = ProcessXPathList(metadataValue, baseXPathContext, containerXPath);

							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.JsonXpathBasedProperty:
							{
								// Evaluated like an XPATHLIST first, so a JSON object result
								// arrives here as a ComplexPropertyValue whose inputs and outputs
								// can be rewritten.
								object xpathsInputsOutputsPropertyValue = ProcessXPathList(metadataValue, baseXPathContext, containerXPath);

								value = AppendXpathsRpaAttendedBotProperties(containerXPath, xpathsInputsOutputsPropertyValue);
								break;
							}

						case PrireNor.Defs.Validations.MetadataPropertyType.XPATH:
							// An @Context base is always dropped here; the result is an
							// XPathPropertyValue describing the path, not the value stored at it.
							if (baseXPathContext.StartsWith("@Context"))
							{
								baseXPathContext = string.Empty;
							}

							value = ProcessXPath(metadataValue, baseXPathContext, containerXPath);
							
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.JSONLIST:
							value = ProcessJsonList(metadataValue);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.JSON:
							value = ProcessJson(metadataValue);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.PIPELINE:
							// Runs the pipeline against the current work item; the property value
							// stays null.
							ProcessPipeline(metadataValue);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.INTERFACE:
							ProcessInterface(metadataValue, baseXPathContext, containerXPath);
							break;
						case MetadataPropertyType.SAP:
							ProcessSapConnector(metadataValue, baseXPathContext, containerXPath);
							break;
						case MetadataPropertyType.SAPCLOUD:
							ProcessSapCloudConnector(metadataValue, baseXPathContext, containerXPath);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.POLICY:
							// ProcessPolicy always throws, so a POLICY property surfaces as a
							// BaseException carrying that message.
							ProcessPolicy(metadataValue, baseXPathContext, containerXPath);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.Resource:
							// The metadata text itself is the resource key.
							value = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetFormResourceOrDefault(metadataValue);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.CASE_ID:

			                // Without a work item the case id stays null.
			                if (Workitem != null)
			                {
			                    value = Workitem.Id;
			                }

			                break;
						case PrireNor.Defs.Validations.MetadataPropertyType.ProcessId:
			                // With a work item the process id comes from its process (null if
			                // there is none); without one it falls back to IdCase, but only when
			                // the scope's runtime class is named exactly CaseScope.
			                if (Workitem != null)
			                {
			                    if (
			                        Workitem.Process != null
			                    )
			                    {
			                        value = Workitem.Process.Id;
			                    }
			                }
			                else
			                {
			                    var helper = Scope as IScopeable;

			                    if (helper != null && helper.GetType().Name.Equals("CaseScope"))
			                    {
			                        try
			                        {
			                            // Any exception while reading IdCase is swallowed and
			                            // leaves the value null.
			                            value = helper.IdCase;
			                        }
			                        catch
			                        {
			                        }
			                    }
			                }

			                break;
						case PrireNor.Defs.Validations.MetadataPropertyType.ORIENTATION:
							value = processOrientation(metadataValue);
							break;
						case PrireNor.Defs.Validations.MetadataPropertyType.QUERYXPATHVALUE:
						// Both types read the "value" entry of the stored-query parameter whose
						// xpath matches the definition.
						case PrireNor.Defs.Validations.MetadataPropertyType.XpathQueryFilterTypeProperty:
                            try
                            {
                                value = ProcessQueryValues(metadataValue, _storedQueryForm, baseXPathContext, containerXPath, "value", searchType);
                            }
                            catch (Exception exception)
                            {
                                throw new BaseException("Unable to find xpath value:" + metadataValue + ". " + exception.Message, exception);
                            }
							break;
                        case PrireNor.Defs.Validations.MetadataPropertyType.INCLUDEDVALUE:
                            try
                            {
                                // Same lookup as above, reading the parameter's "included" entry
                                // instead.
                                value = ProcessQueryValues(metadataValue, _storedQueryForm, baseXPathContext, containerXPath, "included", searchType);
                            }
                            catch (Exception exception)
                            {
                                throw new BaseException("Unable to find include value:" + metadataValue + ". " + exception.Message, exception);
                            }
							break;
                        case PrireNor.Defs.Validations.MetadataPropertyType.QUERYLIST:
                            // Matches the definition as an xpath against the stored query's
                            // parameters with no search-type filter, and reads their "value"
                            // entry.
                            value = (_storedQueryForm != null) ? ProcessQueryList(metadataValue, _storedQueryForm.Definition) : null;

							break;
                        case PrireNor.Defs.Validations.MetadataPropertyType.RawResource:
                        case PrireNor.Defs.Validations.MetadataPropertyType.RawResourceWithEntities:
                            // Definitions of the form "key|fallback" are looked up in the resource
                            // catalog; see LocalizeValue.
                            value = LocalizeValue(metadataValue);
							break;
                        case PrireNor.Defs.Validations.MetadataPropertyType.XpathToResourceList:
                            // Builds the id/values list first and then localizes each value; item
                            // ids are left as they are.
                            value = ProcessList(metadataValue, baseXPathContext, containerXPath);
                            value = LocalizeList(value);
							break;
                        case PrireNor.Defs.Validations.MetadataPropertyType.LAYOUTCSS:
                            value = this.GetLayoutCSSBasedOnDeviceType(metadataValue);
                            break;
                        case PrireNor.Defs.Validations.MetadataPropertyType.FILTERTYPEVALUE:
                            try
                            {
                                // Same lookup as above, reading the parameter's "filterType"
                                // entry.
                                value = ProcessQueryValues(metadataValue, _storedQueryForm, baseXPathContext, containerXPath, "filterType", searchType);
                            }
                            catch (Exception exception)
                            {
                                throw new BaseException("Unable to find filterType value:" + metadataValue + ". " + exception.Message, exception);
                            }
                            break;
						default:

							// Unlike the other branches, this one puts the container path first
							// and the base context second.
							string finalContext = XPathUtil.concatXPath(containerXPath, baseXPathContext);

							// All other types are delegated to the workflow engine's base
							// processor with the combined path as context and no scope objects.
							value = new PrireNor.WFES.WFE.Validations.BaseMetaValueProcessor().ProcessMetaValue(null, null, metadataValue, type, finalContext);

							break;
					}
				}

				// An empty XPATH definition resolves to ConcatXPath(containerXPath, "") as a plain
				// value, not the XPathPropertyValue returned for non-empty paths.
				if (metadataValue != null
					&& metadataValue == string.Empty
					&& type == PrireNor.Defs.Validations.MetadataPropertyType.XPATH)
				{
					value = XPathUtil.ConcatXPath(containerXPath, metadataValue);
				}
			}
			catch (CValidationException)
			{
				// Validation exceptions keep their own type for callers; every other exception is
				// wrapped in a BaseException with the same message.
				throw;
			}
			catch (Exception exception)
			{
				throw new BaseException(exception.Message, exception);
			}

			// A value whose runtime type has this full name is turned into a plain string before
			// it is returned; the type is matched by name only.
			if (value != null && value.GetType().FullName == "Microsoft.JScript.ConcatString")
			{
				value = value.ToString();
			}

			return value;
		}

        /// <summary>
        /// Converts a date in the user's zone to server time, using the credential's TimeZoneName
        /// or, with no credential, the name of the current Olson zone.
        /// </summary>
        private DateTime ConvertUserToServerTimeZone(DateTime date)
        {
            CBLGlobalization conversor;
            if (_credential != null)
            {
                conversor = new CBLGlobalization(_credential.TimeZoneName);
            }
            else
            {
                conversor = new CBLGlobalization(OlsonTimeZone.CurrentTimeZone.Name);
            }

            return conversor.ClientDateToServerDate(date);
        }

        /// <summary>
        /// Processors the orientation.
        /// </summary>
        private object processOrientation(string metadataValue)
        {
            string value = "";

            // Null, empty or "culture-default" (any case) yields "rtl" or "ltr" from the current
            // UI culture, e.g. an Arabic UI culture gives "rtl"; "inherited" yields ""; any other
            // text is returned unchanged.
            if (string.IsNullOrEmpty(metadataValue) || metadataValue.Equals("culture-default", System.StringComparison.OrdinalIgnoreCase))
            {
                value = Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft ? "rtl" : "ltr";
            }
            else if (metadataValue.Equals("inherited", System.StringComparison.OrdinalIgnoreCase))
            {
                value = "";
            }
            else
            {
                value = metadataValue;
            }

            return value;
        }

		/// <summary>
		/// Resolve the value for a single property
		/// </summary>
		public void ProcessPropertyValue(ControlProperty property, string containerXPath, string baseXPathContext)
		{
			// No page-cache overrides and an empty search type, which makes query lookups match on
			// xpath alone.
			ProcessPropertyValue(property, containerXPath, baseXPathContext, null, string.Empty);
		}

		/// <summary>
		/// Resolve the value for a single property
		/// </summary>
        public void ProcessPropertyValue(ControlProperty property, string containerXPath, string baseXPathContext, Dictionary<string, object> pageCacheParameters, string searchType)
		{
			_log.LogParameters("ProcessPropertyValue", property, containerXPath, baseXPathContext);

			// Placeholders are substituted before dispatch, so the text evaluated below already
			// carries the parameter values.
			string metaValue = ReplaceParametersValues(property, pageCacheParameters);

			// A "form" override drops the container path, so the property is resolved relative to
			// the base context only.
			if (property.OverrideContext != null && property.OverrideContext == "form")
			{
				containerXPath = string.Empty;
			}

			object value = ProcessMetaValue(
				metaValue,
				property.Type,
				containerXPath,
				baseXPathContext,
				searchType,
				property.Name);

            // Null when nothing was resolved, including for side-effect-only types.
            property.Value = value;
		}

        private static object ProcessJsonList(string metadataValue)
        {
            _log.LogParameters("ProcessJsonList", metadataValue);

            // Malformed JSON throws here, and ProcessMetaValue wraps it in a BaseException.
            JSONArray jsonArray = new JSONArray(metadataValue);

            _log.LogReturnValue("ProcessJsonList", metadataValue);
            return jsonArray;
        }

        private static object ProcessJson(string metadataValue)
        {
            _log.LogParameters("ProcessJson", metadataValue);

            // Malformed JSON throws here, and ProcessMetaValue wraps it in a BaseException.
            JSONObject json = new JSONObject(metadataValue);

            _log.LogReturnValue("ProcessJson", metadataValue);
            return json;
        }

        /// <summary>
        /// Evaluates the definition against the scope under the combined context. JSON object
        /// results become a ComplexPropertyValue; every other result type is returned as it is.
        /// </summary>
        public object ProcessXPathList(string metaValue, string contextXPath, string containerXPath)
        {
            _log.LogParameters("ProcessXPathList", metaValue, contextXPath);
			string finalContext = XPathUtil.ConcatXPath(contextXPath, containerXPath);
			
			// When the base class reports that a scope API is needed, an initial scope API work
			// item is pushed under CURRENT_APIWORKITEM in the operation cache before evaluation.
			bool mustBePushedScopeAPI = this.MustCreateInitialScopeAPI();
			if(mustBePushedScopeAPI) CCacheManager.OperationCache.PushState("CURRENT_APIWORKITEM", this.CreateInitialScopeAPI(null));

			object result = XPathUtil.EvaluateXPath(this.Scope, metaValue, finalContext, false, this._credential);
			
			// If is a JSON Object then convert to ComplexPropertyValue
			if (result is JSONObject)
			{
				JSONObject json = result as JSONObject;
				ComplexPropertyValue value = new ComplexPropertyValue();
				// Each JSON key becomes one property holding its raw value, e.g.
				// {"inputs":[...],"outputs":[...]} becomes two properties.
				foreach (string name in json.keys())
				{
					object val = json.get(name);
					value.AddProperty(name, val);
				}

				result = value;
			}


			return result;
        }

        /// <summary>
        /// Builds a path descriptor without reading the value. With base context B, container C and
        /// value V, the descriptor path is C joined with V, while the data type is looked up on B,
        /// C and V joined together.
        /// </summary>
        private object ProcessXPath(string metaValue, string contextXpath, string containerXpath)
        {
            _log.LogParameters("ProcessXPath", metaValue, containerXpath);

            string finalContext = XPathUtil.ConcatXPath(contextXpath, containerXpath);
			finalContext = XPathUtil.ConcatXPath(finalContext, metaValue);
			XPathPropertyValue xPathPropertyValue = new XPathPropertyValue();

			xPathPropertyValue.XPath = XPathUtil.ConcatXPath(containerXpath, metaValue);

			// The scope evaluates the xpath-metavalue function for the dataType attribute; a null
			// answer leaves DataType unset, and anything else is cast to EDataType.
			object valueAux = this.Scope.getXPath(string.Format("xpath-metavalue({0},'dataType')", finalContext));

			if(valueAux != null)
			{
				xPathPropertyValue.DataType = (EDataType)valueAux;
			}
			
			return xPathPropertyValue;
        }

		/// <summary>
		/// True only for null or an ArrayList with no items; an empty string or any other empty
		/// collection type counts as a value.
		/// </summary>
		private static bool IsNullOrEmptyCollection(Object obj)
		{
			if (obj == null)
			{
				return true;
			}

			var collection = obj as ArrayList;
			return collection != null && collection.Count == 0;
		}

        private object ProcessXPathValue(string metaValue, string contextXPath, string containerXPath, string propertyName)
        {
			_log.LogParameters("ProcessXPathValue", metaValue, contextXPath, containerXPath);
			// The definition must parse as a JSON object; otherwise it throws and ProcessMetaValue
			// wraps the error with the metadata text.
			JSONObject jsonObject = new JSONObject(metaValue);
			object result = null;
			string metaValueXpath = jsonObject.get("xpath").ToString();
			if(metaValueXpath != null)
			{
				// This local, containerXpath, holds base context plus container, while the
				// parameter containerXPath is the container alone; the two names differ only in
				// letter case.
				string containerXpath = XPathUtil.ConcatXPath(contextXPath, containerXPath);
				result = XPathUtil.EvaluateXPath(this.Scope, metaValueXpath, containerXpath, false, this._credential);
				// The default is computed when evaluation found nothing, and always for a
				// defaultvalue property, even when a value was found.
				if(IsNullOrEmptyCollection(result) ||
					DEFAULT_VALUE_PROPERTY_NAME.Equals(propertyName.ToLower()))
				{
					object defaultValue = null;
					if(jsonObject.has("default"))
					{
						// The "default" entry is re-parsed from its string form; "fixed" takes
						// priority over "rule".
						JSONObject defaultObject = new JSONObject(jsonObject.get("default").ToString());
						if (defaultObject.has("fixed"))
						{
							defaultValue = defaultObject.get("fixed");
						}
						else if (defaultObject.has("rule"))
						{
							string strDefaultValueRule = defaultObject.get("rule").ToString();
							if (strDefaultValueRule != null)
							{
								// The rule must be a Guid string; any other text throws a
								// FormatException from the Guid constructor.
								defaultValue = this.ProcessRule(new Guid(strDefaultValueRule), contextXPath, containerXPath);
							}
						}
					}
					//  Special case for query form, querying entities. This will not have a default attribut value
					//  Must be defined well known system parameter values
					else if(!metaValueXpath.Contains("@KeyValue")
						&& !metaValueXpath.Contains("@Metadata")
						&& !metaValueXpath.Contains("allStakeholders"))
					{
                        // Without an explicit default, the attribute's metadata default is read,
                        // except for xpaths referring to @KeyValue, @Metadata or allStakeholders;
                        // an @Context base is cleared for this lookup only.
                        if (contextXPath.StartsWith("@Context"))
                        {
                            contextXPath = string.Empty;
                        }

                        var contextToApply = XPathUtil.ConcatXPath(contextXPath, containerXPath);
                        var attributeDefaultValueXPath = string.Format("xpath-metavalue({0},'attributeDefaultValue')", metaValueXpath);
                        defaultValue = XPathUtil.EvaluateXPath(this.Scope, attributeDefaultValueXPath, contextToApply, false, this._credential);
					}
					// Only a non-null, non-empty default is considered for writing back into the
					// scope.
					if (!IsNullOrEmptyCollection(defaultValue))
					{
						// An @Context-prefixed combined path is cleared, so the write targets the
						// bare xpath.
						if (containerXpath.StartsWith("@Context"))
						{
							containerXpath = string.Empty;
						}
						String baseEntityScopeType = this.Scope.GetType().FullName; // To disable set the default value for no base entity default values 
						// The default is written into the scope only when evaluation found nothing
						// and the scope's runtime type is not CaseScope, so a defaultvalue
						// property never overwrites existing data.
						if (baseEntityScopeType != "PrireNor.ContextManager.CaseScope" && IsNullOrEmptyCollection(result))
						{
							Scope.setXPath(XPathUtil.ConcatXPath(containerXpath, metaValueXpath), defaultValue);
						}
						
					}

					// A null default keeps the evaluated result; a non-null default replaces it,
					// even an empty ArrayList.
					result = (defaultValue == null)? result : defaultValue;
				}
			}

			// Normalizes entities, longs and defaultvalue lists; see GetValue.
			result = GetValue(propertyName, result);
			
			_log.LogReturnValue("ProcessXPath", result);

			return result;
        }

		/// <summary>
		/// The steps run in this order: an entity becomes its id, a long becomes its decimal string
		/// (42L gives "42"), then a defaultvalue list is reduced to its first item. So for
		/// "defaultValue", an ArrayList holding 42L returns the long 42L, not "42".
		/// </summary>
		private static object GetValue(string propertyName, object value)
		{
			if (value is BaseEntity)
			{
				value = ((BaseEntity)value).getId();
			}

			if (value is long || value is long)
			{
				value = value.ToString();
			}

			if (value is ArrayList
				&& ((ArrayList)value).Count > 0
				&& DEFAULT_VALUE_PROPERTY_NAME.Equals(propertyName.ToLower()))
			{
				value = ((ArrayList)value)[0];
			}

			return value;
		}

		/// <summary>
		/// Process  a Rule value
		/// </summary>
        /// <param name="rule">rule. may be false | true or integral value | guid value</param>
		/// <param name="contextXPath">the input xpath context</param>
		/// <param name="containerXpath">xPath to type node like form.section.control</param>
        public object ProcessRule(string rule, string contextXPath, string containerXpath)
        {
			// "0"/"false" and "1"/"true" map to booleans; a positive integer such as "17" goes to
			// the integer overload; any other text goes to Guid.Parse, so "-3" or "abc" throws a
			// FormatException.
			_log.LogParameters("ProcessRule", rule, contextXPath);
			object value = null;

            if (string.Equals(rule, ZERO_STRING_VALUE, StringComparison.InvariantCulture)
                || string.Equals(rule, FALSE_STRING_VALUE, StringComparison.InvariantCulture))
            {
                value = false;
            }
            else if (string.Equals(rule, ONE_STRING_VALUE, StringComparison.InvariantCulture)
                || string.Equals(rule, TRUE_STRING_VALUE, StringComparison.InvariantCulture))
            {
                value = true;
            }
            else
            {
                var ruleCode = 0;
                // A failed parse leaves ruleCode at 0, which sends the text to the Guid branch.
                Int32.TryParse(rule, out ruleCode);
                if (ruleCode > 0)
                {
                    value = this.ProcessRule(ruleCode, contextXPath, containerXpath);
                }
                else
                {
                    value = this.ProcessRule(Guid.Parse(rule), contextXPath, containerXpath);
                }
            }

			_log.LogReturnValue("ProcessRule", value);
			return value;
        }

		///<inheritdoc />
		public override bool Process(BasicControl control, string contextXPath, string containerXPath)
		{
		    // Same as the overload below, with no page-cache parameter overrides.
		    return Process(control, contextXPath, containerXPath, null);
		}

        ///<inheritdoc />
        public override bool Process(BasicControl control, string contextXPath, string containerXPath, Dictionary<string, object> pageCacheParameters)
		{
			_log.LogParameters("Process", control);

			// Stays true when the control has no properties, so such controls count as visible.
			var isVisible = true;
			try
			{
				//Validates if the properties works with container xpath
				if (control.Properties != null)
				{
					// TABLE columns get an empty async container path; all other controls keep the
					// container path they were given.
					var isColumn = control.ParentControl != null && (control.ParentControl as ContainerControl).RenderType == RenderType.TABLE;
					var isSmart = (control as ContainerControl)?.RenderType == RenderType.SMART;
					control.AsyncXpathContainer = isColumn ? string.Empty : containerXPath;

					var prop = control.GetControlProperty(RANGE_QUERY_PROPERTY_NAME);
					// An empty string when the control has no rangeQuery property, which disables
					// search-type filtering in query lookups.
					var rangeQuery = (prop != null) ? prop.Definition : string.Empty;

					var isComboControl = control.IsSmart;

					//The visible property
					isVisible = ProcessVisibleProperty(control, isColumn, contextXPath, containerXPath, pageCacheParameters, rangeQuery);

					// Process all properties (exclude asynch and visible property)
					var propertiesToProcess = control.Properties.Where(p => !p.IsAsynch && !IsVisibleProperty(p));
					// A hidden control still has its other properties resolved, but not its data
					// property.
					if (!isVisible)
					{
						propertiesToProcess = propertiesToProcess.Where(p => !IsDataProperty(p));
					}

					foreach (var property in propertiesToProcess)
					{
						var iscomboControlAndDataProperty = IsComboControlAndDataProperty(control, property.Name, property.Type);
						if (iscomboControlAndDataProperty)
						{
							// The flag is in the operation cache only while a combo-like control's
							// LIST data property resolves; the finally block removes it even when
							// resolution throws, so it cannot carry over to the next property.
							CCacheManager.OperationCache.Add("IsComboCntrl", "IsComboCntrl", true);
						}

						try
						{
							ProcessProperty(property, containerXPath, contextXPath, pageCacheParameters, rangeQuery);
						}
						finally
						{
							if (iscomboControlAndDataProperty)
							{
								CCacheManager.OperationCache.Remove("IsComboCntrl", "IsComboCntrl");
							}
						}
					}

					// Process the search forms 
					foreach (var searchForm in control.SearchForms)
					{
						// Search forms are resolved after the control's own properties, with no
						// page-cache overrides and no search type.
						ProcessSearchForm(searchForm, contextXPath, containerXPath);
					}

					// Post-processing runs only after every non-asynchronous property has its
					// value.
					new PostProcessorProperties(Scope, control, containerXPath, contextXPath).Process();

				}
			}
			catch (Exception exception)
			{
				// The error is rethrown with the control's guid, its render type, and the current
				// xpath and displayName property values added to the message.
				var render = control as RenderControl;
				if (control != null)
				{
					var propertyValue = render.GetPropertyValue("xpath");
					string xpath = string.Empty;
					if (propertyValue != null && propertyValue.ToString().Length > 0)
					{
						xpath = "Xpath: " + propertyValue.ToString() + ". ";
					}
					var propertyValue2 = render.GetPropertyValue("displayName");
					string controlDisplayName = string.Empty;
					if (propertyValue2 != null && propertyValue2.ToString().Length > 0)
					{
						controlDisplayName = "DisplayName: " + propertyValue2.ToString() + ". ";
					}

					throw new BaseException("Unable to process control: " + render.GuidRender + ". " + "Control type: " + (render.RenderType) + ". " + xpath + controlDisplayName + exception.Message, exception);
				}

				throw exception;
			}

			return isVisible;
		}

        /// <summary>
        /// True only when both hold: the control has a combo-like render type and the property is a
        /// "data" property of LIST type.
        /// </summary>
        public bool IsComboControlAndDataProperty(BasicControl control, string propertyName, MetadataPropertyType propertyType)
        {
	        var isComboControlType = IsRenderComboControlType(control);
			var isDataPropertyAndListType = IsDataPropertyAndListType(propertyName, propertyType);
            if (isComboControlType && isDataPropertyAndListType)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Accepts the named combo, list, switch and checkbox render types plus the listed numeric
        /// render-type values.
        /// </summary>
        private bool IsRenderComboControlType(BasicControl control)
        {
            return (control as RenderControl).RenderType == RenderType.Combo
                    || (control as RenderControl).RenderType == RenderType.COMBO_STATIC
                    || (control as RenderControl).RenderType == RenderType.MATRIX
                    || (control as RenderControl).RenderType == RenderType.SWITCH
                    || (control as RenderControl).RenderType == RenderType.CHECKBOX
                    || (control as RenderControl).RenderType == RenderType.OPENLIST
                    || (control as RenderControl).RenderType == RenderType.MULTI_COLUMN_COMBO
                    || (int)((control as RenderControl).RenderType) == 439
                    || (int)((control as RenderControl).RenderType) == 408
                    || (int)((control as RenderControl).RenderType) == 437
                    || (int)((control as RenderControl).RenderType) == 471
                    || (int)((control as RenderControl).RenderType) == 479
                    || (int)((control as RenderControl).RenderType) == 301
                    || (int)((control as RenderControl).RenderType) == 328
                    || (int)((control as RenderControl).RenderType) == 487
                    || (int)((control as RenderControl).RenderType) == 490
                    || (int)((control as RenderControl).RenderType) == 515
                    || (int)((control as RenderControl).RenderType) == 540
                    || (int)((control as RenderControl).RenderType) == 559
                    || (int)((control as RenderControl).RenderType) == 562
                    || (int)((control as RenderControl).RenderType) == 587
                    || (int)((control as RenderControl).RenderType) == 614;
        }

		private bool IsDataPropertyAndListType(string propertyName, MetadataPropertyType propertyType)
        {
	        // The property name must match "data" exactly, including case.
	        return (DATA_PROPERTY_NAME.Equals(propertyName)
	               && propertyType == MetadataPropertyType.LIST);
        }
        
        private void SetProperty(
            BasicControl control,
            string contextXPath, 
            string containerXPath,
            Dictionary<string, object> pageCacheParameters,
            string rangeQuery,
            string definition)
        {
            // Looks up the named property and resolves it when present; a missing property is
            // ignored.
            ControlProperty property = control.GetControlProperty(definition);
            if (property != null)
            {
                ProcessProperty(property, containerXPath, contextXPath, pageCacheParameters, rangeQuery);
            }
        }

        /// <summary>
        /// Process visible property
        /// </summary>
        private bool ProcessVisibleProperty(BasicControl control, bool isColumn, string contextXPath, string containerXPath, Dictionary<string, object> pageCacheParameters, 
            string rangeQuery)
        {

            // Without a visible property the control is visible. A column's visible property is
            // forced to true, since columns are handled by the render visitor.
            var prop = control.GetControlProperty("visible");
            if (prop != null)
            {
                if (isColumn)
                {
                    //The visible property on the columns is processed while aplying  the render visitor
                    prop.Value = true;
                }
                else
                {
                    ProcessProperty(prop, containerXPath, contextXPath, pageCacheParameters, rangeQuery);
                    // A null value counts as visible. A value Convert.ToBoolean cannot read, such
                    // as the string "yes", throws here and is wrapped by Process.
                    if (prop.Value != null && !Convert.ToBoolean(prop.Value))
                    {
                        //Stop processor
                        return false;
                    }
                }
            }
            return true;
        }

        private static bool IsVisibleProperty(ControlProperty p)
        {
            return "visible".Equals(p.Name);
        }

        private static bool IsDataProperty(ControlProperty p)
        {
            return DATA_PROPERTY_NAME.Equals(p.Name);
        }

        /// <summary>
        /// Process a Property: resolves its value an process any nested form elements
        /// </summary>
        private void ProcessProperty(
            ControlProperty property, 
            string containerXPath, 
            string contextXPath, 
            Dictionary<string, object> pageCacheParameters, 
            string rangeQuery)
        {
            try
            {
                // Parameters must be resolved first, because ReplaceParametersValues substitutes
                // their values into the definition.
                ProcessParameters(property, containerXPath, contextXPath);
                ProcessPropertyValue(property, containerXPath, contextXPath, pageCacheParameters, rangeQuery);

                // If value is dbNull, it is set to null because RuleFacade needs (value != null)
                if (property.Value is DBNull)
                    property.Value = null;
            }
            catch (Exception ex)
            {
                // The property name is upper-cased in the message, e.g. "Unable to process
                // property: DATA. ...".
                throw new BaseException("Unable to process property: " + property.Name.ToUpper() + ". " + ex.Message, ex);
            }
        }

		/// <summary>
		/// Process a searchForm
		/// </summary>
		/// <param name="frm"></param>
		/// <param name="contextXPath"></param>
		/// <param name="containerXPath"></param>
		private void ProcessSearchForm(SearchForm frm, string contextXPath, string containerXPath)
		{
			// Only non-asynchronous properties are resolved, without page-cache overrides or
			// search type.
			foreach (ControlProperty property in frm.Properties)
			{
				if (!property.IsAsynch)
				{
					ProcessParameters(property, containerXPath, contextXPath);
					ProcessPropertyValue(property, containerXPath, contextXPath);
				}
			}
		}

		/// <summary>
		/// Process properties parameter
		/// </summary>
		/// <param name="property"></param>
		/// <param name="baseXPathContext"></param>
		/// <param name="containerXPath"></param>
		private void ProcessParameters(ControlProperty property, string containerXPath, string baseXPathContext)
		{
			_log.LogParameters("ProcessParameters", containerXPath, baseXPathContext);

			foreach (string parameterName in property.ParameterValues.Keys)
			{
				var p = property.ParameterValues[parameterName];
				// Only parameters still without a value are resolved, so a value set earlier is
				// kept. Each uses its own metadata value and type, with no search type and no
				// property name.
				if (p.Value == null)
				{
					string metaValue = p.ParameterDefinition.MetaValue;
					object value = ProcessMetaValue(metaValue, p.ParameterDefinition.ParameterType.Value, containerXPath, baseXPathContext, string.Empty, string.Empty);
					p.Value = value;
				}
			}
		}

        /// <summary>
        /// processes a list based on definition
        /// </summary>
        /// <param name="metaValue">metaValue definition
        /// <param name="contextXPath"></param>
        /// <param name="containerXPath"></param>
        /// <returns></returns>
        /// </param>
        private object ProcessList(string metaValue, string contextXPath, string containerXPath)
        {
            // The evaluation must yield an ArrayList of rows, or the cast throws; ProccessList
            // turns each row into an id plus its values.
            _log.LogParameters("ProcessList", metaValue, contextXPath, containerXPath);

            string finalContext = XPathUtil.ConcatXPath(contextXPath, containerXPath);

			bool mustBePushedScopeAPI = this.MustCreateInitialScopeAPI();
			// Pushes the same scope API work item as ProcessXPathList before evaluating.
			if (mustBePushedScopeAPI) CCacheManager.OperationCache.PushState("CURRENT_APIWORKITEM", this.CreateInitialScopeAPI(null));

            ArrayList result = (ArrayList)XPathUtil.EvaluateXPath(this.Scope, metaValue, finalContext, false, this._credential);
            
            return ProccessList(result);

        }

		/// <summary>
		/// Replace parameters lookup
		/// </summary>
		/// <param name="property">process property</param>
		private static string ReplaceParametersValues(ControlProperty property, Dictionary<string, object> pageCacheParameters)
		{
			_log.LogParameters("ReplaceParametersValues", property);

			string mValue = property.Definition;
			// A null definition is treated as empty.
			if (mValue == null) mValue = "";
			// Without parameter values the definition is returned unchanged, even if it contains
			// @tokens.
			if (property.ParameterValues.Count > 0)
			{
				// Finds tokens such as @customerId; each match's name (customerId) is looked up
				// among the property's parameter values.
				MatchCollection matches = _parameterValuesRegExp.Matches(mValue);

				foreach (Match match in matches)
				{
					string matchRaw = match.ToString();
					string parameterName = matchRaw.Replace("@", "");

                    string parameterValue = "";
                    ParameterValue pm = property.ParameterValues[parameterName];
                    // A missing parameter or one with a null value substitutes an empty string.
                    if (pm != null && pm.Value != null)
                    {
                        parameterValue = pm.Value.ToString();
                    }

					//Gets the cache parameters in order to override the defaults
					//Only if the control is in the resultset
					if (pageCacheParameters != null 
						&& pageCacheParameters.ContainsKey(parameterName)
						&& pageCacheParameters[parameterName] != null
						&& property.IsAsynch == false)
					{
						// For non-asynchronous properties, a page-cache entry overrides the
						// parameter value: a ParameterState supplies its Value, and any other
						// object supplies its ToString text.
						var p = pageCacheParameters[parameterName] as ParameterState;
						if(p != null && p.Value != null)
						{
							parameterValue = p.Value.ToString();
						}
						else
						{
							parameterValue = pageCacheParameters[parameterName].ToString();
						}
					}
					
				    // In quoted occurrences, quotes in the value are backslash-escaped; e.g.
				    // O'Brien in name = '@name' becomes name = 'O\'Brien'.
				    var autocompleteParameterValueEscaped = parameterValue.Replace("'", "\\'").Replace("\"", "\\\"");
                    mValue = mValue.Replace("'@" + parameterName + "'", "'" + EscapeParameterValue(parameterName, parameterValue, () => autocompleteParameterValueEscaped) + "'");
                    mValue = mValue.Replace("\"@" + parameterName + "\"", "\"" + EscapeParameterValue(parameterName, parameterValue, () => autocompleteParameterValueEscaped) + "\"");
                    // Quoted forms are replaced first, so the bare replacement that follows
                    // inserts the raw value only where the token stands unquoted. The bare form
                    // also rewrites longer tokens starting with the same name, e.g. @id inside
                    // @idCase.
                    mValue = mValue.Replace("@" + parameterName, EscapeParameterValue(parameterName, parameterValue, () => parameterValue));
				}
			}
			_log.LogReturnValue("ReplaceParametersValues", mValue);
			return mValue;
		}

        private static string EscapeParameterValue(string parameterName, string rawParameterValue, Func<string> defaultParameter)
        {
            // A "term" parameter (any case) gets its doubled escaped quotes collapsed and is then
            // SQL-encoded, in quoted and bare positions alike; other parameters use the fallback
            // supplied by the caller.
            if (parameterName.Equals(TERM_PARAMETER, StringComparison.OrdinalIgnoreCase))
            {
                return SQLInjectionUtils.EncodeTermParameterValue(SQLInjectionUtils.ReplaceTwoEscapedSingleQuotesBySymbolQuote(rawParameterValue));
            }

            return defaultParameter.Invoke();
        }

		/// <summary>
		/// Process interface value
		/// </summary>
		/// <param name="metaValue">metadata definition value</param>
		/// <param name="contextXPath">processor context xpath</param>
		/// <param name="containerXpath">control container xpath</param>
        public void ProcessInterface(string interfaceInstanceGuid, string contextXPath, string containerXpath)
        {
            try
            {
                // Work-item details are filled in when there is a work item; otherwise they
                // default to null, empty or false.
                var interfaceData = new InterfaceManagerDataModel
                {
                    GuidInterfaceInstance = interfaceInstanceGuid,
                    ContextXPath = XPathUtil.concatXPath(contextXPath, containerXpath),
                    Caller = InterfaceManagerDataModel.InterfaceCaller.RenderButton,
                    RadicationNumber = Workitem != null ? Workitem.Process.RadicationNumber : null,
                    TaskName = Workitem == null ? string.Empty :
                                                Workitem.Task == null ? string.Empty :
                                                 !string.IsNullOrEmpty(Workitem.Task.DisplayName) ? Workitem.Task.DisplayName :  Workitem.Task.Name,
                    WorkItemId = Workitem != null ? Workitem.Id.ToString() : string.Empty,
                    AppEntityName = Workitem != null && Workitem.Process != null ? Workitem.Process.ProcessDefinition.Category.Application.Name : string.Empty,
                    SupportScopes = (Workitem != null && Workitem.Process != null) ? Workitem.Process.ProcessDefinition.SupportsScopes : false
                };


                if (Scope is IScopeable)
                {
                    interfaceData.Scopeable = (IScopeable)Scope;
                }
                else
                {
                    // Interfaces need a scope implementing IScopeable; any other scope fails here
                    // and is rethrown as an ApplicationException.
                    throw new ApplicationException("Invalid Scope");
                }

                // Instances without an integration interface id (Guid.Empty) go to the legacy
                // manager, all others to the current one; a malformed guid throws and is wrapped.
                if (ServiceLocator.GlobalLazyComponentForLegacyCode<IInterfaceManager>.Service.GetIntegrationInterfaceId(Guid.Parse(interfaceInstanceGuid)) == Guid.Empty)
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IInterfaceManagerLegacy>.Service.Invoke(interfaceData);
                }
                else
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IInterfaceManager>.Service.Invoke(interfaceData);
                }
            }
            catch (ResponseErrorException ex)
            {
                // Response errors propagate with their own type; all other errors become an
                // ApplicationException that keeps the original as its inner exception.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message, ex);
            }
        }

		/// <summary>
		/// Process pipeline value
		/// </summary>
		/// <param name="guidPipeline">pipeline guid</param>
        public void ProcessPipeline(string guidPipeline )
        {
			try
			{	
				// Runs the pipeline against the work item's API work item, so the call needs a
				// work item; without one it fails and surfaces as a BaseException.
				ServiceLocator.GlobalLazyComponentForLegacyCode<IActivityActionManager>.Service.ProcessPipeline(new Guid(guidPipeline), (ICAPIWorkItem)this.Workitem.APIWorkItem);
			}
			catch (CValidationException exception)
			{
				// The validation error is rebuilt as a user-customized error with the standard
				// validation text removed and its alert flag kept.
				throw new CValidationException(BaseApplicationException.ENumberError.ERR_USER_CUSTOMIZED, exception.Message.Replace(CValidationException.ValidationExceptionMessage, string.Empty), exception.ShowMessagesAsAlert);
			}

			catch (Exception ex)
			{
				throw new BaseException(ex.Message.Replace(CValidationException.ValidationExceptionMessage, string.Empty), ex);
			}
        }

		/// <summary>
		/// Process SapConnector value
		/// </summary>
		/// <param name="metaValue">metadata definition value</param>
		/// <param name="contextXPath">processor context xpath</param>
		/// <param name="containerXpath">control container xpath</param>
		public void ProcessSapConnector(string sapInstanceGuid, string contextXPath, string containerXpath)
		{
			try
			{
				// The connector context is the context xpath alone, or an empty string when that
				// is null.
				var connectorSapData = new ConnectorDataModel
				{
					GuidConnectorInstance = Guid.Parse(sapInstanceGuid),
					Caller = InterfaceManagerDataModel.InterfaceCaller.RenderButton,
					RadicationNumber = Workitem != null ? Workitem.Process.RadicationNumber : null,
					ContextXpath = !string.IsNullOrEmpty(contextXPath) ? contextXPath : string.Empty,
				};


				if (Scope is IScopeable)
				{
					connectorSapData.Scopeable = (IScopeable)Scope;
				}
				else
				{
					throw new ApplicationException("Invalid Scope");
				}

				// The application entity id comes from the work item's process, or from the
				// scope's base entity when there is no work item.
				connectorSapData.ApplicationEntityId = Workitem != null
					? Workitem.Process.ApplicationEntity.Id
					: connectorSapData.Scopeable.getBaseEntity(true).getIdEnt();

				ServiceLocator.GlobalLazyComponentForLegacyCode<ISapConnectorManager>.Service.ExecuteAndCommitFunction(connectorSapData);
			}
			catch (Exception ex)
			{
				// Every failure is rethrown as an ApplicationException that carries only the
				// message.
				throw new ApplicationException(ex.Message);
			}
		}

		/// <summary>
		/// Process SapCloudConnector value
		/// </summary>
		/// <param name="metaValue">metadata definition value</param>
		/// <param name="contextXPath">processor context xpath</param>
		/// <param name="containerXpath">control container xpath</param>
		public void ProcessSapCloudConnector(string sapCloudInstanceGuid, string contextXPath, string containerXpath)
		{
			try
			{
				var connectorSapData = new ConnectorDataModel
				{
					GuidConnectorInstance = Guid.Parse(sapCloudInstanceGuid),
					Caller = InterfaceManagerDataModel.InterfaceCaller.RenderButton
				};
				connectorSapData.RadicationNumber = Workitem != null ? Workitem.Process.RadicationNumber : null;
				connectorSapData.ContextXpath = !string.IsNullOrEmpty(contextXPath) ? contextXPath : string.Empty;


				var scopeable = Scope as IScopeable;
				if (scopeable == null)
				{
					throw new ApplicationException("Invalid Scope");
				}

                // The entity guid comes from the work item's process application entity, or from
                // the scope's base entity without a work item.
                Guid entityId = Workitem != null ? Workitem.Process.ApplicationEntity.GuidEnt : scopeable.getBaseEntity(true).GetGuid();

                ServiceLocator.GlobalLazyComponentForLegacyCode<ISapCloudFacade>.Service.ExecuteSapCloud(
					Scope as IScopeable,
					Guid.Parse(sapCloudInstanceGuid),
					entityId,
					Workitem != null ? Workitem.Id : default);
			}
			catch (Exception ex)
			{
				throw new ApplicationException(ex.Message);
			}
		}


		/// <summary>
		/// Runs a connector action with the context xpath as request data; without a work item, the
		/// entity comes from the scope and the ids are null or default.
		/// </summary>
		public void ProcessConnector(string connectorInstanceGuid, string contextXPath, string containerXpath, CultureInfo culture)
		{
			try
			{
				var connectorDataRequest = !string.IsNullOrEmpty(contextXPath) ? contextXPath : string.Empty;
				// Despite its name, workItemId holds the process radication number; the work
				// item's Id is passed separately as the last argument.
				var workItemId = Workitem != null ? Workitem.Process.RadicationNumber : null;

				var scopeable = Scope as IScopeable;
				if (scopeable == null)
				{
					throw new ApplicationException("Invalid Scope");
				}

				Guid entityId = Workitem != null ? Workitem.Process.ApplicationEntity.GuidEnt : scopeable.getBaseEntity(true).GetGuid();

				ServiceLocator.GlobalLazyComponentForLegacyCode<IConnectorsActionsFacade>.Service.ExecuteConnectorAction(
					Scope as IScopeable,
					Guid.Parse(connectorInstanceGuid),
					connectorDataRequest,
					entityId,
					workItemId,
					culture,
					Workitem != null ? Workitem.Id : default);
			}
			catch (Exception ex)
			{
				throw new ApplicationException(ex.Message);
			}
		}

		/// <summary>
		/// Processes the policy.
		/// </summary>
		/// <param name="sInterface">Interface string</param>
		/// <param name="contextXPath">processor context xpath</param>
		/// <param name="containerXpath">control container xpath</param>
		private static void ProcessPolicy(string sInterface, string contextXPath, string containerXpath)
        {
            // Policies are not supported; every call throws.
            throw new Exception("Unsopported Process Policy");
        }

		/// <summary>
		/// Processor user field code code
		/// </summary>
		/// <param name="metaValue">metadata definition value</param>
		/// <param name="baseXPath">base XPath context</param>
		/// <param name="containerXPath">metaValue element parent XPath</param>
		protected object ProcessUserfieldCode(string metaValue, string baseXPath, string containerXPath)
        {
            // The definition is JSON with a required "guidUserfield", an optional "parameters"
            // object (defaults to "{}") and an optional "value" holding an XPATHVALUE definition.
            _log.LogParameters("ProcessUserfieldCode", metaValue, baseXPath, containerXPath);
            JSONObject definitionJson = new JSONObject(metaValue);
            Guid userFieldGuid = new Guid(definitionJson.getString("guidUserfield"));
            string parametersString;
            if (definitionJson.has("parameters"))
            {
                parametersString = definitionJson.getJSONObject("parameters").ToString();
            }
            else
            {
                parametersString = "{}";
            }
            StringBuilder valueBuilder = new StringBuilder();

            // Create a generic JSON to standardize with the rule model
			JSONObject jsonObject = new JSONObject();
			
			if (definitionJson.has("value"))
            {
                JSONObject valueJSONString = definitionJson.getJSONObject("value");
                // The nested value is resolved as an XPATHVALUE with no property name, so the
                // defaultvalue special case does not apply. It is stored under "Value", e.g.
                // {"Value": resolvedValue}.
                object value = ProcessMetaValue(valueJSONString.ToString(), MetadataPropertyType.XPATHVALUE, containerXPath, baseXPath, string.Empty, string.Empty);
				jsonObject.put("Value", value);
            }

            string finalContext = XPathUtil.ConcatXPath(baseXPath, containerXPath);
			// The API work item comes from the combined context, while the rule facade receives
			// the base path alone.
			ICAPIWorkItem apiCWI = GetAPIWorkItem(finalContext);
            var userfieldValue = RuleFacade.ProcessUserfieldRule(userFieldGuid, jsonObject.ToString(), parametersString, baseXPath, apiCWI);
            _log.LogReturnValue("ProcessUserfieldCode", userfieldValue);

            return userfieldValue;
        }

		/// <summary>
		///  Converts a xpath list in a structure for render the list in the control
		/// </summary>
		/// <param name="elements">elements aslked on xpath selection</param>
		/// <returns></returns>
		private List<ListItemData> ProccessList(ArrayList elements)
		{
			// Each row is an ArrayList: its first cell becomes the Id and the remaining cells the
			// Values, e.g. [7, "Red", "R"] gives Id 7 with Values "Red" and "R". A null input
			// yields an empty list.
			List<ListItemData> resultList = new List<ListItemData>();

			if (elements != null)
			{
				foreach (ArrayList element in elements)
				{
					ListItemData item = new ListItemData();
					item.Id = element[0];

					for (int i = 1; i < element.Count; i++)
					{
						item.Values.Add(element[i]);
					}

					resultList.Add(item);
				}
            }

			return resultList;
		}

		private static object AppendXpathsRpaAttendedBotProperties(string containerXPath, object value)
		{
			// Only a ComplexPropertyValue with a non-empty container is rewritten; anything else
			// is returned unchanged.
			if (!string.IsNullOrEmpty(containerXPath))
			{
				ComplexPropertyValue complexPropertyValue = value as ComplexPropertyValue;
				JSONArray inputsXpath = new JSONArray();
				JSONArray outputsXpath = new JSONArray();
				if (complexPropertyValue != null)
				{
					foreach (KeyValuePair<string, object> entry in complexPropertyValue.PropertyValues)
					{
						if (entry.Key == "inputs")
						{
							GetNewContextualizedXpathsObject(containerXPath, inputsXpath, entry);
						}

						if (entry.Key == "outputs")
						{
							GetNewContextualizedXpathsObject(containerXPath, outputsXpath, entry);
						}
					}

					// Both keys are always assigned, so a missing "inputs" or "outputs" becomes an
					// empty array.
					complexPropertyValue.PropertyValues["inputs"] = inputsXpath;
					complexPropertyValue.PropertyValues["outputs"] = outputsXpath;
					value = complexPropertyValue;
				}
			}
			return value;
		}

		private static void GetNewContextualizedXpathsObject(string fullXpathContext, JSONArray objectProperties, KeyValuePair<string, object> entry)
		{
			// Each entry must be a JSONObject with an xpath; the object itself is changed and then
			// added, e.g. container Case.Bot with xpath Amount gives Case.Bot.Amount.
			for (int index = 0; index < ((JSONArray)entry.Value).Length; index++)
			{
				var rpa = ((JSONArray)entry.Value).@get(index);
				JSONObject contextXpathObject = (JSONObject)rpa;
				var xPath = contextXpathObject.@get("xpath");
				contextXpathObject.@remove("xpath");
				contextXpathObject.put("xpath", string.Format("{0}.{1}", fullXpathContext, xPath));
				objectProperties.Add(contextXpathObject);
			}
		}

        private object LocalizeList(object list)
        {
            // Only a List<ListItemData> is localized, one value at a time through its string form;
            // item ids and any other input type are left as they are.
            if (list is List<ListItemData>)
            {
                foreach (ListItemData item in list as List<ListItemData>)
                {
                    for (var i = 0; i < item.Values.Count; i++)
                    {
                        item.Values[i] = LocalizeValue(item.Values[i].ToString());
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// "lblYes|Yes" looks up lblYes with fallback "Yes"; without a pipe the fallback is the
        /// text itself; with more than two parts, e.g. "a|b|c", the key is "a" and the fallback is
        /// the whole original text.
        /// </summary>
        private string LocalizeValue(string value)
        {
            var alternativeValue = value;

            if (value != null && value.Contains("|"))
            {
                string[] chain = value.Split('|');

                if (chain.Length == 2)
                {
                    alternativeValue = chain[1];
                }

                value = chain[0];
            }

            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(value, alternativeValue);
        }

        /// <summary>
        /// Only checks the shape: after trimming, the text is wrapped in {} or []; it is not
        /// parsed.
        /// </summary>
        private bool IsJson(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            value = value.Trim();
            return (value.StartsWith("{") && value.EndsWith("}"))
                || (value.StartsWith("[") && value.EndsWith("]"));
        }

        /// <summary>
        /// Process the query form configuration retrieving a value from given properties
        /// </summary>
        /// <param name="metaVale">original xPath value</param>
        /// <param name="storedQueryForm">storeQuery for current querystore</param>
        /// <param name="queryDefinition">query defintion</param>
        /// <returns>string json</returns>
        private object ProcessQueryValues(string baseXpath, StoredQueryForm storedQueryForm, string baseXPathContext, string containerXPath, string findElement, string searchType)
        {
            // Called with the _storedQueryForm field itself, so the field check and the parameter
            // refer to the same form.
            _log.LogParameters("ProcessQueryFormXPathValue", storedQueryForm);
            var isJson = IsJson(baseXpath);
            if (_storedQueryForm != null && !string.IsNullOrEmpty(storedQueryForm.Definition))
            {
                //get parameters
                JSONObject definitionObject = new JSONObject(storedQueryForm.Definition);
                var parameters = definitionObject.getJSONArray("parameters");
                // A JSON definition is reduced to its "xpath" value before matching.
                baseXpath = (isJson) ? GetBaseXpath(baseXpath) : baseXpath;
                if (!String.IsNullOrWhiteSpace(containerXPath))
                {
                    // A container prefix is joined with a dot, e.g. container Query and xpath
                    // Status give Query.Status.
                    baseXpath = containerXPath + "." + baseXpath;
                }

                return ObtainElementFromJson(parameters, baseXpath, findElement, searchType);

            }
            else
            {
                object value = null;

                // Without a stored definition, only a JSON definition yields a value, from its
                // default's "fixed" or "rule" entry; a plain xpath returns null.
                if (isJson)
                {
                    JSONObject jsonObject = new JSONObject(baseXpath);
                    if (jsonObject.has("default"))
                    {
                        JSONObject defaultObject = new JSONObject(jsonObject.get("default").ToString());
                        if (defaultObject.has("fixed"))
                        {
                            value = defaultObject.get("fixed");
                        }
                        else if (defaultObject.has("rule"))
                        {
                            string ruleXPath = defaultObject.get("rule").ToString();
                            if (!string.IsNullOrEmpty(ruleXPath))
                            {
                                try
                                {
                                    // Any failure while running the rule is swallowed and leaves
                                    // the value null.
                                    value = this.ProcessRule(new Guid(ruleXPath), baseXPathContext, containerXPath);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                
                return value;
            }
        }

        private object ProcessQueryList(string metaValue, string parameters)
        {
            _log.LogParameters("ProcessQueryList", metaValue, parameters);
            // Null or empty parameters return null without parsing.
            if (!string.IsNullOrEmpty(parameters))
            {
                JSONObject jsonObject = new JSONObject(parameters);
                var parametersElement = jsonObject.getJSONArray("parameters");
                return ObtainElementFromJson(parametersElement, metaValue, "value", string.Empty);
            }
            return null;
        }

        private object ObtainElementFromJson(JSONArray elements, string baseXpath, string findElement, string searchType)
        {
            // Returns the first element whose xpath matches exactly and that also passes the
            // filter: empty searchType, advancedQuery "True", or a searchType equal to the
            // upper-cased request ("range" matches "RANGE"). A matching element without
            // findElement is skipped; null when nothing matches.
            for (int lp = 0; lp < elements.Length; lp++)
            {
                JSONObject element = elements.getJSONObject(lp);
                if (element.has("xpath") && element.getString("xpath").Equals(baseXpath))
                {
                    if (searchType == string.Empty || (element.has("advancedQuery") && element.getString("advancedQuery").Equals("True")) || (element.has("searchType") && element.getString("searchType").Equals(searchType.ToUpper())))
                    {
                        if (element.has(findElement))
                        {
                            return element.get(findElement);
                        }
                    }
                }
            }

            return null;
        }

        private string GetBaseXpath(string baseXpath)
        {
            // JSON without an "xpath" key returns the original text unchanged.
            JSONObject jsonObject = new JSONObject(baseXpath);
            if (jsonObject.has("xpath"))
            {
                return jsonObject.getString("xpath");
            }
            return baseXpath;
        }
        #region Layout Css

        /// <summary>
        /// Get Css style code in the devie type
        /// </summary>
        /// <param name="metadataValue"></param>
        /// <returns></returns>
        private string GetLayoutCSSBasedOnDeviceType(string metadataValue)
        {
            _log.LogParameters("GetLayoutCSSBasedOnDeviceType", metadataValue);

            // The metadata is a JSON object keyed by lower-cased device type names; the entry for
            // the current device type is returned.
            JSONObject json = new JSONObject(metadataValue);
            var cssValue = json.getString(this._deviceType.ToString().ToLower());

            _log.LogReturnValue("GetLayoutCSSBasedOnDeviceType", metadataValue);
            return cssValue;

        }

        #endregion

    }
}
