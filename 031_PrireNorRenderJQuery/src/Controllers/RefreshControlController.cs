/*
 * Prepares the context values for redrawing a single control. PostProcessValues adds the control
 * found by the posted h_idrender id, its container xpath, and saved parameter values the request
 * did not already carry. Without a page cache it stops with BaseException.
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
    /// This class refresh a control obtaining the action that generate the refresh process
    /// and obtaining all information to reload the control
    /// </summary>
    internal class RefreshControlController : Controller
    {
        #region For Tracing

        private static RenderTrace log = new RenderTrace(typeof(RefreshControlController));

        #endregion

        #region Constructors

        public RefreshControlController(CCredential credential) : base(credential)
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
            var refreshControl = pageCache.GetControlById(renderizationId);
            // The control object itself is stored under ControlCall; Add throws if that key is
            // already present.
            contextValues.Add("ControlCall", refreshControl);

            //Context Container XPath

            var containerxpath = "";
            // The container xpath is used only for the REFRESH action; other actions, and controls
            // without one, get an empty string.
            if (action == Actions.REFRESH && refreshControl.AsyncXpathContainer != null)
                containerxpath = refreshControl.AsyncXpathContainer;
            contextValues.Add("containerxpath", containerxpath);

            //Copy Parameter State
            if (pageCache.ParametersState != null)
            {
                foreach (ParameterState parameterInformation in pageCache.ParametersState)
                {
                    // Keys already in contextValues win over saved state. A newly copied parameter
                    // also gets its whole ParameterState under p_<guid>_<name>, e.g. Name country
                    // with ControlGuid abc gives p_abc_country.
                    if (!contextValues.ContainsKey(parameterInformation.Name))
                    {
                        contextValues.Add(parameterInformation.Name, parameterInformation.Value);

                        var parameterInformationNameWithGuid = "p_" + parameterInformation.ControlGuid + "_" + parameterInformation.Name;
                        if (!contextValues.ContainsKey(parameterInformationNameWithGuid))
                        {
                            contextValues.Add(parameterInformationNameWithGuid, parameterInformation);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
