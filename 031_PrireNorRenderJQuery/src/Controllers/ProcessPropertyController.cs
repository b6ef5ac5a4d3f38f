/*
 * Prepares context values for requests that process one property of a rendered control.
 * PostProcessValues finds the control in the page cache by its render guid and reads the requested
 * property. It then rewrites that property's Excel column metadata so hidden columns drop out.
 * Finally it adds the property, the control, a container xpath and the control's saved parameter
 * states to contextValues. The Excel rewrite runs in three steps. GetColumnsToRemove collects
 * every child column and the hidden ones, and RemovedData strips the hidden names from the
 * property definition and both lists. CompleteFormat restores the outer quotes before the lists
 * are joined back with ','. RenderFileController reuses this preparation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Model.Data;
using System.Text.RegularExpressions;
using PrireNor.Render.JQuery.ExceptionManagement;
using Prirenor.BusinessEntities.Forms;

namespace PrireNor.Render.JQuery.Controllers
{
    /// <summary>
    /// Implements the controller for process property requests
    /// </summary>
    internal class ProcessPropertyController : Controller
    {
        #region Attributes
        /// <summary>
        /// Logger attribute
        /// </summary>
        private static RenderTrace log = new RenderTrace(typeof(ProcessPropertyController));

        #endregion 

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessPropertyController" /> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public ProcessPropertyController(CCredential credential)
            : base(credential)
        {
        }
        #endregion

        #region Controller Members

        /// <summary>
        /// Post process POST values 
        /// </summary>
        /// <param name="action">Action triggered by request</param>
        /// <param name="renderContext">Render data context</param>
        /// <param name="contextValues">Request param values</param>
        /// <param name="data">Data from HTTP POST</param>
        /// <param name="pageCache">Current page data cache</param>
        protected override void PostProcessValues(Actions action, PrireNorRenderContext renderContext, Dictionary<string, object> contextValues, List<IValueTO> data, PageCache pageCache)
        {
            // Logs the incoming values before any validation, so failed requests are traced too.
            log.LogParameters("PostProcessValues", action, renderContext, contextValues, data);

            // Every later step reads controls from the cache, so a missing cache is rejected
            // first.
            if (pageCache == null)
            {
                throw new BaseException("Invalid Page Cache");
            }

            // Obtain control
            string guidRender = Convert.ToString(contextValues["h_idrender"]);
            // h_idrender must be present in contextValues; the dictionary indexer throws
            // KeyNotFoundException if it is absent.
            RenderControl control = pageCache.GetControlById(guidRender);

            // The property name is read under the lowercased key "h_propertyname";
            // GetControlProperty may return null, which FixExcelColumnsVisibility accepts.
            ControlProperty property = control.GetControlProperty(contextValues["h_propertyName".ToLower()].ToString());

            // Applying this fix only if the property is not null, in the case of exceptions for example, trying to obtain the selected row id property, throws an exception
            FixExcelColumnsVisibility(ref property, control);

            // Add values
            contextValues.Add("h_propertyName", property);
            // Dictionary.Add throws ArgumentException if a key already exists, so the caller must
            // not supply "ControlCall" or "containerxpath" itself.
            contextValues.Add("ControlCall", control);

            // Only PROCESSPROPERTYVALUE passes the control's async container xpath; other actions,
            // or a control without one, get an empty string.
            string containerxpath = (action == Actions.PROCESSPROPERTYVALUE && (control).AsyncXpathContainer != null) ?
                (control).AsyncXpathContainer : String.Empty;

            contextValues.Add("containerxpath", containerxpath);

            // The page keeps parameter states for all controls, so only those whose ControlGuid
            // equals this control's render guid are copied; a key already in contextValues keeps
            // its value over the saved state.
            if (pageCache.ParametersState != null)
            {
                foreach (ParameterState ps in pageCache.ParametersState)
                {
                    if (guidRender == ps.ControlGuid && !contextValues.ContainsKey(ps.Name))
                    {
                        contextValues.Add(ps.Name, ps.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Fixing the Excel's columns visibility when uploading excel only shows columns with mathing attributes
        /// </summary>
        /// <param name="property">Control property</param>
        /// <param name="control">Control</param>
        private void FixExcelColumnsVisibility(ref ControlProperty property, RenderControl control)
        {
          if (null == property)
          {
            return;
          }

          // Only properties that carry both the displayNames and the dataTypes parameters are
          // rewritten; any other property is left untouched.
          if (!property.ParameterValues.ContainsKey("displayNames")
              || !property.ParameterValues.ContainsKey("dataTypes"))
          {
              return;
          }

            // This call also fills listTotalDisplayNames and listTotalDataTypes, the display names
            // and data types of every column, read below.
            var listTotalDisplayNames = new List<string>();
            var listTotalDataTypes = new List<string>();
            // The map is keyed "columnName:renderGuid" with the escaped display name as value; an
            // empty map means nothing is hidden and the property stays as it is.
            var columnsToRemove = GetColumnsToRemove(control, listTotalDisplayNames, listTotalDataTypes);
            if (columnsToRemove.Count > 0)
            {
                // The separator is quote-comma-quote, so splitting 'A','B' gives 'A and B', with
                // the outer quotes left on the end items; CompleteFormat puts them back after
                // removal.
                const string Separator = @"','";
                if (!property.ParameterValues.Any(attr => attr.Key == "displayNames")
                    || !property.ParameterValues.Any(attr => attr.Key == "dataTypes"))
                {
                    return;
                }

                var displayNames = SplitDataPropertyDefinition(property, "displayNames", Separator);
                var dataTypes = SplitDataPropertyDefinition(property, "dataTypes", Separator);

                // The lists built from every child column replace the split values, so the result
                // has one entry per child column before hidden ones are removed.
                displayNames = listTotalDisplayNames;
                dataTypes = listTotalDataTypes;

                // Removes each hidden column from property.Definition and its entries from both
                // lists at the same index.
                RemovedData(property, columnsToRemove, displayNames, dataTypes);

                CompleteFormat(displayNames, dataTypes);

                // Joining re-adds ',' between items; turning 'null' back into null reverses the
                // quoting done in SplitDataPropertyDefinition.
                property.ParameterValues["displayNames"].ParameterDefinition.MetaValue = String.Join(Separator, displayNames).Replace("'null'", "null");
                property.ParameterValues["dataTypes"].ParameterDefinition.MetaValue = String.Join(Separator, dataTypes).Replace("'null'", "null");
            }
        }

        /// <summary>
        /// Makes the first item start with a quote and the last end with one, so the join yields a
        /// fully quoted list: ["A", "B"] becomes ["'A", "B'"] and joins to 'A','B'. Last() throws
        /// InvalidOperationException on an empty list, which happens when every column was removed.
        /// </summary>
        private static void CompleteFormat(List<string> displayNames, List<string> dataTypes)
        {
            if (!displayNames.Last().EndsWith("'"))
            {
                displayNames[displayNames.Count - 1] = displayNames[displayNames.Count - 1] + "'";
            }

            if (!displayNames.FirstOrDefault().StartsWith("'"))
            {
                displayNames[0] = "'" + displayNames[0];
            }

            if (!dataTypes.Last().EndsWith("'"))
            {
                dataTypes[dataTypes.Count - 1] = dataTypes[dataTypes.Count - 1] + "'";
            }

            if (!dataTypes.FirstOrDefault().StartsWith("'"))
            {
                dataTypes[0] = "'" + dataTypes[0];
            }
        }

        /// <summary>
        /// For each hidden column, deletes ,'name' or , 'name' from the definition, then drops its
        /// display name and the data type at the same position.
        /// </summary>
        private static void RemovedData(ControlProperty property, Dictionary<string, string> columnsToRemove, List<string> displayNames, List<string> dataTypes)
        {
            foreach (var keyValue in columnsToRemove)
            {
                // Keys have the form "columnName:renderGuid", so the column name is the text
                // before the first colon.
                var attributeName = keyValue.Key.Split(':').FirstOrDefault();

                var replaceCount = 1;
                // When neither pattern occurs, this empty pattern only matches empty text and
                // replaces it with empty text, so the definition is unchanged.
                var regex = new Regex(string.Empty);

                if (property.Definition.Contains(",'" + attributeName + "'"))
                {
                    replaceCount = Regex.Matches(property.Definition, Regex.Escape(",'" + attributeName + "'")).Count;
                    regex = new Regex(Regex.Escape(",'" + attributeName + "'"));
                }

                // If both spellings occur, the spaced form wins because it is checked last and
                // overwrites the count and regex.
                if (property.Definition.Contains(", '" + attributeName + "'"))
                {
                    replaceCount = Regex.Matches(property.Definition, Regex.Escape(", '" + attributeName + "'")).Count;
                    regex = new Regex(Regex.Escape(", '" + attributeName + "'"));
                }

                // The count removes matches left to right: one match removes it, but three matches
                // give a count of 2, so the last occurrence stays.
                property.Definition = regex.Replace(property.Definition, string.Empty, replaceCount > 1 ? replaceCount - 1 : replaceCount);

                var newKey = keyValue.Value + "'";
                var newKeyStart = "'" + keyValue.Value;
                // The display name is looked up bare, then with a trailing quote, then with a
                // leading quote; the first form found gives the index.
                if (displayNames.Contains(keyValue.Value) || displayNames.Contains(newKey) || displayNames.Contains(newKeyStart))
                {
                    int index = displayNames.Contains(keyValue.Value) ? displayNames.IndexOf(keyValue.Value) :
                        displayNames.Contains(newKey) ? displayNames.IndexOf(newKey) : displayNames.IndexOf(newKeyStart);
                    displayNames.RemoveAt(index);
                    // The data type at the same index is removed only if that index exists, which
                    // keeps the two lists aligned by position.
                    if (index <= dataTypes.Count - 1)
                    {
                        dataTypes.RemoveAt(index);
                    }
                }
            }
        }

      private List<string> SplitDataPropertyDefinition(ControlProperty property, string key, string dataTypesSeparator)
      {
        // Every null is quoted before splitting so null entries split like quoted ones; a null
        // MetaValue would throw here.
        return property.ParameterValues[key].ParameterDefinition.MetaValue.Replace("null", "'null'").Split(new string[] { dataTypesSeparator }, StringSplitOptions.None).ToList();
      }

        /// <summary>
        /// Gets the columns to remove.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="listTotalDisplayNames">Receives the display name of every column.</param>
        /// <param name="listTotalDataTypes">Receives the data type of every column.</param>
        /// <returns></returns>
        private static Dictionary<string, string> GetColumnsToRemove(RenderControl control, List<string> listTotalDisplayNames, List<string> listTotalDataTypes)
        {
            // Only direct children of a container are examined; any other control yields an empty
            // map and leaves both lists empty.
            var columsToRemove = new Dictionary<string, string>();

            if (control is ContainerControl)
            {
                foreach (RenderControl childControl in ((ContainerControl)control).ChildControls)
                {
                    var propertyName = childControl.Properties.FirstOrDefault(property => property.Name == "xpath-column");
                    // Visibility comes from a columnVisible property or from any property whose
                    // definition is columnHidden; a column with neither is never removed.
                    var propertyVisible = childControl.Properties.FirstOrDefault(property => (property.Name == "columnVisible") || (property.Definition == "columnHidden"));
                    var displayName = childControl.Properties.FirstOrDefault(property => property.Name == "displayName");
                    var dataType = childControl.Properties.FirstOrDefault(property => property.Name == "dataType");

                    if (null != propertyVisible)
                    {
                        // A column is hidden when the value is the text columnHidden or a false
                        // bool; any other value must be a bool, or the cast throws
                        // InvalidCastException.
                        if (propertyVisible.Value.ToString() == "columnHidden" || !(bool)propertyVisible.Value)
                        {
                            // The column:guid key check skips duplicates, so each child adds at
                            // most one entry.
                            if (!columsToRemove.ContainsKey(propertyName.Value.ToString() + ":" + childControl.GuidRender.ToString()))
                            {
                                var strColumName = propertyName.Value.ToString();
                                strColumName = FixColumnNameForColumnCompoControl(childControl, strColumName);

                                // The quotes around 'displayName' are backslash-escaped so the
                                // stored value matches the entries added to the total list below.
                                columsToRemove.Add(strColumName + ":" + childControl.GuidRender.ToString(), displayName.Definition.Replace("'displayName'", "\\'displayName\\'"));
                            }
                        }
                    }

                    // Every child, hidden or not, is added to both lists in child order; a child
                    // without displayName, dataType or xpath-column properties throws a
                    // NullReferenceException.
                    listTotalDisplayNames.Add(displayName.Definition.Replace("'displayName'", "\\'displayName\\'"));
                    listTotalDataTypes.Add(dataType.Value.ToString());
                }
            }
            return columsToRemove;
        }

        private static string FixColumnNameForColumnCompoControl(RenderControl childControl, string strColumName)
        {
            // Only column completion controls whose column expression contains columns(localize(
            // get their single quotes escaped with backslashes.
            if (childControl.RenderType == RenderType.Columncompletion && strColumName.Contains("columns(localize("))
            {
                strColumName = strColumName.Replace("'", "\\'");
            }
            return strColumName;
        }

        /// <summary>
        /// Return the xpath value from the parent to the control given
        /// </summary>
        /// <param name="control">Render control</param>
        /// <returns>Container xpath</returns>
        private static string GetContainerXpath(BasicControl control)
        {
            log.LogParameters("GetContainerXpath", control);

            BasicControl parent = control.ParentControl;

            string retXpath = null;
            // Walks up the parent chain and stops at the first ancestor with a non-null xpath; the
            // result is null if no ancestor has one, and the control's own xpath is never read.
            while (parent != null)
            {
                // The property value is cast to XPathPropertyValue and then converted to string.
                retXpath = (string)(XPathPropertyValue)parent.GetPropertyValue("xpath");
                if (retXpath != null)
                {
                    break;
                }

                parent = parent.ParentControl;
            }

            return retXpath;
        }

        #endregion
    }
}
