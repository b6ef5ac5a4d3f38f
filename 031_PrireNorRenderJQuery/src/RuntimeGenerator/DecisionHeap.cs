/*
 * Resolves metavalue expressions for form renders by BAS type name. DecisionHeap keeps a
 * case-insensitive map from type name to a MetavalueSolver, each built with the decision table
 * that BASTypeManager returns for a given table name. SolveMetavalue picks the solver for a type
 * and calls Solve, which forwards to the subclass's SolveMetavalue. Most solvers walk the render's
 * "properties" object along a colon-separated path with LocatePath and turn what they find into a
 * string, unwrapping "baref"/"ref" or "baxpath"/"xpath" wrappers. LocalizableStringSolver also
 * writes entries into the RenderSolution, which holds the output objects and resolves
 * decision-table tags against DecisionTablesSolution.
 */
#region Using Directives

using Prirenor.UtilCommon.JSON;
using System;
using System.Collections.Generic;

#endregion

namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    /// Manages all decision tables for the rendering of forms
    /// </summary>
    public class DecisionHeap
    {
        #region Instance

        /// <summary>
        /// Backing field for DefaultInstance; built on the first read while it is still null, or
        /// replaced through the setter.
        /// </summary>
        static DecisionHeap defaultinstance;

        /// <summary>
        /// Gets the default instance.
        /// </summary>
        /// <value>
        /// The default instance.
        /// </value>
        public static DecisionHeap DefaultInstance
        {
            get
            {
                // Building the heap here runs InitializeValues, so the first read calls
                // BASTypeManager.DefaultInstance once per registered type; setting DefaultInstance
                // to null makes the next read build a fresh heap.
                if (defaultinstance == null)
                {
                    defaultinstance = new DecisionHeap();
                }
                return defaultinstance;
            }
            set { defaultinstance = value; }
        }

        #endregion Instance

        #region Properties

        /// <summary>
        /// OrdinalIgnoreCase makes lookups such as "Form" and "form" reach the same solver, and it
        /// also means Add throws on two keys that differ only in case.
        /// </summary>
        Dictionary<string, MetavalueSolver> solvers = new Dictionary<string, MetavalueSolver>(StringComparer.OrdinalIgnoreCase);

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DecisionHeap"/> class.
        /// </summary>
        public DecisionHeap()
        {
            // The map is filled during construction, so a heap can only be created once
            // BASTypeManager.DefaultInstance can return decision tables.
            InitializeValues();
        }

        #endregion Constructor

        #region Private

        /// <summary>
        /// Registers one solver instance per key, each with its own table. Several keys share a
        /// solver class, and the key is not always the table name passed to
        /// GetDecisionTableForBASType.
        /// </summary>
        private void InitializeValues()
        {
            solvers.Add("form", new FormGuidSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("form")));
            solvers.Add("searchform", new SearchFormSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("searchform")));
            solvers.Add("userfield", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("userfield")));
            solvers.Add("int", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("int")));
            solvers.Add("boolean-display", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("boolean-display")));
            solvers.Add("orientation", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("orientation")));
            solvers.Add("color", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("color")));
            solvers.Add("double", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("double")));
            solvers.Add("number", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("number")));
            solvers.Add("percentage", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("percentage")));
            solvers.Add("boolean", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("boolean")));
            solvers.Add("date", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("date")));
            solvers.Add("date-format", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("date-format")));
            solvers.Add("string", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("string")));
            solvers.Add("interface", new InterfaceSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("interface")));
            solvers.Add("rpabot", new BaRefSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("rpabot")));
            solvers.Add("pipeline", new PipelineSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("pipeline")));
            solvers.Add("sapconnector", new SapSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("sapconnector")));
            // DisplayNameSolver looks up "localizable-string" through
            // DecisionHeap.DefaultInstance, not through this map, so the default instance must
            // contain that key.
            solvers.Add("displayName", new DisplayNameSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("displayName")));
            solvers.Add("xpath:datatype", new XPathDataTypeSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("xpath:datatype")));
            solvers.Add("datalist", new DataListSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("datalist")));
            solvers.Add("rule", new RuleSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("rule")));
            solvers.Add("group-mapping", new GroupMappingSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("group-mapping")));
            solvers.Add("retype", new RetypeSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("retype")));
            solvers.Add("localizable-string", new LocalizableStringSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("localizable-string")));
            // The key uses a hyphen, but the table is requested as "displayType"; the next line
            // does the same with "displayAs".
            solvers.Add("display-type", new DisplayTypeSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("displayType")));
            solvers.Add("display-as", new DisplayTypeSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("displayAs")));
            solvers.Add("xpath-to-simple", new XPathToSimpleSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("xpath-to-simple")));
            // "xpath-from-entity" is resolved with XPathToSimpleSolver, and "xpath-to-collection"
            // below uses XPathToEntitySolver.
            solvers.Add("xpath-from-entity", new XPathToSimpleSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("xpath-from-entity")));
            solvers.Add("xpath-to-entity", new XPathToEntitySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("xpath-to-entity")));
            solvers.Add("xpath-to-collection", new XPathToEntitySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("xpath-to-collection")));
            solvers.Add("xpath", new XPathSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("xpath")));
            solvers.Add("horizontal-align", new HorizontalAlignSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("horizontal-align")));
            solvers.Add("entity", new EntitySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("entity")));
            solvers.Add("text-format", new TextFormatSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("text-format")));
            solvers.Add("multiple", new JsonSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("multiple")));
            solvers.Add("filter", new FilterSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("filter")));
            solvers.Add("active-container", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("active-container")));
            solvers.Add("buttonactions", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("buttonactions")));
            solvers.Add("css-class", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("css-class")));
            solvers.Add("xpath-multiple", new XPathToMultipleSimpleSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("xpath-multiple")));
            solvers.Add("resizer", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("resizer")));
            // "rule90" gets its own RuleSolver, but it is built from the "rule" table, so both
            // keys share one table definition.
            solvers.Add("rule90", new RuleSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("rule")));
            solvers.Add("typeSearch", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("typeSearch")));
            solvers.Add("rangeQuery", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("rangeQuery")));
            solvers.Add("currency-symbol", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("currency-symbol")));
            solvers.Add("linktarget", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("linktarget")));
            solvers.Add("selecttemplate", new BaRefSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("selecttemplate")));
            solvers.Add("baref", new BaRefSolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("baref")));
            solvers.Add("tags", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("tags")));
            solvers.Add("adhocsuggest", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("adhocsuggest")));
            solvers.Add("adhocattribute", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("adhocattribute")));
            solvers.Add("entitydefaultvalue", new DesignPropertySolver(BASTypeManager.DefaultInstance.GetDecisionTableForBASType("entitydefaultvalue")));
        }

        #endregion Private

        #region Public

        /// <summary>
        /// Extracts the value of element according to the type (e.g. Date with a format or xpath)
        /// </summary>
        /// <param name="basType">The bas type to extract the value</param>
        /// <param name="jsonRender">The JSON render with the value</param>
        public string SolveMetavalue(string basType, JSONObject jsonRender, RenderSolution renderSolution, string metaValueText)
        {
            //check if this basType has a provider
            if (!solvers.ContainsKey(basType))
            {
                // Reached when no solver matches the name, compared case-insensitively. The
                // message reads the render's "guid", so jsonRender must not be null here.
                throw new Exception("Unable to find a BAS-Type '" + basType + "' to solve the specified metavalue expression in render '" + jsonRender.get("guid").ToString());
            }

            // Goes through Solve rather than SolveMetavalue. Solve only forwards, so the result is
            // whatever the chosen subclass returns.
            return solvers[basType].Solve(jsonRender, renderSolution, metaValueText);
        }

        /// <summary>
        /// Unlike SolveMetavalue there is no ContainsKey check. Any exception from the indexer,
        /// whether a missing key or a null name, is replaced by a plain Exception naming the type.
        /// </summary>
        internal MetavalueSolver GetSolver(string BASTypeName)
        {
            try
            {
                return solvers[BASTypeName];
            }
            catch
            {
                throw new Exception(string.Format(" The BAS type with name '{0}' was not found in the system. ", BASTypeName));
            }
        }

        #endregion Public
    }

    /// <summary>
    /// Generic solver for simple design properties: returns the string form of the value at the
    /// path. A missing key gives "", because LocatePath returns string.Empty in that case.
    /// </summary>
    public class DesignPropertySolver : MetavalueSolver
    {
        public DesignPropertySolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            object value = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);
            // LocatePath yields null when it is handed a null object, or when the value stored at
            // a step is null; both cases become an empty result.
            if (value == null)
            {
                return string.Empty;
            }
            else
            {
                return value.ToString();
            }
        }
    }

    /// <summary>
    /// Returns plain values as text, but sends object values to the localizable-string solver so
    /// they are registered for localization.
    /// </summary>
    public class DisplayNameSolver : MetavalueSolver
    {
        public DisplayNameSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            object value = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);
            // An object at the path is taken as a localizable entry. The same path is then
            // resolved again by LocalizableStringSolver, which adds a LocalizationItems entry and
            // returns its identifier instead of the text.
            if (value is JSONObject)
            {
                //its the default property
                return DecisionHeap.DefaultInstance.GetSolver("localizable-string").SolveMetavalue(jsonRender, renderSolution, metaValue);
            }
            else
            {
                // Non-object values, including the "" from a missing key, are returned as their
                // string form.
                return value.ToString();
            }
        }
    }

    /// <summary>
    /// Reads metaValue as one literal key of "properties" without splitting on colons, so "a:b" is
    /// looked up as the key "a:b"; HorizontalAlignSolver and RetypeSolver do the same.
    /// </summary>
    public class DisplayTypeSolver : MetavalueSolver
    {
        public DisplayTypeSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            return jsonRender.getJSONObject("properties").getString(metaValue);
        }
    }

    /// <summary>
    /// Resolves a form reference: a value that is an object must hold "baref" with a "ref" string,
    /// which is returned; any other value is returned as text.
    /// </summary>
    public class FormGuidSolver : MetavalueSolver
    {
        public FormGuidSolver(DecisionTableDefinition dtDef) : base(dtDef) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            // Example: properties {"target":{"baref":{"ref":"abc"}}} with metaValue "target" gives
            // "abc", while {"target":"abc"} also gives "abc" through ToString.
            object obj = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);

            JSONObject jsonObj = obj as JSONObject;
            if (jsonObj != null)
            {
                return jsonObj.getJSONObject("baref").getString("ref");
            }
            else
            {
                return obj.ToString();
            }
        }
    }

    public class HorizontalAlignSolver : MetavalueSolver
    {
        public HorizontalAlignSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            return jsonRender.getJSONObject("properties").getString(metaValue);
        }
    }

    /// <summary>
    /// Registers a property's text in RenderSolution.LocalizationItems and returns the key under
    /// which it was stored, not the text itself.
    /// </summary>
    public class LocalizableStringSolver : MetavalueSolver
    {
        public LocalizableStringSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            // Convert.ToString turns null into "", so a missing, null or empty value returns early
            // and adds no localization entry.
            var originalValue = Convert.ToString(this.LocatePath(jsonRender.getJSONObject("properties"), metaValue));
            if (string.IsNullOrEmpty(originalValue))
            {
                return string.Empty;
            }

            // Example: guid "g1" and metaValue "label:text" give "g1:label.text". Colons in the
            // path become dots, so the only colon left separates the guid from the path.
            string localizationIdentifier = jsonRender.getString("guid") + ":" + metaValue.Replace(":", ".");

            //find the i18n object
            JSONObject localizationEntryObject = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue + ":i18n") as JSONObject;

            //if we didn't find the i18n object then add the default value to the localization section
            if (localizationEntryObject != null)
            {
                // A stored i18n object is put into LocalizationItems unchanged, under the
                // guid-based identifier.
                renderSolution.LocalizationItems.put(localizationIdentifier, localizationEntryObject);
            }
            else
            {
                // Without an i18n object, a new entry holding only a "default" text is built.
                JSONObject localJSONEntry = new JSONObject();

                // Reads the same path again; a non-empty string value becomes the key itself.
                // Renders with the same text therefore share one entry, for example "Name" gives
                // LocalizationItems["Name"] = {"default":"Name"}.
                if (this.LocatePath(jsonRender.getJSONObject("properties"), metaValue ?? "") is string originalText && !string.IsNullOrEmpty(originalText))
                {
                    localizationIdentifier = originalText;
                    localJSONEntry.put("default", originalText);
                }
                else
                { 
                    // Reached for non-string values, such as an object without an "i18n" child or
                    // a number. The key stays guid-based and the default text is empty.
                    localJSONEntry.put("default", string.Empty); 
                }

                // Stored under either the text or the guid-based identifier, depending on the
                // branch above.
                renderSolution.LocalizationItems.put(localizationIdentifier, localJSONEntry);
            }

            // Callers get the key into LocalizationItems. The real text is looked up there later.
            return localizationIdentifier;
        }
    }

    /// <summary>
    /// base class for all solvers
    /// </summary>
    public abstract class MetavalueSolver
    {
        #region Properties

        /// <summary>
        /// May be null; UseDecisionTable reports whether a table was supplied to the constructor.
        /// </summary>
        DecisionTableDefinition decisiontable;
        /// <summary>
        /// Determines wether this solver uses decision tables in its solution
        /// </summary>
        public bool UseDecisionTable
        {
            get
            {
                return this.decisiontable != null;
            }
        }

        /// <summary>
        /// Gets or sets the decision table.
        /// </summary>
        /// <value>
        /// The decision table.
        /// </value>
        public DecisionTableDefinition DecisionTable
        {
            get
            {
                return decisiontable;
            }
            set
            {
                decisiontable = value;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MetavalueSolver"/> class.
        /// </summary>
        public MetavalueSolver(DecisionTableDefinition decisionTable)
        {
            this.decisiontable = decisionTable;
        }

        #endregion Constructor

        #region Methods

        #region Public

        /// <summary>
        /// Public entry point used by DecisionHeap. It adds no behaviour of its own, so overriding
        /// SolveMetavalue is enough to change a solver.
        /// </summary>
        public string Solve(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            return this.SolveMetavalue(jsonRender, renderSolution, metaValue);
        }

        /// <summary>
        /// Solves a metavalue for this BAS type
        /// </summary>
        public abstract string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue);

        #endregion Public

        #region Internal

        /// <summary>
        /// Splits the path on ':' and descends one key per segment. Example: with {"a":{"b":5}},
        /// "a:b" gives 5 and "a:c" gives "". "a:b:c" also gives 5, because segments after a
        /// non-object value are skipped and that value is returned.
        /// </summary>
        internal object LocatePath(JSONObject renderInfo, string jsonPath)
        {
            string[] path = jsonPath.Split(':');
            object context = renderInfo;

            for (int i = 0; i < path.Length; ++i)
            {
                if (context is JSONObject jsonObject)
                {
                    if (!jsonObject.has(path[i]))
                    {
                        // A missing key returns string.Empty, not null, so callers that test for
                        // null treat a missing key as a present but empty value.
                        return string.Empty;
                    }

                    context = jsonObject.get(path[i]);
                }
            }

            return context;
        }

        /// <summary>
        /// Locates the specified path within the renderinfo object and assumes its a JSONObject then down-casts to JSONObject. Useful for BAS-types such as
        /// interface, form, etc. Also you may use file-json type with this to get the location of such json file
        /// </summary>
        internal JSONObject LocateJsonObjectPath(JSONObject renderInfo, string jsonPath)
        {
            // Throws InvalidCastException when the value is not a JSONObject, which includes the
            // string.Empty returned for a missing key.
            return (JSONObject)this.LocatePath(renderInfo, jsonPath);
        }

        /// <summary>
        /// Locates the specified path within the renderinfo object and assumes its a JSONArray then down-casts to JSONArray. Useful for BAS-types such as data-list
        /// </summary>
        internal JSONArray LocateJsonArrayPath(JSONObject renderInfo, string jsonPath)
        {
            // Same cast rule as LocateJsonObjectPath, so a missing key or a non-array value throws
            // InvalidCastException.
            return (JSONArray)this.LocatePath(renderInfo, jsonPath);
        }

        #endregion Internal

        #endregion Methods
    }

    /// <summary>
    /// Solves an decision tables for the interface BAS type and writes the resulting values in the runtime solution object
    /// </summary>
    public class InterfaceSolver : MetavalueSolver
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceSolver"/> class.
        /// </summary>
        public InterfaceSolver(DecisionTableDefinition tableDef) : base(tableDef) { }

        /// <summary>
        /// Solves decision tables for the interface type. In this case we simply return the Guid of the reference
        /// </summary>
        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            // Same resolution as FormGuidSolver: an object value must contain "baref" with "ref";
            // anything else is converted with ToString.
            object obj = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);

            JSONObject jsonObj = obj as JSONObject;
            if (jsonObj != null)
            {
                return jsonObj.getJSONObject("baref").getString("ref");
            }
            else
            {
                // Strings, numbers and the "" for a missing key come back as text.
                return obj.ToString();
            }
        }
    }

    public class RetypeSolver : MetavalueSolver
    {
        public RetypeSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            return jsonRender.getJSONObject("properties").getString(metaValue);
        }
    }

    /// <summary>
    /// Registered under both "rule" and "rule90". It unwraps "baref"/"ref" from object values the
    /// same way FormGuidSolver does.
    /// </summary>
    public class RuleSolver : MetavalueSolver
    {
        public RuleSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            object obj = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);

            JSONObject jsonObj = obj as JSONObject;
            if (jsonObj != null)
            {
                return jsonObj.getJSONObject("baref").getString("ref");
            }
            else
            {
                return obj.ToString();
            }
        }
    }

    /// <summary>
    /// Solves an decision tables for the textbox BAS type and writes the resulting values in the runtime solution object
    /// </summary>
    public class TextboxDisplayNameSolver : MetavalueSolver
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxDisplayNameSolver"/> class.
        /// </summary>
        public TextboxDisplayNameSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        /// <summary>
        /// Solves decision tables for the textbox type but grabs the default string.
        /// If the string binds an entity then the displayName markups are returned.
        /// This happens only for elements with 'simple' as xpath-mode
        /// </summary>
        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            // Matching is exact and case-sensitive. An explicit "displayname" property wins;
            // otherwise an expression is built from "xpath", for example "/a/b" gives
            // "xpath-metavalue(/a/b , 'displayName', true)".
            if (metaValue == "displayname:value")
            {
                if (jsonRender.getJSONObject("properties").has("displayname"))
                    return jsonRender.getJSONObject("properties").getString("displayname");
                else
                    return "xpath-metavalue(" + jsonRender.getJSONObject("properties").getString("xpath") + " , 'displayName', true)";
            }

            else if (metaValue == "displayname:type")
            {
                // Pairs with the branch above: "string" when a literal display name exists,
                // "xpath-value" when the generated expression is used.
                if (jsonRender.getJSONObject("properties").has("displayname"))
                    return "string";
                else
                    return "xpath-value";
            }
            // Any other metavalue returns this marker text instead of throwing.
            return "!!!ERROR!!!";
        }
    }



    /// <summary>
    /// Solves the xpath data type
    /// </summary>
    public class XPathDataTypeSolver : MetavalueSolver
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XPathDataTypeSolver"/> class.
        /// </summary>
        public XPathDataTypeSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        /// <summary>
        /// Returns the xpath property of the render
        /// </summary>
        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            // Ignores metaValue and always reads the fixed "xpath" key of the render's properties.
            return jsonRender.getJSONObject("properties").getString("xpath");
        }
    }

    public class XPathSolver : MetavalueSolver
    {
        public XPathSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            object obj = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);

            // Only objects that contain "baxpath" are unwrapped. Other objects and plain values
            // fall through to ToString.
            if (obj is JSONObject && ((JSONObject)obj).has("baxpath"))
            {
                return ((JSONObject)obj).getJSONObject("baxpath").getString("xpath");
            }
            else
            {
                return obj.ToString();
            }
        }
    }

    /// <summary>
    /// Returns null for every input.
    /// </summary>
    public class XPathToCollectionSolver : MetavalueSolver
    {
        public XPathToCollectionSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            return null;
        }
    }

    public class XPathToEntitySolver : MetavalueSolver
    {
        public XPathToEntitySolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            // Same rule as XPathSolver; this class serves both the "xpath-to-entity" and
            // "xpath-to-collection" keys.
            object obj = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);

            if (obj is JSONObject && ((JSONObject)obj).has("baxpath"))
            {
                return ((JSONObject)obj).getJSONObject("baxpath").getString("xpath");
            }
            else
            {
                return obj.ToString();
            }
        }
    }

    /// <summary>
    /// Turns an array of xpath entries into a quoted, comma-separated list of xpath strings.
    /// </summary>
    public class XPathToMultipleSimpleSolver : MetavalueSolver
    {
        public XPathToMultipleSimpleSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            object obj = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);
            if (obj == null)
            {
                return string.Empty;
            }
            else
            {
                JSONArray jsonObj = obj as JSONArray;
                List<string> list = new List<string>();
                // An empty array or a non-array value skips the loop and is returned through
                // ToString.
                if (jsonObj != null && jsonObj.Length > 0)
                {
                    for (int i = 0; i < jsonObj.length(); i++)
                    {
                        JSONObject item = jsonObj.get(i) as JSONObject;
                        // Each array element is expected to be an object whose "xpath" child is
                        // the wrapper that SolveXpath unwraps.
                        item = item.get("xpath") as JSONObject;
                        string result = this.SolveXpath(item);
                        list.Add(result);
                    }

                    // Example: entries unwrapping to "/a" and "/b" give "/a","/b", each wrapped in
                    // double quotes and joined by commas.
                    return "\"" + string.Join("\",\"", list) + "\"";
                }
                else
                {
                    return obj.ToString();
                }
            }
        }
        /// <summary>
        /// Unwraps "baxpath"/"xpath" when present; otherwise returns the object's string form.
        /// </summary>
        public string SolveXpath(JSONObject obj)
        {
            JSONObject item = obj as JSONObject;
            if (item != null && item.has("baxpath"))
            {
                return item.getJSONObject("baxpath").getString("xpath");
            }
            else
            {
                return obj.ToString();
            }
        }
    }

    /// <summary>
    /// Registered for "xpath-to-simple" and "xpath-from-entity".
    /// </summary>
    public class XPathToSimpleSolver : MetavalueSolver
    {
        public XPathToSimpleSolver(DecisionTableDefinition decisionTable) : base(decisionTable) { }

        public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {
            object obj = this.LocatePath(jsonRender.getJSONObject("properties"), metaValue);
            if (obj == null)
            {
                return string.Empty;
            }
            else
            {
                JSONObject jsonObj = obj as JSONObject;
                // Unlike XPathSolver, any object value is assumed to contain "baxpath", with no
                // has check; non-objects, including "" for a missing key, are returned as text.
                if (jsonObj != null)
                {
                    return jsonObj.getJSONObject("baxpath").getString("xpath");
                }
                else
                {
                    return obj.ToString();
                }
            }
        }
    }


    /// <summary>
    /// This class acts as a container for the output to be generated after decision tables have been solved
    /// </summary>
    public class RenderSolution
    {
        #region Properties

        /// <summary>
        /// Starts null, as does decisiontablessolution below, until assigned. The remaining
        /// collections start as empty objects.
        /// </summary>
        JSONObject runtimevalues;
        /// <summary>
        /// Gets or sets the runtimevalues.
        /// </summary>
        /// <value>
        /// The runtimevalues.
        /// </value>
        public JSONObject RuntimeValues
        {
            get
            {
                return runtimevalues;
            }
            set
            {
                runtimevalues = value;
            }
        }


        /// <summary>
        /// Must be set before GetDecisionTableTagValue is called, since that method reads it
        /// without a null check.
        /// </summary>
        JSONObject decisiontablessolution;
        /// <summary>
        /// Gets or sets the decision tables solution.
        /// </summary>
        /// <value>
        /// The decision tables solution.
        /// </value>
        public JSONObject DecisionTablesSolution
        {
            get
            {
                return decisiontablessolution;
            }
            set
            {
                decisiontablessolution = value;
            }
        }



        /// <summary>
        /// Filled by LocalizableStringSolver, keyed by the identifiers it returns.
        /// </summary>
        JSONObject localizationitems = new JSONObject();
        /// <summary>
        /// This is the JSON file with the i18n index
        /// </summary>
        public JSONObject LocalizationItems
        {
            get
            {
                return localizationitems;
            }
            set
            {
                localizationitems = value;
            }
        }



        JSONObject forms = new JSONObject();
        /// <summary>
        /// Gets or sets the forms.
        /// </summary>
        /// <value>
        /// The forms.
        /// </value>
        public JSONObject Forms
        {
            get
            {
                return forms;
            }
            set
            {
                forms = value;
            }
        }

        JSONObject searchforms = new JSONObject();
        /// <summary>
        /// Gets or sets the search forms.
        /// </summary>
        /// <value>
        /// The search forms.
        /// </value>
        public JSONObject SearchForms
        {
            get
            {
                return searchforms;
            }
            set
            {
                searchforms = value;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderSolution"/> class.
        /// </summary>
        public RenderSolution()
        {

        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Gets the decision table tag value, useful for handling tags like '&lt;decision-table:something&gt;' if they were coded inside the render
        /// </summary>
        /// <param name="decisionTableTag">The decision table tag.</param>
        /// <returns></returns>
        public string GetDecisionTableTagValue(string decisionTableTag)
        {
            // Removes the "<decision-table:" prefix and every ">" character, then splits on ':'.
            // Example: "<decision-table:sizes:width>" gives ["sizes","width"]; any parts after the
            // second are ignored.
            string[] dtTagStuff = (decisionTableTag.Replace("<decision-table:", "").Replace(">", "")).Split(':');
            string decisionTableName = dtTagStuff[0];
            string outputName = string.Empty;

            if (dtTagStuff.Length > 1)
            {
                // With an explicit output name, the table is not checked for existence before the
                // final lookup.
                outputName = dtTagStuff[1];
            }
            else
            {
                // A bare name such as "<decision-table:sizes>" needs the table in the solution,
                // because its first output is used.
                if (!this.decisiontablessolution.has(decisionTableName))
                    throw new Exception("Definition error: A decision table with name '" + decisionTableName + "' but its value was not found in any definition");

                JSONObject dtDef = this.decisiontablessolution.getJSONObject(decisionTableName);
                if (dtDef == null)
                {
                    throw new Exception("Definition error: A decision table with name '" + decisionTableName + "' but its value was not found in any definition");
                }
                else
                {
                    // A table with no outputs has no first name to return, so it is rejected here.
                    if (dtDef.length() == 0)
                        throw new Exception("Definition error: A property path was specified as a single decision table output but the specified table has no outputs");

                    // Takes the first name in the table's own key order as the default output.
                    outputName = dtDef.names().getString(0);
                }
            }

            // Reads the chosen output from the named table as a string, for example sizes.width.
            return this.decisiontablessolution.getJSONObject(decisionTableName).getString(outputName);
        }

        #endregion Methods
    }
}
