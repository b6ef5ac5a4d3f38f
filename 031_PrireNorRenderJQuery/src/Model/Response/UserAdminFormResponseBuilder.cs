/*
 * Builds the user administration form for an entity. The entity GUID comes from the entity scope
 * context and is used to create an admin scope and the response context. The form is loaded
 * through a user-form metadata strategy, cached by entity, view option and editability, and every
 * control is run through a processor. Save and Cancel buttons are then added, or only Cancel for
 * view-only users. Build order matters: BuildResponseInfo must precede BuidScope, which writes the
 * response context and sets the scope and GUID that BuildForm uses.
 */
using System;
using System.Collections.Generic;
using PrireNor.Authentication.Service;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Web.Interfaces.Render;
using PrireNor.WFES;
using Prirenor.Injection;
using Prirenor.UtilCommon.JSON;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response
{
    public class UserAdminFormResponseBuilder : AbstractResponseBuilder
    {
        IScopeable _scope;
        Guid _entityGuid;
        /// <summary>
        /// Starts true; GetUserAdminForm may clear it, and BuildDefaultButtons reads it afterwards,
        /// so the form must be fetched before the buttons are built.
        /// </summary>
        bool _editableForms = true;
        /// <summary>
        /// Log for current class
        /// </summary>
        private static RenderTrace _log = new RenderTrace(typeof(UserAdminFormResponseBuilder));

        public UserAdminFormResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        { }

        /// <summary>
        /// Builds the whole response
        /// </summary>
        public override void Build()
        {
            //Build form
            BuildResponseInfo();
            // Must run before BuildForm, which needs _scope and _entityGuid, and after
            // BuildResponseInfo, whose ResponseContext it sets.
            BuidScope();
            BuildForm();
        }

        /// <summary>
        /// Makes the form
        /// </summary>
        private void BuildForm()
        {
            _log.LogParameters("BuildForm");
            ContainerControl container = GetUserAdminForm();
            if (container != null)
            {
                ((ResponseInfo)ResponseInfo).Container = container;
                // Buttons are built after GetUserAdminForm has settled _editableForms.
                BuildDefaultButtons(container);
            }
        }

        /// <summary>
        /// Builds the ResponseInfo object
        /// </summary>
        private void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");
            this.ResponseInfo = new ResponseInfo();
        }

        /// <summary>
        /// Creates the scope for this form
        /// </summary>
        private void BuidScope()
        {
            // The request must carry an EntityScopeContext; any other scope context makes these
            // casts throw InvalidCastException.
            _entityGuid = ((EntityScopeContext)RequestInfo.RequestContext.CurrentScopeContext).GuidEntity;
            _scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.createAdminScope(_entityGuid, null);
            EntityResponseContext responseContext = new EntityResponseContext();
            responseContext.IdEntity = ((EntityScopeContext)RequestInfo.RequestContext.CurrentScopeContext).IdEntity;
            responseContext.Scope = _scope;
            // The surrogate key is converted with Convert.ToInt32, which throws if the value
            // cannot be read as a number.
            responseContext.SurrogateKeyValue = Convert.ToInt32(((EntityScopeContext)RequestInfo.RequestContext.CurrentScopeContext).SurrogateKey);
            responseContext.ScopeContext = RequestInfo.RequestContext.CurrentScopeContext;
            ResponseInfo.ResponseContext = responseContext;
        }

        /// <summary>
        /// Adds the default form buttons: Save and Cancel
        /// </summary>
        /// <param name="form"></param>
        private void BuildDefaultButtons(ContainerControl form)
        {
            _log.LogParameters("BuildDefaultButtons");
            List<ButtonType> buttons;
            // View-only users get Cancel alone; everyone else gets Save and Cancel.
            if (!_editableForms)
            {
                buttons = new List<ButtonType>()
                {
                    ButtonType.CANCEL
                };
            }
            else
            {
                buttons = new List<ButtonType>()
                {
                    ButtonType.SAVE,
                    ButtonType.CANCEL
                };
            }

            if (buttons.Count > 0)
            {
                // The processor uses the admin scope and no work item.
                RenderProcessor processor = new RenderProcessor(_scope, null, RequestInfo.Credential);

                //Apply processor
                foreach (PrireNor.Render.JQuery.Model.Controls.ButtonType buttonType in buttons)
                {
                    RenderControl control = ComplexPropertyValueAssembler.GetDefaultButton(buttonType);
                    // The processor result is ignored, so both buttons are always added.
                    processor.Process(control, string.Empty, string.Empty);
                    form.Buttons.Add(control);
                }
            }
        }

        /// <summary>
        /// Processes a control
        /// </summary>
        /// <param name="processor"></param>
        /// <param name="control"></param>
        private void ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath, string metadataXPathContext)
        {
            _log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);
            // Unlike the base form walk, this walk never prunes anything: the result is ignored,
            // every child stays, and validations are not moved up.
            processor.Process(control, baseXPathContext, innerFormXPath);
            if (control is ContainerControl)
            {
                ContainerControl container = control as ContainerControl;
                // Check the xpath for Metadata containers, Using the metada path
                if (container.XmlDefinition.MetaValue != null)
                {
                    // A meta xpath extends only innerFormXPath; metadataXPathContext is passed
                    // down unchanged.
                    JSONObject meta = new JSONObject(container.XmlDefinition.MetaValue);
                    if (meta.has("xpath"))
                    {
                        string xpath = meta.get("xpath").ToString();
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, xpath);
                    }
                }

                //Grid columns should have the RelatedEntityXpath instead
                //of xpath. They are actually ContainerControl objects
                if (container.RenderType == Prirenor.BusinessEntities.Forms.RenderType.GridColumn)
                {
                    // A grid column replaces the inner path with its grid xpath instead of
                    // clearing it.
                    innerFormXPath = GetGridXpath(control);
                }

                foreach (BasicControl childControl in container.ChildControls)
                {
                    ProcessControl(processor, childControl, baseXPathContext, innerFormXPath, metadataXPathContext);
                }

                if (container is SearchForm)
                {
                    // A SearchForm's Results are processed with the same paths as its regular
                    // children.
                    foreach (BasicControl childControl in ((SearchForm)container).Results)
                    {
                        ProcessControl(processor, childControl, baseXPathContext, innerFormXPath, metadataXPathContext);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the form for user administration
        /// </summary>
        /// <returns></returns>
        private ContainerControl GetUserAdminForm()
        {
            _log.LogParameters("GetUserAdminForm");

            string xpathContext = RequestInfo.XPathContext;
            // The h_optionform context value selects which view the user-form strategy builds, and
            // it is also part of the cache key.
            string optionView = RequestInfo.RequestContext.ContextValues["h_optionform"].ToString();

            // Check if the current user is administrator
            if (!RequestInfo.Credential.IsInRole("BAAdministrator") && RequestInfo.Credential.IsInRole("BAAdmonViewer") && RequestInfo.Credential.UserId > 0)
            {
                // A user is view-only when they lack BAAdministrator, hold BAAdmonViewer, and have
                // a positive UserId; an administrator stays editable even if they also hold the
                // viewer role.
                _editableForms = false;
            }
            // Editability is part of the key, so editable and read-only variants are cached
            // separately; for example, view option "1" for a view-only user gives the entity GUID
            // followed by "-1-False".
            string cacheId = string.Format("{0}-{1}-{2}", _entityGuid.ToString(), optionView, _editableForms);

            MetadataService metadataService = new MetadataService(new PrireNor.Render.JQuery.Metadata.MetadataStrategyUserForm(_entityGuid, _editableForms, optionView, (ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentAuthenticationType())));
            // The returned container is the form root and is processed whole below.
            ContainerControl mainContainer = metadataService.GetForm("RUAF", cacheId); //The first control is the form
            RenderProcessor processor = new RenderProcessor(_scope, null, RequestInfo.Credential);
            // The request's XPath context is the base path, and the inner path starts empty.
            ProcessControl(processor, mainContainer, xpathContext, string.Empty, string.Empty);
            return mainContainer;
        }
    }
}
