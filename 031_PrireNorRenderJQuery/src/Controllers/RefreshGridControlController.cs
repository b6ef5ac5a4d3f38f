/*
 * Prepares the context values for redrawing one grid cell. From the grid found by the h_idrender
 * id it adds the grid's xpath string, its data property and its container xpath; from the child
 * column whose GuidRender equals h_guidcolumn it adds that column's xpath plus resolved editable
 * and visible flags as strings. Saved parameter state is then copied in for names not yet present.
 * A missing page cache stops the request with BaseException.
 */
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.Controllers
{
    /// <summary>
    /// This class refresh a Grid Control
    /// </summary>
    internal class RefreshGridControlController : Controller
    {
        #region For Tracing

        private static RenderTrace log = new RenderTrace(typeof(RefreshControlController));

        #endregion

        #region Constructors

        public RefreshGridControlController(CCredential credential) : base(credential)
        {
        }

        #endregion

        #region Overide methods

        protected override void PostProcessValues(Actions action, PrireNorRenderContext renderContext, Dictionary<string, object> contextValues, List<IValueTO> data, PageCache pageCache)
        {
            log.LogParameters("PostProcessValues", action, renderContext, contextValues, data);

            //Complete Values
            if (pageCache == null)
            {
                throw new BaseException("Invalid Page Cache");
            }

            var renderizationId = System.Convert.ToString(contextValues["h_idrender"]);

            var renderizationColumnId = "h_guidcolumn";

            var gridControl = pageCache.GetControlById(renderizationId) as ContainerControl;

            // find the grid name and add to contextValues.
            var gridXpath = gridControl.GetPropertyValue("xpath") as XPathPropertyValue;
            // The grid xpath is stored as the plain XPath string, while columnXpath below is
            // stored as the raw property value.
            contextValues.Add("gridXpath",gridXpath.XPath);

            //Get Data property
            ControlProperty propertyData = gridControl.GetControlProperty("data");
            // The whole ControlProperty is passed on, not just its value.
            contextValues.Add("propertyData", propertyData);

            //find the column and find the xpath
            foreach (var column in gridControl.ChildControls)
            {
                // find the column renderizationId in the grid childControls
                if (((RenderControl)column).GuidRender.Equals(contextValues[renderizationColumnId].ToString()))
                {
                    // Every child is cast to RenderControl for the comparison. Keys are added with
                    // Add, so only one column may match; a second match would throw
                    // ArgumentException for the duplicate key. If none matches, the three column
                    // keys are absent.
                    var columnXpath = column.GetPropertyValue("xpath");
                    contextValues.Add("columnXpath", columnXpath);

                    // find the celleditable value from the renderizationId
                    var editable = "true";
                    // Editable resolves in three steps: no celleditable property keeps true; a
                    // Definition other than true, e.g. false, is used as it stands; a Definition
                    // of true defers to the editable property's value as text, keeping true when
                    // that property or its value is missing.
                    var cellEditableProperty = column.GetControlProperty("celleditable");

                    if (cellEditableProperty != null)
                    {
                        if (cellEditableProperty.Definition != "true")
                        {
                            editable = cellEditableProperty.Definition;
                        }
                        else
                        {
                            var editableProperty = column.GetControlProperty("editable");
                            editable = editableProperty != null && editableProperty.Value != null ? editableProperty.Value.ToString() : editable;
                        }
                    }
                    contextValues.Add("editableProperty", editable);

                    var visible = "true";
                    // Visible follows the same three steps with cellvisible and columnVisible.
                    var cellVisibleProperty = column.GetControlProperty("cellvisible");

                    if (cellVisibleProperty != null)
                    {
                        if (cellVisibleProperty.Definition != "true")
                        {
                            visible = cellVisibleProperty.Definition;
                        }
                        else
                        {
                            var visibleProperty = column.GetControlProperty("columnVisible");
                            visible = visibleProperty != null && visibleProperty.Value != null ? visibleProperty.Value.ToString() : visible;
                        }
                    }
                    contextValues.Add("visibleProperty", visible);
                }
            }

            //Context Container XPath
            var containerxpath = string.Empty;

            // Unlike the single-control refresh, the container xpath is taken whatever the action;
            // it is an empty string when the grid has none.
            if (gridControl.AsyncXpathContainer != null)
                containerxpath = gridControl.AsyncXpathContainer;
            contextValues.Add("containerxpath", containerxpath);

            //Copy Parameter State
            if (pageCache.ParametersState != null)
            {
                foreach (ParameterState parameterInformation in pageCache.ParametersState)
                {
                    // Values already in the request win; saved state only fills missing names, and
                    // no guid-prefixed copy is added here.
                    if (!contextValues.ContainsKey(parameterInformation.Name))
                    {
                        contextValues.Add(parameterInformation.Name, parameterInformation.Value);
                    }
                }
            }
        }

        #endregion
    }
}
