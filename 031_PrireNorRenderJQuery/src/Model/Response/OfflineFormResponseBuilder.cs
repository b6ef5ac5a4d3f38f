/*
 * Builds the response for an offline form request by creating a fresh ResponseInfo, loading the
 * form definition for the requested id, and storing the resulting container in it. Every control
 * in the form is run through a RenderProcessor by the recursive ProcessControl, which works out
 * the inner-form XPath each child should use. After the form is stored, a SAVE and a NEXT button
 * are processed the same way and added. BuildResponseInfo must run before BuildForm, because
 * BuildForm writes the container into the ResponseInfo it creates.
 */
using System.Collections.Generic;

using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Util;
using PrireNor.Defs;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.processor;
using Prirenor.Injection;
using PrireNor.EntityManager;
using PrireNor.Cache;
using PrireNor.PAL;
using PrireNor.WFES;
using PrireNor.Web.Interfaces.Render;
using PrireNor.PAL.XPath;
using Prirenor.Injection;
using Prirenor.Metadata;
using Prirenor.Trace;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Defs;
using Prirenor.Interfaces;
using Prirenor.MD.BusinessEntities;
using Prirenor.Diagnostics.Collector;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.JQuery.Model.Response
{
    public class OfflineFormResponseBuilder : AbstractResponseBuilder
    {
        private static RenderTrace _log = new RenderTrace(typeof(OfflineFormResponseBuilder));

		private CEntity _entity;
		protected CEntity Entity
        {
            get { return _entity; }
        }

        /// <summary>
        /// Scope for getting information
        /// </summary>
        private PrireNor.PAL.IScopeable _scope;

        #region Attributes for Performance Logging
        private PerformanceLogger _performanceLogger = new PerformanceLogger();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public OfflineFormResponseBuilder(RequestInfo requestInfo) : base(requestInfo)
        {            
        }
        #endregion

        /// <summary>
        /// Main method to build the response builder
        /// </summary>
        public override void Build()
        {
            using (var ba = new BATime("BuildForm"))
            {
                // Build Response Builder
                BuildResponseInfo();

                // Build the Form
                BuildForm();

                // Add buttons to the form
                var container = ((ResponseInfo)ResponseInfo).Container;
                // A null form fails this type test, so when no form was found the response gets no
                // default buttons.
                if (container is ContainerControl)
                {
                    BuildDefaultButtons((container as ContainerControl));
                }

                // Build Response context
                BuildResponseContext();
            }
        }

        /// <summary>
        /// Build the form for this response
        /// </summary>
        private void BuildForm()
        {
            _log.LogParameters("BuildForm");

            var container = GetOfflineForm();

            // On a null form the new ResponseInfo keeps its default container instead of being
            // given null explicitly.
            if (container != null)
            {
                ((ResponseInfo)ResponseInfo).Container = container;
            }
        }

        private void BuildResponseContext()
        {
            _log.LogParameters("BuildResponseContext");
        }

        /// <summary>
        /// Adds the buttons to the request to save or cancel
        /// </summary>
        /// <param name="form"></param>
        protected void BuildDefaultButtons(ContainerControl form)
        {
            // The list order fixes the button order on the form: SAVE first, then NEXT.
            List<ButtonType> buttonTypes = new List<ButtonType>();

            buttonTypes.Add(ButtonType.SAVE);
            buttonTypes.Add(ButtonType.NEXT);

            RenderProcessor processor = new RenderProcessor((IXPathable)RequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, RequestInfo.Credential);
            foreach (var buttonType in buttonTypes)
            {
                var button = ComplexPropertyValueAssembler.GetDefaultButton(buttonType);
                // Each button goes through the same processing as a top-level form control, with
                // empty XPath contexts, before being attached.
                ProcessControl(processor, button, "",  "", "");
                form.Buttons.Add(button);
            }

        }


        /// <summary>
        /// Builds the response info. Determines the type of view
        /// </summary>
        private void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");
            // Replaces any earlier ResponseInfo, so every Build starts from an empty response.
            this.ResponseInfo = new ResponseInfo(); 
        }

        /// <summary>
        /// Gets the offline form requested
        /// </summary>
        /// <returns>Main container from the metadata</returns>
        private ContainerControl GetOfflineForm()
        {
            _log.LogParameters("GetOfflineForm");
            var processor = new RenderProcessor((IXPathable)RequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, RequestInfo.Credential);
            // The requested id is upper-cased both for the Guid and for the form lookup; the Guid
            // constructor throws if the id is not in a GUID format.
            var service = new MetadataService(new MetadataStrategyOfflineForm(new System.Guid(RequestInfo.IdFormRequested.ToUpper())));

            // Get Form
            var container = service.GetForm("RJQF", RequestInfo.IdFormRequested.ToUpper(), true, null);
            // Processing starts at the root with empty XPath contexts, and ProcessControl builds
            // up the inner-form path as it descends.
            ProcessControl(processor, container, "", "", "");            
            return container;
        }

        /// <summary>
        /// Main method to process each control with a control processor. If control is a container it iterate children controls
        /// </summary>
        /// <param name="processor">ControlProcessor to proccess with the control</param>
        /// <param name="control">Control to process</param>
        public void ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath, string metadataXPathContext)
        {
            // metadataXPathContext is never changed here and is handed unchanged to every
            // descendant.
            _log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);
            
            //Process control itself
            processor.Process(control, baseXPathContext, innerFormXPath);

            // The tree is walked depth first, and a parent is always processed before its
            // children.
            if (control is ContainerControl)
            {
                var container = control as ContainerControl;
                //Prepare the innerformXpath
                if (container.XmlDefinition.MetaValue != null)
                {
                    // innerFormXPath is a by-value parameter, so extending it here affects only
                    // this container's descendants, not its siblings.
                    JSONObject metaValue = new JSONObject(container.XmlDefinition.MetaValue);
                    if (metaValue.has("xpath")) {
                        string xpath = metaValue.get("xpath").ToString();
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, xpath);
                    }
                }

                // For grids the path is replaced rather than extended, which overrides any xpath
                // taken from the meta value just above.
                if (container.RenderType == RenderType.GRID) {
                    innerFormXPath = GetGridXpath(control);
                }

                //Process its children
                foreach (BasicControl child in container.ChildControls)
                {
                    ProcessControl(processor, child, baseXPathContext, innerFormXPath, metadataXPathContext);
                }

                // Search form results are processed after the ordinary children, using the same
                // inner-form XPath.
                if( container is SearchForm)
                {
                    foreach (BasicControl child in ((SearchForm)container).Results)
                    {
                        ProcessControl(processor, child, baseXPathContext, innerFormXPath, metadataXPathContext);
                    }
                }
            }
        }
    }
}
