/*
 * Builds the response for a query form. Build creates a fresh ResponseInfo, then loads the form
 * metadata for the requested form id and opens a scope for the form's entity. It runs the form
 * through a RenderProcessor and appends default SAVE and NEXT buttons. GetQueryForm stores the
 * scope on the request's current scope context, and BuildDefaultButtons reads it back from there,
 * so the buttons are processed against the same scope as the form. All control processing goes
 * through one ProcessControlLogic per builder.
 */
using PrireNor.Defs.Validations;
using PrireNor.EntityManager;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Services;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.Util.ExceptionManagement;
using PrireNor.Web.Interfaces.Forms;
using PrireNor.Web.Interfaces.Render;
using PrireNor.WFES;
using Prirenor.BusinessEntities;
using Prirenor.DataServices;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Interfaces;
using Prirenor.MD.Services;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon.JSON;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Hosting;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response
{
    public class QueryFormResponseBuilder : AbstractResponseBuilder
    {
        private static readonly RenderTrace _log = new RenderTrace(typeof(QueryFormResponseBuilder));
        private CEntity _entity;
        private IScopeable _scope;
        private readonly ProcessControlLogic _processControlLogic;

        #region Context and Controls Properties

        protected CEntity Entity
        {
            get { return _entity; }
        }
        #endregion Context and Controls Properties

        private readonly PerformanceLogger _performanceLogger = new PerformanceLogger();

        public QueryFormResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        {
            // Created once, so the form and every default button are processed by the same
            // instance.
            _processControlLogic = new ProcessControlLogic(requestInfo, null, false);
        }

        public override void Build()
        {
            using (new BATime("BuildForm"))
            {
                // Must run first, because GetQueryForm writes the scope context into
                // ResponseInfo.ResponseContext and BuildForm stores the container on this new
                // ResponseInfo.
                BuildResponseInfo();
                BuildForm();
                RenderControl container = ((ResponseInfo)ResponseInfo).Container;

                // The type test also fails on null, so if BuildForm set no container, no buttons
                // are added.
                if (container is ContainerControl)
                {
                    BuildDefaultButtons(container as ContainerControl);
                }

                BuildResponseContext();
            }
        }

        private void BuildForm()
        {
            _log.LogParameters("BuildForm");
            ContainerControl container = GetQueryForm();

            if (container != null)
            {
                ((ResponseInfo)ResponseInfo).Container = container;
            }
        }

        private void BuildResponseContext()
        {
            _log.LogParameters("BuildResponseContext");
        }

        protected void BuildDefaultButtons(ContainerControl form)
        {
            // List order is append order: SAVE, then NEXT.
            var types = new List<ButtonType>();
            types.Add(ButtonType.SAVE);
            types.Add(ButtonType.NEXT);

            // Reads the scope that GetQueryForm stored on the request, so this must run after
            // BuildForm. Unlike the form's processor, it gets no stored query form.
            var processor = new RenderProcessor(RequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, RequestInfo.Credential);
            foreach (var type in types)
            {
                var button = ComplexPropertyValueAssembler.GetDefaultButton(type);
                ProcessControl(processor, button, "", "");
                form.Buttons.Add(button);
            }
        }

        private void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");
            ResponseInfo = new ResponseInfo();
        }

        private ContainerControl GetQueryForm()
        {
            _log.LogParameters("GetQueryForm");

            // The upper-cased id is used both for the Guid of the query-form strategy and as the
            // key passed to GetForm. A non-GUID id makes the Guid constructor throw
            // FormatException.
            MetadataService service = new MetadataService(new MetadataStrategyQueryForm(new Guid(RequestInfo.IdFormRequested.ToUpper())));
            ContainerControl form = service.GetForm("RJQF", RequestInfo.IdFormRequested.ToUpper(), true);

            IXPathable scope = null;
            // For "entity" requests, a replicated entity gets a metadata scope and any other
            // entity gets a checkpointed admin scope. Every other context type gets a metadata
            // scope.
            if (RequestInfo.RequestContext.ContextValues["h_contexttype"].ToString() == "entity")
            {
                if (CEntityManager.GetEntity(Guid.Parse(form.XmlDefinition.Entity)).Replicated)
                {
                    scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.createMetadataScope(Guid.Parse(form.XmlDefinition.Entity));
                }
                else
                {
                    scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.createAdminScope(Guid.Parse(form.XmlDefinition.Entity), null);
                    ((IScopeable)scope).checkPoint();
                }
            }
            else
            {
                scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.createMetadataScope(Guid.Parse(form.XmlDefinition.Entity));
            }

            // Published here so that BuildDefaultButtons processes its buttons in the same scope.
            RequestInfo.RequestContext.CurrentScopeContext.CurrentScope = (IScopeable)scope;

            // The response gets its own scope context, holding the same scope and the form's
            // entity Guid.
            var scopeContextFormEntity = new MetadataScopeContext();
            scopeContextFormEntity.CurrentScope = RequestInfo.RequestContext.CurrentScopeContext.CurrentScope;
            scopeContextFormEntity.GuidEntity = Guid.Parse(form.XmlDefinition.Entity);
            ResponseInfo.ResponseContext.ScopeContext = scopeContextFormEntity;

            RenderProcessor processor;
            // Only a QueryFormRequestInfo supplies a StoredQueryForm to the processor.
            if (RequestInfo is QueryFormRequestInfo queryFormInfo)
            {

                processor = new RenderProcessor(scope, null, RequestInfo.Credential, queryFormInfo.StoredQueryForm);
            }
            else {
                processor = new RenderProcessor(scope, null, RequestInfo.Credential);
            }

            ProcessControl(processor, form, "", "");

            return form;
        }

        /// <summary>
        /// Used both for the form and for each default button. It traces the call, then forwards to
        /// the shared ProcessControlLogic.
        /// </summary>
        public void ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath)
        {
            _log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);
            _processControlLogic.ProcessControl(processor, control, baseXPathContext, innerFormXPath);
        }
    }
}
