/*
 * Parses one control's JSON definition and, given a concrete render instance, produces a
 * RenderSolution of resolved runtime values. The constructor reads the type flags, render type,
 * runtime metavalue, decision-table overrides and mappings once. GetRenderSolution then solves, in
 * order, the mappings, the forms, the search forms and each runtime property. Metavalue text is
 * resolved by replacing tags: "<design:…>" tags go through a solver chosen by the property's
 * bas-type, "<decision-table:…>" tags through the RenderSolution, and "<children:…>" tags through
 * the render's "elements" array.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Services.Rendering;
using Prirenor.UtilCommon.JSON;
using Prirenor.Injection;

namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    /// This class loads the control definition that is based on the RenderControlProperties
    /// and the Control runtime definitions and then generates the "baked" rendering information
    /// </summary>
    public class ControlDefinition
    {
        /// <summary>
        /// Matches a tag made of "&lt;", a letter, then any letters, digits, "-" or ":", then
        /// "&gt;". "&lt;design:caption&gt;" and "&lt;children:design:text&gt;" match.
        /// "&lt;design:my_prop&gt;" does not, because of the underscore, so it stays in the output
        /// as literal text.
        /// </summary>
        Regex regex = new Regex(@"\<([a-z]|[A-Z])([a-z]|[A-Z]|[0-9]|-|:)*\>");
        Dictionary<string, DecisionTableMapping> decisiontablemappings = new Dictionary<string, DecisionTableMapping>();
        Dictionary<string, DecisionTableDefinition> decisiontableoverrides = new Dictionary<string, DecisionTableDefinition>();
        private bool iscontainer;
        private bool isuserfield;
        private string rendertype;
        private JSONObject basejson;
        private String runtimemetavalue = String.Empty;

        public string RenderType
        {
            get { return rendertype; }
        }
        public bool IsContainer
        {
            get { return iscontainer; }
        }

        public bool IsUserField { get { return isuserfield; } }
        /// <summary>
        /// Returns null rather than throwing when the definition has no "name".
        /// </summary>
        public string Name
        {
            get
            {
                if (basejson.has("name"))
                {
                    return basejson.getString("name");
                }

                return null;
            }
        }

        public String RuntimeMetavalue
        {
            get { return runtimemetavalue; }
        }

        public Dictionary<string, DecisionTableDefinition> DecisionTableOverrides
        {
            get
            {
                return decisiontableoverrides;
            }
            set
            {
                decisiontableoverrides = value;
            }
        }

        /// <summary>
        /// Gets or sets the decision table mappings.
        /// </summary>
        /// <value>
        /// The decision table mappings.
        /// </value>
        public Dictionary<string, DecisionTableMapping> DecisionTableMappings
        {
            get
            {
                return decisiontablemappings;
            }
            set
            {
                decisiontablemappings = value;
            }
        }

        /// <summary>
        /// The text must parse as a JSON object with a "runtime" object, which is read here and by
        /// both loaders without a presence check. Types "container", "nestedform", "layout",
        /// "offlinecontainer" and "adhoccontainer" set IsContainer, and "userfield" sets
        /// IsUserField. Any other type, or a missing type, leaves both flags false.
        /// </summary>
        public ControlDefinition(string definitionText)
        {
            basejson = new JSONObject(definitionText);


            // Container ?
            if (basejson.has("type"))
            {
                string type = basejson.getString("type");

                switch (type)
                {
                    case "container":
                    case "nestedform":
                    case "layout":
                    case "offlinecontainer":
                    case "adhoccontainer":
                        iscontainer = true;
                        break;
                    case "userfield":
                        isuserfield = true;
                        break;
                }
            }

            // Render Type ?
            if (basejson.has("rendertype"))
            {
                rendertype = basejson.getString("rendertype");
            }

            if (basejson.getJSONObject("runtime").has("metavalue"))
            {
                runtimemetavalue = basejson.getJSONObject("runtime").getString("metavalue");
            }

            LoadDecisionTableOverrides();
            LoadDecisionTableMappings();
        }

        /// <summary>
        /// Each entry of runtime "decision-tables-overrides" needs a "name" and a "decision-table"
        /// object. Dictionary.Add throws on a repeated name, so a duplicate makes construction fail
        /// instead of replacing the earlier entry.
        /// </summary>
        private void LoadDecisionTableOverrides()
        {
            JSONObject runtime = basejson.getJSONObject("runtime");
            if (runtime.has("decision-tables-overrides"))
            {
                JSONArray tablesNames = runtime.getJSONArray("decision-tables-overrides");

                for (int i = 0; i < tablesNames.length(); i++)
                {
                    JSONObject tableOverrideJson = tablesNames.getJSONObject(i);
                    JSONObject dtableJson = tableOverrideJson.getJSONObject("decision-table");
                    string tablename = tableOverrideJson.getString("name");

                    DecisionTableDefinition decisTableDef = new DecisionTableDefinition(dtableJson);

                    decisiontableoverrides.Add(tablename, decisTableDef);
                }
            }
        }

        /// <summary>
        /// Each runtime "decision-table" entry needs a "name" and a "parameters" object. If it has
        /// "property", the mapping is built with true and that property name; otherwise it is built
        /// with false and its own "decision-table" string. As with overrides, a repeated name
        /// throws.
        /// </summary>
        private void LoadDecisionTableMappings()
        {

            JSONObject runtime = basejson.getJSONObject("runtime");
            if (runtime.has("decision-table"))
            {
                JSONArray tablesMappings = runtime.getJSONArray("decision-table");
                for (int i = 0; i < tablesMappings.length(); i++)
                {
                    JSONObject dtMapping = tablesMappings.getJSONObject(i);

                    string dtname = dtMapping.getString("name");
                    JSONObject parameters = dtMapping.getJSONObject("parameters");

                    if (dtMapping.has("property"))
                    {
                        decisiontablemappings.Add(dtname, new DecisionTableMapping(this, dtname, true, dtMapping.getString("property"), parameters));
                    }
                    else
                    {
                        decisiontablemappings.Add(dtname, new DecisionTableMapping(this, dtname, false, dtMapping.getString("decision-table"), parameters));
                    }
                }
            }
        }

        /// <summary>
        /// Walks basejson one key per element; for example, {"runtime","metavalue"} yields the
        /// runtime metavalue. The final value may be an object, an array or a literal, but a
        /// non-object value before the last key throws.
        /// </summary>
        public object SolveDefintionPath(string[] pathToSolve)
        {
            object current = basejson;

            for (int i = 0; i < pathToSolve.Length; i++)
            {
                JSONObject tmp = current as JSONObject;

                if (!(current is JSONObject) && (i < (pathToSolve.Length - 1)))
                {
                    throw new Exception("Invalid path. Attemping to get a sub-path for a literal or a jsonarray");
                }

                current = tmp.get(pathToSolve[i]);
            }

            return current;
        }

        /// <summary>
        /// Uses a direct cast, so a final value that is not a string throws InvalidCastException.
        /// </summary>
        public string SolvetDefinitionPathAsString(string[] pathToSolve)
        {
            return (string)SolveDefintionPath(pathToSolve);
        }

        /// <summary>
        /// Walks renderInfo by ":"-separated keys and steps into a found object's "subproperties"
        /// whenever more keys follow. For "columns:width" over
        /// {"columns":{"subproperties":{"width":{…}}}}, it returns the width object. A missing key
        /// gives String.Empty. Once the current value is not an object, the remaining keys are
        /// skipped and that value is returned.
        /// </summary>
        internal object LocatePath(JSONObject renderInfo, string jsonPath)
        {
            string[] parts = jsonPath.Split(':');
            object current = renderInfo;
            for (int i = 0; i < parts.Length; i++)
            {
                JSONObject target = current as JSONObject;

                if (target == null)
                {
                    continue;
                }

                if (target.has(parts[i]))
                {
                    current = target.get(parts[i]);
                    JSONObject obj = current as JSONObject;
                    if (obj != null && obj.has("subproperties") && i < parts.Length - 1)
                    {
                        current = obj.getJSONObject("subproperties");
                    }
                    continue;
                }
                else
                {
                    return String.Empty;
                }
            }
            return current;
        }

        /// <summary>
        /// Finds the property with LocatePath under design.properties and reads its "bas-type". Any
        /// failure is replaced by an exception naming the control and the property; this includes
        /// the String.Empty that LocatePath returns for a missing key, which fails the cast.
        /// </summary>
        public string GetBASTypeForDesignProperty(string designPropertyName)
        {
            try
            {
                JSONObject designPropsDef = basejson.getJSONObject("design").getJSONObject("properties");
                return ((JSONObject)LocatePath(designPropsDef, designPropertyName)).getString("bas-type");
            }
            catch (Exception)
            {

                throw new Exception("Design property not found in the '" + basejson.getString("name") + "' definition. Property name '" + designPropertyName + "'");
            }
        }

        /// <summary>
        /// The bas-type of the design property selects the solver from
        /// DecisionHeap.DefaultInstance.
        /// </summary>
        public MetavalueSolver GetSolverForDesignProperty(string designPropertyName)
        {
            string basType = GetBASTypeForDesignProperty(designPropertyName);
            return DecisionHeap.DefaultInstance.GetSolver(basType);
        }

        /// <summary>
        /// Unlike GetBASTypeForDesignProperty, this follows a fixed path through "subproperties"
        /// with no LocatePath and no catch, so whatever the JSON calls raise reaches the caller.
        /// </summary>
        public string GetBASTypeForDesignSubProperty(string designPropertyName, string subPropertyName)
        {
            return
                basejson
                .getJSONObject("design")
                .getJSONObject("properties")
                .getJSONObject(designPropertyName)
                .getJSONObject("subproperties")
                .getJSONObject(subPropertyName)
                .getString("bas-type");
        }

        /// <summary>
        /// Matches the name ignoring case. A type starting with "&lt;design" or
        /// "&lt;decision-table" is dynamic and is resolved through SolveMetavalue against this
        /// render; any other type is returned as written. Throws when no runtime property has the
        /// name.
        /// </summary>
        public string GetRuntimePropertyType(JSONObject jsonRender, RenderSolution renderSolution, string propertyName)
        {
            JSONArray rproperties = basejson.getJSONObject("runtime").getJSONArray("properties");
            for (int j = 0; j < rproperties.length(); j++)
            {
                JSONObject jrproperty = rproperties.getJSONObject(j);
                if (jrproperty.getString("name").Equals(propertyName, StringComparison.OrdinalIgnoreCase))
                {

                    string typetag = jrproperty.getString("type");
                    if (!typetag.StartsWith("<design") && !typetag.StartsWith("<decision-table"))
                    {
                        return typetag;
                    }
                    else
                    {
                        return SolveMetavalue(jsonRender, renderSolution, typetag);
                    }
                }
            }

            throw new Exception("Property not found in the control definition");
        }

        /// <summary>
        /// Applies the same rule as the overload above to a property definition already in hand, so
        /// there is no lookup and no not-found case.
        /// </summary>
        public string GetRuntimePropertyType(JSONObject jsonRender, RenderSolution renderSolution, JSONObject propertyDef)
        {
            string typetag = propertyDef.getString("type");
            if (!typetag.StartsWith("<design") && !typetag.StartsWith("<decision-table"))
            {
                return typetag;
            }
            else
            {
                return SolveMetavalue(jsonRender, renderSolution, typetag);
            }
        }

        /// <summary>
        /// Uses the same prefix test as GetRuntimePropertyType but does not solve: returns true for
        /// a dynamic type and false for a fixed one, and throws when the name is absent.
        /// </summary>
        public bool IsRuntimePropertyDynamicType(JSONObject jsonRender, RenderSolution renderSolution, string propertyName)
        {
            JSONArray rproperties = basejson.getJSONObject("runtime").getJSONArray("properties");
            for (int j = 0; j < rproperties.length(); j++)
            {
                JSONObject jrproperty = rproperties.getJSONObject(j);
                if (jrproperty.getString("name").Equals(propertyName, StringComparison.OrdinalIgnoreCase))
                {

                    string typetag = jrproperty.getString("type");
                    if (!typetag.StartsWith("<design") && !typetag.StartsWith("<decision-table"))
                    {
                        return false; //Fixed type
                    }
                    else
                    {
                        return true; //Dynamic type
                    }
                }
            }
            throw new Exception("Property not found in the control definition");
        }

        /// <summary>
        /// Removes the prefix and every "&gt;", so "&lt;design:caption&gt;" becomes "caption". A
        /// tag with neither prefix comes back unchanged.
        /// </summary>
        private string GetPropertyName(string tag)
        {
            if (tag.StartsWith("<design"))
            {
                return tag.Replace("<design:", "").Replace(">", "");
            }
            else if (tag.StartsWith("<decision-table"))
            {
                return tag.Replace("<decision-table:", "").Replace(">", "");
            }

            return tag;
        }

        /// <summary>
        /// Solves each regex match and replaces it everywhere in the output, keeping the
        /// surrounding text. For "Hello &lt;design:title&gt;!" with title solving to "X", the
        /// result is "Hello X!". Matches are taken from the input, so text produced by solving is
        /// not scanned again.
        /// </summary>
        public string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValueText)
        {
            string output = metaValueText;
            foreach (Match match in regex.Matches(metaValueText))
            {
                string tagToSolve = match.Value;
                string solvedValue = SolveMetavalueTag(jsonRender, renderSolution, tagToSolve);
                output = output.Replace(tagToSolve, solvedValue);
            }

            return output;
        }

        /// <summary>
        /// Gets a design value from the actual topology
        /// </summary>
        /// <param name="jsonRender">jsonRender</param>
        /// <param name="renderSolution">renderSolution</param>
        /// <param name="designTag">designTag</param>
        /// <returns>Design value</returns>
        private string GetDesignValue(JSONObject jsonRender, RenderSolution renderSolution, string designTag)
        {
            string designPropName = GetPropertyName(designTag);
            string basType = GetBASTypeForDesignProperty(designPropName);
            // Passes the stripped property name, not the whole tag, to the solver that
            // DecisionHeap picks by the property's bas-type.
            return DecisionHeap.DefaultInstance.SolveMetavalue(basType, jsonRender, renderSolution, designPropName);
        }

        public string SolveMetavalueTag(JSONObject jsonRender, RenderSolution renderSolution, string metavalueText)
        {
            //First check if the metavalue is a static value.
            bool isDesignTag = metavalueText.StartsWith("<design:");
            bool isChildrenTag = metavalueText.StartsWith("<children:");
            bool isDecisionTable = metavalueText.StartsWith("<decision-table:");

            // Only the three prefixes count as tags. Anything else the regex matched, such as
            // "<div>", is returned unchanged, so SolveMetavalue leaves it in place.
            if (!isDesignTag && !isDecisionTable && !isChildrenTag)
            {
                return metavalueText;
            }
            if (isDesignTag)
            {
                return GetDesignValue(jsonRender, renderSolution, metavalueText);
            }
            else if (isDecisionTable)
            {
                // Decision-table tags are answered by the RenderSolution itself rather than by
                // this class.
                return renderSolution.GetDecisionTableTagValue(metavalueText);
            }
            else if (isChildrenTag)
            {
                return GetChildrenTagValue(jsonRender, metavalueText);
            }
            else
                throw new Exception("Unable to solve the tag <" + metavalueText + ">");
        }

        /// <summary>
        /// Splits on ":", so "&lt;children:design:caption&gt;" gives the path "caption". Returns a
        /// JSON array with one entry per element, in element order: the value at the path in that
        /// element's "properties", or an empty object when it is not found. Any second part other
        /// than "design" or "runtime" throws.
        /// </summary>
        private string GetChildrenTagValue(JSONObject jsonRender, string metavalueText)
        {
            JSONArray returnArray = new JSONArray();
            JSONArray children = jsonRender.getJSONArray("elements");
            string[] parts = metavalueText.Split(':');

            bool isDesignTag = parts[1].Equals("design");

            // For "<children:runtime>", returns "''" when the render has no elements and returns
            // the tag itself otherwise.
            if (parts[1].TrimEnd('>').Equals("runtime"))
            {
                // solve <children:runtime> tag
                if (children.Length == 0)
                {
                    return "''";
                }
                else
                {
                    return metavalueText;
                }
            }


            if (!isDesignTag)
            {
                throw new Exception("only children:design supported at this point");
            }

            string[] subparts = new string[parts.Length - 2];
            for (int i = 2; i < parts.Length; i++)
            {
                subparts[i - 2] = parts[i];
            }

            // Rejoins the segments after "design" and drops ">", so "<children:design:font:size>"
            // yields "font:size".
            string pathExpression = String.Join(":", subparts).Replace(">", "");
            for (int i = 0; i < children.length(); i++)
            {
                JSONObject childRender = children.getJSONObject(i);
                string[] tagPathParts = pathExpression.Split(':');
                object currentJson = childRender.getJSONObject("properties");
                bool pathResolved = false;

                for (int j = 0; j < tagPathParts.Length; j++)
                {
                    string path = tagPathParts[j];
                    if (currentJson is JSONObject && (currentJson as JSONObject).has(path))
                    {
                        currentJson = (currentJson as JSONObject).get(path);
                        pathResolved = true;
                    }
                    else
                    {
                        pathResolved = false;
                    }
                }
                if (pathResolved)
                {
                    returnArray.Add(currentJson);
                }
                else
                {
                    returnArray.Add(new JSONObject()); //empty json object
                }
            }

            return returnArray.ToString();
        }

        /// <summary>
        /// Keeps the keys of the form definition and solves each value as metavalue text.
        /// </summary>
        private JSONObject SolveRenderForm(JSONObject jsonRender, RenderSolution renderSolution, JSONObject formDef)
        {
            JSONObject form = new JSONObject();
            JSONArray formNameList = formDef.names();
            for (int i = 0; i < formNameList.length(); i++)
            {
                string formName = formNameList.getString(i);
                string solvedFormName = SolveMetavalue(jsonRender, renderSolution, formDef.getString(formName));
                form.put(formName, solvedFormName);
            }

            return form;
        }

        /// <summary>
        /// Solves each entry of runtime "forms" into result.Forms under the same name. With no
        /// "forms", result.Forms is left as it was.
        /// </summary>
        private void SolveRenderForms(JSONObject jsonRender, RenderSolution result)
        {
            if (basejson.getJSONObject("runtime").has("forms"))
            {
                JSONObject forms = basejson.getJSONObject("runtime").getJSONObject("forms");

                JSONArray formNames = forms.names();
                for (int i = 0; i < formNames.length(); i++)
                {
                    string formName = formNames.getString(i);
                    JSONObject solvedForm = SolveRenderForm(jsonRender, result, forms.getJSONObject(formName));
                    result.Forms.put(formName, solvedForm);
                }
            }
        }

        /// <summary>
        /// Returns true when every key exists and all but the last lead to objects; the last may
        /// hold any value. A missing key, or a literal reached before the last key, gives false.
        /// For "a:b" on {"a":5}, the answer is false.
        /// </summary>
        internal bool ExistPath(JSONObject jsonObject, string jsonPath)
        {
            string[] parts = jsonPath.Split(':');
            JSONObject current = jsonObject;
            for (int i = 0; i < parts.Length; i++)
            {
                if (!current.has(parts[i]))
                {
                    return false;
                }
                object currVal = current.get(parts[i]);
                if (currVal is JSONObject)
                {
                    current = currVal as JSONObject;
                    continue;
                }
                else
                {
                    if (i == parts.Length - 1)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        private JSONObject SolveRenderSearchForm(JSONObject jsonRender, RenderSolution renderSolution, JSONObject searchFormDef)
        {
            JSONObject searchForm = new JSONObject();
            JSONArray formNameList = searchFormDef.names();
            for (int i = 0; i < formNameList.length(); i++)
            {
                string formName = formNameList.getString(i);
                string solvedFormName = SolveMetavalue(jsonRender, renderSolution, searchFormDef.getString(formName));
                searchForm.put(formName, solvedFormName);
            }

            return searchForm;
        }

        /// <summary>
        /// Builds search forms only when runtime "searchforms" has a "depends" written as
        /// "&lt;design:x&gt;" and the render's properties give a non-null array for x. In every
        /// other case SearchForms is set to null. The "depends" key itself is never copied into the
        /// result.
        /// </summary>
        private void SolveRenderSearchForms(JSONObject jsonRender, RenderSolution result)
        {
            if (basejson.getJSONObject("runtime").has("searchforms"))
            {
                JSONObject forms = basejson.getJSONObject("runtime").getJSONObject("searchforms");

                //--[HACK] ---
                // to check a property in json path expression it's 
                // neccesary extract its value
                var path = default(string);
                // Strips the tag from "depends" to get the design property name, so path stays
                // null for any "depends" not written as a design tag.
                if (forms.has("depends"))
                {
                    var depends = forms.getString("depends");
                    if (depends.StartsWith("<design:"))
                    {
                        path = depends.Replace("<design:", "").Replace(">", "");
                    }
                }

                //--[/HACK]--

                if (path != null && jsonRender.getJSONObject("properties").getJSONArray(path) != null)
                {
                    JSONArray formNames = forms.names();
                    for (int i = 0; i < formNames.length(); i++)
                    {
                        string formName = formNames.getString(i);
                        if (formName != "depends")
                        {
                            var form_entries = forms.get(formName);
                            if (!(form_entries is JSONArray))
                            {
                                string solvedFormName = SolveMetavalue(jsonRender, result, form_entries.ToString());
                                result.SearchForms.put(formName, solvedFormName);
                            }
                            else
                            {
                                // For an array entry, only the first element is solved. The result
                                // is stored as a one-element array, or as an empty array when the
                                // solved text is null or empty.
                                var form_array = (form_entries as JSONArray);
                                JSONArray solved_form_entry = new JSONArray();
                                string sourceEntry = form_array.get(0).ToString();
                                string solvedEntryName = SolveMetavalue(jsonRender, result, sourceEntry);

                                if (!string.IsNullOrEmpty(solvedEntryName))
                                {
                                    solved_form_entry.Add(solvedEntryName);
                                }

                                result.SearchForms.put(formName, solved_form_entry);
                            }
                        }
                    }
                }
                else
                {
                    result.SearchForms = null;
                }
            }
            else
            {
                result.SearchForms = null;
            }
        }

        /// <summary>
        /// Builds a new RenderSolution on every call. runtimep is also its RuntimeValues, so each
        /// property put into runtimep below shows up in the returned solution.
        /// </summary>
        public RenderSolution GetRenderSolution(JSONObject jsonRender)
        {
            JSONObject runtimep = new JSONObject();
            RenderSolution renderSolution = new RenderSolution();

            renderSolution.RuntimeValues = runtimep;
            renderSolution.DecisionTablesSolution = new JSONObject();

            // Mappings are solved first, so DecisionTablesSolution already holds every mapping
            // result before forms, search forms and runtime properties are solved.
            SolveDecisionTableMappings(jsonRender, renderSolution);
            SolveRenderForms(jsonRender, renderSolution);
            SolveRenderSearchForms(jsonRender, renderSolution);

            //Solve runtime properties
            JSONArray properties = basejson.getJSONObject("runtime").getJSONArray("properties");
            // Each runtime property needs "name" and "metavalue". A "depends" of "<design:x>"
            // skips the property unless ExistPath finds x in the render's properties. A "depends"
            // in any other form does not filter anything.
            for (int j = 0; j < properties.length(); j++)
            {
                JSONObject prop = properties.getJSONObject(j);
                string propName = prop.getString("name");
                string metavalue = prop.getString("metavalue");

                string depends = null;
                string designProp = null;
                if (prop.has("depends"))
                {
                    depends = prop.getString("depends");
                    if (depends.StartsWith("<design:"))
                    {
                        designProp = depends.Replace("<design:", "").Replace(">", "");
                    }
                }

                try
                {
                    if (designProp == null || ExistPath(jsonRender.getJSONObject("properties"), designProp))
                    {
                        JSONObject jrproperty;

                        // A "fixedlocalizablevalue" on the render's own property object overrides
                        // the definition: its text is stored unsolved with type
                        // "localizedfixedvalue", and no async or overrideContext is added.
                        if (jsonRender.has("properties")
                           && jsonRender.getJSONObject("properties").has(propName)
                           && jsonRender.getJSONObject("properties").isJSONObject(propName)
                           && jsonRender.getJSONObject("properties").getJSONObject(propName).has("fixedlocalizablevalue")
                           )
                        {
                            var fixedlocalizablevalue = jsonRender.getJSONObject("properties").getJSONObject(propName).getString("fixedlocalizablevalue");

                            var mergedValue = new JSONObject();
                            mergedValue.put("name", propName);
                            mergedValue.put("type", "localizedfixedvalue");
                            mergedValue.put("metavalue", fixedlocalizablevalue);

                            runtimep.put(propName, mergedValue);
                        }
                        else
                        {
                            // In this branch, the metavalue and any "async" text are solved
                            // against this render, while "overrideContext" is copied as written.
                            var solvedValue = SolveMetavalue(jsonRender, renderSolution, metavalue);
                            var mergedValue = new JSONObject();
                            mergedValue.put("name", propName);
                            mergedValue.put("type", prop.getString("type"));
                            mergedValue.put("metavalue", solvedValue);

                            if (prop.has("async"))
                            {
                                var solvedAsync = SolveMetavalue(jsonRender, renderSolution, prop.getString("async"));
                                mergedValue.put("async", solvedAsync);
                            }

                            if (prop.has("overrideContext"))
                            {
                                mergedValue.put("overrideContext", prop.getString("overrideContext"));
                            }

                            runtimep.put(propName, mergedValue);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Rethrows any failure with the property name, the render's guid and type, and
                    // the metavalue. Only the inner exception's message is kept, not the inner
                    // exception itself.
                    throw new Exception(" processing the runtime property '" + propName + "' for render GUID:" + jsonRender.getString("guid") + " whose control type was defined as '" + jsonRender.getString("type") + "' when attemping to solve the metavalue '" + metavalue + "'. The internal exception was:" + ex.Message + ". Check the property definition in the runtime section for the control definition");
                }
            }

            return renderSolution;
        }

        /// <summary>
        /// Unlike the other lookups, this compares names with ==, so the case must match. Returns
        /// the "params" array, or an empty array when there is none, and throws when no property
        /// has the name.
        /// </summary>
        public JSONArray GetPropertyParameters(string propertyName)
        {
            JSONArray rproperties = basejson.getJSONObject("runtime").getJSONArray("properties");
            for (int j = 0; j < rproperties.length(); j++)
            {
                JSONObject jrproperty = rproperties.getJSONObject(j);
                if (jrproperty.getString("name") == propertyName)
                {
                    if (jrproperty.has("params"))
                    {
                        return jrproperty.getJSONArray("params");
                    }
                    return new JSONArray();
                }
            }

            throw new Exception("Runtime property not found for name '" + propertyName + "'");
        }

        /// <summary>
        /// Returns null when BASTypeManager finds no decision table for the bas-type. Throws,
        /// through GetBASTypeForDesignProperty, when the design property is unknown.
        /// </summary>
        public DecisionTableDefinition GetDecisionTableForDesignProperty(string propertyName)
        {
            string basType = GetBASTypeForDesignProperty(propertyName);
            return BASTypeManager.DefaultInstance.GetDecisionTableForBASType(basType);
        }

        /// <summary>
        /// Stores each mapping's JSON result in DecisionTablesSolution under the mapping's Name; a
        /// later put under the same name replaces the earlier value.
        /// </summary>
        public void SolveDecisionTableMappings(JSONObject jsonRender, RenderSolution renderSolution)
        {
            foreach (DecisionTableMapping dtableMapping in decisiontablemappings.Values)
            {
                JSONObject tableresult = dtableMapping.SolveMapping(jsonRender, renderSolution);
                renderSolution.DecisionTablesSolution.put(dtableMapping.Name, tableresult);
            }
        }

        /// <summary>
        /// Returns the raw, unsolved "async" text, or an empty string when there is none. Matches
        /// the name ignoring case and throws when no property has it.
        /// </summary>
        internal string GetRuntimePropertyAsyncValue(string propertyName)
        {
            JSONArray rproperties = basejson.getJSONObject("runtime").getJSONArray("properties");
            for (int j = 0; j < rproperties.length(); j++)
            {
                JSONObject jrproperty = rproperties.getJSONObject(j);
                if (jrproperty.getString("name").Equals(propertyName, StringComparison.OrdinalIgnoreCase))
                {

                    if (jrproperty.has("async"))
                    {
                        return jrproperty.getString("async");
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }

            throw new Exception("Checking async state. Property " + propertyName + "not found ");
        }
    }
}
