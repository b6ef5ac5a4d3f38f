/*
 * Turns a JSON form definition into the runtime XML the renderer consumes. GetRuntimeForm writes
 * the form tag with its scalar attributes and properties, then the renders, result and buttons
 * sections; each element goes through ProcessRender. ProcessRender looks up a ControlDefinition by
 * control type, writes properties, params, forms and search forms, and recurses into container
 * children. A parent can gather its children's values through <children:runtime:name>
 * placeholders, which are filled after the parent is built. A render that fails becomes a label
 * showing the error, so the form is still produced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.UtilCommon.JSON;
using PrireNor.Render.JQuery.Trace;
using LanguageExt;
using System.Text.RegularExpressions;

namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    /// Every member is static; the only shared state is the compiled children-tag regex.
    /// </summary>
    public class RuntimeFormGenerator
    {
        /// <summary>
        /// Form's properties are process in  a different way than renders
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="jsonForm"></param>
        private static RenderSolution ProcessFormProperties(Guid guidRefererObject, StringBuilder sb, JSONObject jsonForm)
        {
            //Properties
            //Render defintion with properties
            if (jsonForm.has("properties")) {

                string controlTypeName = jsonForm.getString("type");

                ControlDefinition controlDefinition;

                // Any exception from the cache lookup, such as an unknown type, falls back to the
                // generic "form" definition.
                try {
                    controlDefinition = ControlDefinitionsCache.DefaultInstance[controlTypeName];
                }
                catch (Exception) {

                    controlDefinition = ControlDefinitionsCache.DefaultInstance["form"];

                }

                //Solve the metavalue with the especific render implementations
                RenderSolution solution = controlDefinition.GetRenderSolution(jsonForm);

                JSONObject outJson = solution.RuntimeValues;

                //Go through each property
                JSONArray keysArray;

                // Each runtime value is an object holding at least "metavalue" and "type"; the
                // type decides how the value is written.
                keysArray = outJson.names();

                for (int i = 0; i < keysArray.length(); i++)
                {

                    string keySt = keysArray.getString(i);
                    JSONObject value = outJson.getJSONObject(keySt);
                    object metavalue = value.getString("metavalue");
                    string propType = value.get("type").ToString();

                    if (!(metavalue is JSONObject || metavalue is JSONArray))
                    {
                        sb.Append("<property ");
                        sb.Append(" name = \"" + keySt + "\" " + "type = \"" + controlDefinition.GetRuntimePropertyType(jsonForm, solution, value) + "\" ");
                        sb.Append(">");
                        sb.Append("<metaValue>");

                        //Check if its a localizable string
                        if (propType == "lstring")
                        {
                            //Save location for localization
                            sb.Append(guidRefererObject.ToString() + ":" + metavalue.ToString());
                        }
                        else
                        {
                            // Non-localized values are written as plain text here, without the
                            // CDATA wrapper that render properties get.
                            sb.Append(metavalue.ToString());
                        }

                        sb.Append("</metaValue>");
                        sb.Append("</property>");
                    }
                }

                // Returned so GetRuntimeForm can add it to the processed solutions; a form without
                // "properties" yields null and writes nothing.
                return solution;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Writes one render element into outputSb and returns its RenderSolution, or null when
        /// anything inside throws. The element is built in its own builder and appended only at the
        /// end, so a failure leaves no partial element and only the error label is written.
        /// Children placeholders are also replaced before appending.
        /// </summary>
        private static RenderSolution ProcessRender(Guid guidObject, StringBuilder outputSb, JSONObject jsonRender, SectionType sectionType, ref Dictionary<Guid, Guid> referencedGuid, bool isColumnRender = false)
        {
            try {
                //this following lines are had for legacy render implementation when a grid-column-label's json were solved as label controls.
                string nameController = jsonRender.getString("type");
                // Labels without a displayName get a default localized one before the definition
                // resolves its runtime values.
                if (nameController == "label") {
                    VerifyAndAddDisplayNameProperty(jsonRender);
                }
                ControlDefinition controlDefinition = null;
                string controlTypeName = String.Empty;
                // For "userfield" the definition comes from the "control" attribute. If that
                // attribute is missing, the definition stays null and the exception below is
                // raised, which the outer catch turns into an error label.
                if (!nameController.Equals("userfield", StringComparison.OrdinalIgnoreCase)) {
                    controlDefinition = ControlDefinitionsCache.DefaultInstance[nameController];
                }
                else if (jsonRender.has("control")) {
                    controlTypeName = jsonRender.getString("control");
                    controlDefinition = ControlDefinitionsCache.DefaultInstance[controlTypeName];
                }

                if (controlDefinition == null) {
                    string message = "The control definition was not found for the control of type '" + nameController;
                    if (!string.IsNullOrEmpty(nameController)) {
                        message += ". It seems the control is a userfield with control type '" + controlTypeName + "'";
                    }
                    throw new Exception(message);
                }
                StringBuilder renderSb = new StringBuilder();
                //main render tag with type string
                string type = sectionType switch
                {
                    SectionType.Button => "button",
                    SectionType.Result => "column",
                    _ => "render",
                };
                if (controlDefinition.IsContainer) {
                    type = "container";
                }
                else if (controlDefinition.IsUserField) {
                    type = "userfield";
                    //verify wether this control is related to a userfield 
                }
                renderSb.Append("<");
                renderSb.Append(type);
                renderSb.Append(" renderType=\"");
                //legacy implementation for label
                if (!string.IsNullOrEmpty(controlDefinition.RenderType)) {
                    renderSb.Append(controlDefinition.RenderType);
                }
                else {
                    renderSb.Append(nameController);
                }

                string guidRender = jsonRender.getString("guid");

                renderSb.Append("\" guid=\"");
                renderSb.Append(guidRender.ToString());
                renderSb.Append("\">");

                //Solve the metavalue with the especific render implementations
                RenderSolution solution = controlDefinition.GetRenderSolution(jsonRender);

                // The definition-level metavalue is optional and is solved against this render
                // before any properties are written.
                if (!string.IsNullOrEmpty(controlDefinition.RuntimeMetavalue)) {
                    string solvedMetavalue = controlDefinition.SolveMetavalue(jsonRender, solution, controlDefinition.RuntimeMetavalue);
                    renderSb.Append("<metaValue>");
                    renderSb.Append(solvedMetavalue);
                    renderSb.Append("</metaValue>");
                }

                JSONArray keysArray = solution.RuntimeValues.names();
                // Each runtime value becomes a property element with its type and optional async
                // and overrideContext attributes. The value sits in CDATA, so markup inside it
                // stays text.
                for (int i = 0; i < keysArray.length(); i++) {
                    string keySt = keysArray.getString(i);
                    try {
                        JSONObject value = solution.RuntimeValues.getJSONObject(keySt);

                        bool isDynamicType = controlDefinition.IsRuntimePropertyDynamicType(jsonRender, solution, keySt);
                        string propType = controlDefinition.GetRuntimePropertyType(jsonRender, solution, value);
                        renderSb.Append("<property name=\"");
                        renderSb.Append(keySt);
                        renderSb.Append("\"  type =\"");
                        renderSb.Append(propType);
                        if (value.has("async")) {
                            string valueAsync = value.getString("async");
                            if (!string.IsNullOrEmpty(valueAsync)) {
                                renderSb.Append("\" async=\"" + valueAsync);
                            }
                        }
                        if (value.has("overrideContext")) {
                            string valueOverride = value.getString("overrideContext");
                            if (!string.IsNullOrEmpty(valueOverride)) {
                                renderSb.Append("\" overrideContext=\"" + valueOverride);
                            }
                        }
                        renderSb.Append("\" >");
                        //Append metavalue
                        renderSb.Append("<metaValue><![CDATA[");

                        string metavalue = value.getString("metavalue");
                        // Localizable strings are written as a parentId:uri key, resolved through
                        // this solution's localization items.
                        if (propType == "lstring") {
                            //Save location for localization
                            renderSb.Append(GetRealLocalizationKey(guidObject, solution, metavalue));
                        }
                        else {
                            renderSb.Append(metavalue);
                        }
                        renderSb.Append("]]></metaValue>");

                        //Append metavalue params
                        JSONArray paramsArray = controlDefinition.GetPropertyParameters(keySt);
                        // Parameters come from the definition per property name. A param "value"
                        // is solved against this render and written only when non-empty; saveState
                        // is copied as a raw attribute.
                        for (int iParam = 0; iParam < paramsArray.length(); iParam++) {
                            JSONObject param = paramsArray.getJSONObject(iParam);
                            string savingState = String.Empty;

                            if (param.has("saveState")) {
                                //we need this to use the try catch on the java script instance
                                savingState = "saveState=\"" + param.getString("saveState") + "\"";
                            }

                            renderSb.Append(string.Format("<param name=\"{0}\" type=\"{1}\" {2}>", param.getString("name"), param.getString("type"), savingState));

                            if (param.has("value")) {
                                string solvedMetavalueParam = controlDefinition.SolveMetavalue(jsonRender, solution, param.getString("value"));

                                if (!string.IsNullOrEmpty(solvedMetavalueParam)) {
                                    renderSb.Append("<metaValue>");
                                    renderSb.Append(solvedMetavalueParam);
                                    renderSb.Append("</metaValue>");
                                }
                            }

                            renderSb.Append("</param>");
                        }

                        renderSb.Append("</property>");
                    }
                    catch (Exception ex) {
                        //here we can put some extra information
                        throw new Exception(string.Format(" while processing the property '{0}' for a render with type '{1}'. The render identifier was '{2}' The error cause was: " + ex.Message, keySt, controlDefinition.RenderType, guidRender));
                    }
                }

                // Each entry of solution.Forms becomes a self-closing form element; validationRule
                // is added only when present and non-empty.
                JSONArray formsArray = solution.Forms.names();
                for (int iform = 0; iform < formsArray.length(); iform++) {
                    string keyName = formsArray.getString(iform);
                    JSONObject obj = solution.Forms.getJSONObject(keyName);
                    renderSb.AppendFormat("<form name=\"{0}\" form=\"{1}\" ", keyName, obj.getString("form"));
                    if (obj.has("validationrule") && !string.IsNullOrEmpty(obj.getString("validationrule"))) {
                        renderSb.AppendFormat("validationRule=\"{0}\" />", obj.getString("validationrule"));
                    }
                    else {
                        renderSb.Append("/>");
                    }
                }


                //it adds the children of this given render.
                List<RenderSolution> childrenSolutions = null;

                // Containers recurse over "elements" into this render's builder. isColumnRender is
                // true when this render is a grid, so a failing grid child becomes a ColumnLabel.
                // Child solutions are kept, including nulls for failed children, for placeholder
                // filling and localization merging.
                if (controlDefinition.IsContainer) {
                    renderSb.Append("<renders>");

                    JSONArray childrenArray = jsonRender.getJSONArray("elements");
                    childrenSolutions = new List<RenderSolution>();
                    for (int icohijo = 0; icohijo < childrenArray.length(); icohijo++) {
                        childrenSolutions.Add(ProcessRender(guidObject, renderSb, childrenArray.getJSONObject(icohijo), SectionType.Render, ref referencedGuid, nameController == "grid"));
                    }


                    renderSb.Append("</renders>");

                    //merge with the parent localization items
                    foreach (RenderSolution srendersite in childrenSolutions) {

                        if (srendersite != null) {
                            JSONArray namesLocalizationItems = srendersite.LocalizationItems.names();

                            for (int iItemsId = 0; iItemsId < namesLocalizationItems.length(); iItemsId++) {
                                string idItem = namesLocalizationItems.getString(iItemsId);
                                solution.LocalizationItems.put(idItem, srendersite.LocalizationItems.getString(idItem));
                            }
                        }

                    }
                }



                //Get searchFormsJson 
                if (solution.SearchForms != null) {
                    //create the searchform tag                    
                    JSONArray arrayForm = new JSONArray(solution.SearchForms.get("forms").ToString());
                    for (int i = 0; i < arrayForm.length(); i++) {
                        string xmlForm = arrayForm.get(i).ToString();
                        renderSb.Append("<searchForms ");

                        JSONArray searchFormNames = solution.SearchForms.names();
                        for (int iSearchPath = 0; iSearchPath < searchFormNames.length(); iSearchPath++) {
                            string nameAttribute = searchFormNames.getString(iSearchPath);
                            object valueAttribute = solution.SearchForms.get(nameAttribute);
                            if (valueAttribute is string) {
                                renderSb.Append(nameAttribute + " = \"" + valueAttribute.ToString() + "\" ");
                            }
                        }

                        renderSb.Append(">");
                        renderSb.Append("<searchForm>");
                        renderSb.Append(xmlForm);
                        renderSb.Append("</searchForm>");
                        renderSb.Append("</searchForms>");
                    }
                }

                //Close Render
                renderSb.Append("</");
                renderSb.Append(type);
                renderSb.Append(">");

                //replace children tags with concatenation default value
                string renderValue = ReplaceAllChildrenTags(renderSb.ToString(), childrenSolutions, guidObject, nameController);

                outputSb.Append(renderValue);

                return solution;

            }
            catch (Exception ex) {


                // Fallback: after tracing the stack, write a label render. A grid child gets
                // renderType "ColumnLabel" and type "columnLabel"; others get "label". The
                // exception message goes in displayName.
                PrireNor.Render.JQuery.Trace.RuntimeStepsTracer.Trace(PrireNor.Render.JQuery.Trace.RenderTracerCategory.ERROR_STACKS,
                                          ex.StackTrace);
                //Soluciona en etiqueta todo

                //main render tag with type string
                string type = "render";

                string guidRender = jsonRender.getString("guid");

                outputSb.Append(string.Format("<{0}  renderType=\"{1}\"  guid=\"{2}\" >", type, isColumnRender ? "ColumnLabel" : "label", guidRender));

                //hidden column type
                outputSb.Append(string.Format("<property name=\"type\"  type =\"string\" ><metaValue><![CDATA[{0}]]></metaValue></property>", isColumnRender ? "columnLabel" : "label"));

                //error message as display name
                outputSb.Append("<property name=\"displayName\"  type =\"string\" ><metaValue><![CDATA[ ***ERROR***:" + ex.Message + " ]]></metaValue></property>");


                outputSb.Append("</" + type + ">");

                return null;

            }


        }

        /// <summary>
        /// Builds the localization key for an lstring value. If LocalizationItems has an entry
        /// named by uri, its "idObject" and "uri" replace parentId and uri. A uri with no ':' that
        /// was not remapped is returned as is. For example, "title" with no match returns "title",
        /// "a:title" with no match returns "&lt;parentId&gt;:a:title", and a match
        /// {"uri":"x","idObject":"id1"} returns "id1:x".
        /// </summary>
        private static string GetRealLocalizationKey(Guid parentId, RenderSolution solution, string uri)
        {
            string finalParentId = parentId.ToString();
            string finalUri = uri;

            // if its a custom localization is possible the render is something like uri:theUri so we try to find the orginal case that has {"uri" : "theUri", "idObject" : "renderId"}

            if (solution.LocalizationItems != null) {
                var data = FindJSONObjectValue<JSONObject>(solution.LocalizationItems, uri, (obj, key) =>
                {
                    return obj.getJSONObject(key);
                });
                data.IfSome(parent =>
                {
                    // find the idObject key
                    var foundIdObject = FindJSONObjectValue<string>(parent, "idObject", (obj, key) => obj.getString(key));
                    foundIdObject.IfSome(some => finalParentId = some);

                    var foundUri = FindJSONObjectValue<string>(parent, "uri", (obj, key) => obj.getString(key));
                    foundUri.IfSome(some => finalUri = some);
                });
            }

            if (!string.IsNullOrEmpty(uri) && !uri.Contains(":") && uri == finalUri) {
                // the uri is custom
                return uri;
            }

            //Save location for localization
            return finalParentId + ":" + finalUri;
        }

        /// <summary>
        /// Scans parent's names in order and applies GetValueFunc to the first name equal to
        /// attribute; returns None when no name matches or parent is empty.
        /// </summary>
        private static Option<T> FindJSONObjectValue<T>(JSONObject parent, string attribute, Func<JSONObject, string, T> GetValueFunc)
        {
            JSONArray namesLocalizationItems = parent.names();

            for (int iItemsId = 0; iItemsId < namesLocalizationItems.length(); iItemsId++)
            {
                if (attribute.Equals(namesLocalizationItems.get(iItemsId)))
                {
                    return GetValueFunc(parent, attribute);
                }
            }

            return Prelude.None;
        }

        /// <summary>
        /// Matches placeholders such as &lt;children:runtime:xpath-column&gt;. They start with a
        /// letter, then allow letters, digits, '-' and ':'.
        /// </summary>
        private static Regex childrenregex = new Regex(@"\<children:([a-z]|[A-Z])([a-z]|[A-Z]|[0-9]|-|:)*\>");

        /// <summary>
        /// Replaces each placeholder with the value gathered from the children. string.Replace
        /// swaps every copy of the same tag at once, so a repeated match finds nothing left. Null
        /// solutions mean no container, and the text is returned as is.
        /// </summary>
        private static string ReplaceAllChildrenTags(string finalText, List<RenderSolution> solutions, Guid guidObject, string controlTypeName)
        {
            string _finalText = finalText;

            if (solutions == null) {
                return _finalText;
            }

            MatchCollection matches = childrenregex.Matches(finalText);
            foreach (Match match in matches) {
                string textRegex = match.Value;
                string setter = GetChildrenTagValue(solutions, textRegex, guidObject, controlTypeName);

                _finalText = _finalText.Replace(textRegex, setter);
            }
            return _finalText;
        }

        /// <summary>
        /// Splits the tag on ':' into source, method and property name. Only
        /// children:runtime:&lt;name&gt; yields a value; any other source or method gives an empty
        /// string. Each non-null child that has the property adds one comma-separated value, with
        /// single quotes escaped. Example: two children with displayName "A" and "B" give
        /// &lt;![CDATA['A']]&gt;,&lt;![CDATA['B']]&gt;.
        /// </summary>
        private static string GetChildrenTagValue(List<RenderSolution> childsolutions, string childrenTag, Guid guidObject, string controlTypeName)
        {
            StringBuilder sb = new StringBuilder();
            // get the proterty and source

            string _childrenTag = childrenTag.Replace("<", "").Replace(">", "").Trim();
            string[] split = _childrenTag.Split(':');

            //the current solution text concat with the children solution ( avoiding the nulls)
            //replace runtime : property_name
            string source = split[0];
            string methodType = split[1];

            if (source.ToLower() == "children" && methodType.ToLower() == "runtime") {
                string propertyName = split[2];
                foreach (RenderSolution childSolution in childsolutions) {
                    if (childSolution != null && childSolution.RuntimeValues.has(propertyName)) {
                        if (sb.Length > 0) {
                            sb.Append(",");
                        }
                        string value = childSolution.RuntimeValues.getJSONObject(propertyName).getString("metavalue").Replace("\'", "\\\'");
                        // if the value is null, we set the string null, other way, if its a string is a simple concatenation or if is bool we need to concat it directly

                        if (string.IsNullOrEmpty(value)) {
                            // An empty value is written as the literal null, keeping its position
                            // in the comma list.
                            sb.Append("null");
                        }
                        else if (controlTypeName == "grid" && childSolution.RuntimeValues.getJSONObject("type") != null && childSolution.RuntimeValues.getJSONObject("type").getString("metavalue") == "columnLabel" && propertyName == "xpath-column") {
                            //xpath-column works like this: <columnLabelguid-of-current-grid:xpath>
                            sb.Append("'<columnLabel-xpath-column:" + guidObject + "," + value + ">'");
                        }
                        else if (propertyName != "celleditable" && propertyName != "cellvisible" && propertyName != "displayName") {
                            //simple concatenation
                            sb.Append("\'" + value + "\'");
                        }
                        else if (propertyName == "displayName") {
                            // Values ending in ":displayName" are localization uris and get the
                            // grid guid prefixed. Other display names are quoted inside CDATA.
                            if (value.EndsWith(":displayName")) {
                                //Some column controls could have metavalue with localization tags because it requires auto-generated displayName like XPathControl controls
                                //In this case, the value is guid:uri
                                sb.Append(string.Format("'{0}:{1}'", guidObject, value));
                            }
                            else {
                                sb.Append("<![CDATA[\'" + value + "\']]>");
                            }
                        }
                        else {
                            //cellEditable, cellVisible
                            sb.Append(value);
                        }
                    }
                }

                return sb.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// This method creates the xml for form tag
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="jsonForm"></param>
        private static void WriteFormAttributes(StringBuilder sb, JSONObject jsonForm, string formTag)
        {
            //Fillspan
            //PanelStyle
            //Personalization
            sb.Append(string.Format("<{0} ", formTag));
            JSONArray keys = jsonForm.names();
            for (int iKey = 0; iKey < keys.length(); iKey++) {
                string key = keys.getString(iKey);
                object value = jsonForm.get(key);
                if (!(value is JSONObject || value is JSONArray) && key != "" && value != null) {
                    sb.Append(key + " = \"" + value.ToString() + "\" ");
                }

                if (String.Compare(key, "contextentity", true) == 0) {
                    //context entity is the first element of route
                    JSONObject contextEntityJson = value as JSONObject;
                    if (contextEntityJson != null) {
                        string entityRef = contextEntityJson.getJSONObject("baref").getString("ref");
                        sb.Append(string.Format("entity=\"{0}\" ", entityRef));
                    }
                }
            }
            sb.Append(" >");
        }

        /// <summary>
        /// Writes an empty i18n element; the caller places it after the form properties and before
        /// the sections.
        /// </summary>
        private static void BuildLocalizationItems(Guid guidRefererObject, StringBuilder sbLocalization, List<RenderSolution> solutions)
        {
            sbLocalization.Append("<i18n>");
            sbLocalization.Append("</i18n>");
        }

        /// <summary>
        /// Adds a default displayName in the localized-text JSON shape, using the uri
        /// &lt;renderGuid&gt;:displayName with an empty default.
        /// </summary>
        private static void VerifyAndAddDisplayNameProperty(JSONObject jsonRender)
        {
            JSONObject properties = jsonRender.getJSONObject("properties");
            if (!properties.has("displayName")) {
                string renderGuid = jsonRender.getString("guid");
                //using the default format that the LocalizationManager uses for creating LText instances 
                properties.put("displayName", "{\"i18n\":{\"uri\":\"" + renderGuid + ":displayName\",\"default\":\"\",\"languages\":{}}}");
            }
        }

        /// <summary>
        /// This method returns the XML data from the JSON Data
        /// </summary>
        /// <param name="guidRefererObject"></param>
        /// <param name="jsonForm"></param>
        /// <param name="referencedGuid"></param>
        /// <returns></returns>
        public static string GetRuntimeForm(Guid guidRefererObject, JSONObject jsonForm, ref Dictionary<Guid, Guid> referencedGuid)
        {
            RuntimeStepsTracer.Trace(RenderTracerCategory.MDBAS, jsonForm);

            try {
                StringBuilder sb = new StringBuilder();

                sb.Append("<renders>");
                List<RenderSolution> processedRenders = new List<RenderSolution>();
                if (jsonForm.has("elements")) {
                    JSONArray renders = jsonForm.getJSONArray("elements");

                    for (int irender = 0; irender < renders.length(); irender++) {
                        // A failed render returns null and is left out of processedRenders, but
                        // its error label is already in sb.
                        RenderSolution solution = ProcessRender(guidRefererObject, sb, renders.getJSONObject(irender), SectionType.Render, ref referencedGuid);
                        if (solution != null) {
                            processedRenders.Add(solution);
                        }
                    }
                }

                sb.Append("</renders>");

                //result
                StringBuilder sbResult = new StringBuilder();
                if (jsonForm.has("result")) {
                    sbResult.Append("<result>");

                    JSONArray results = jsonForm.getJSONArray("result");

                    for (int irender = 0; irender < results.length(); irender++) {
                        RenderSolution solution = ProcessRender(guidRefererObject, sbResult, results.getJSONObject(irender), SectionType.Result, ref referencedGuid);
                        if (solution != null) {
                            processedRenders.Add(solution);
                        }
                    }

                    sbResult.Append("</result>");
                }

                //buttons
                StringBuilder sbButtons = new StringBuilder();
                if (jsonForm.has("buttons")) {
                    sbButtons.Append("<buttons>");

                    JSONArray buttons = jsonForm.getJSONArray("buttons");

                    for (int isect = 0; isect < buttons.length(); isect++) {
                        RenderSolution solution = ProcessRender(guidRefererObject, sbButtons, buttons.getJSONObject(isect), SectionType.Button, ref referencedGuid);
                        if (solution != null) {
                            processedRenders.Add(solution);
                        }
                    }

                    sbButtons.Append("</buttons>");
                }

                StringBuilder mainButtons = new StringBuilder();
                string formType = jsonForm.getString("type");
                string tagForm = "";
                // Any type containing "offline" maps to the form tag, as do form, queryform,
                // startform and adhocform; searchform and template get their own tags, and any
                // other type throws.
                if (formType.Equals("form") || formType.Contains("offline") || formType.Equals("queryform") || formType.Equals("startform") || formType.Equals("adhocform") ) {
                    tagForm = "form";
                }
                else if (formType.Equals("searchform")) {
                    tagForm = "searchForm";
                }
                else if (formType.Equals("template")) {
                    tagForm = "template";
                }
                else {
                    throw new Exception("type is not a form or searchform");
                }
                WriteFormAttributes(mainButtons, jsonForm, tagForm);

                //Properties
                RenderSolution solForm = ProcessFormProperties(guidRefererObject, mainButtons, jsonForm);
                if (solForm != null) {
                    processedRenders.Add(solForm);
                }

                BuildLocalizationItems(guidRefererObject, mainButtons, processedRenders);

                // The sections go after the form properties and i18n, so properties always come
                // before renders in the output.
                mainButtons.Append(sb.ToString());
                mainButtons.Append(sbResult.ToString());
                mainButtons.Append(sbButtons.ToString());

                mainButtons.AppendLine("</" + tagForm + ">");

                string runtimeXmlResult = mainButtons.ToString();

                PrireNor.Render.JQuery.Trace.RuntimeStepsTracer.Trace(PrireNor.Render.JQuery.Trace.RenderTracerCategory.RUNTIME_XML, runtimeXmlResult);
                return runtimeXmlResult;
            }
            catch (Exception ex) {
                throw new Exception("Generating the runtime form " + ex.Message);
            }
        }
    }
}
