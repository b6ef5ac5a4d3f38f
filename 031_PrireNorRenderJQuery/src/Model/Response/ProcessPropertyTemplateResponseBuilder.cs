/*
 * Answers a property-template request by looking up one FileUploadRecord in the current scope and
 * returning its file name and data. The constructor resolves that scope once. A non-case scope
 * context uses its current scope, while a case scope loads the process and uses either the case
 * scope or the work item's scope. Build creates a ResponseValueInfo, attaches the request's
 * "value" control property, and then sets the value. The order matters because BuildContext and
 * BuildValue both cast the ResponseInfo that BuildResponseInfo creates.
 */
using System;
using System.Collections;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using PrireNor.Render.JQuery.Model.Response.Ajax;

namespace PrireNor.Render.JQuery.Model.Response
{
    internal class ProcessPropertyTemplateResponseBuilder : AjaxResponseBuilder
    {
        private ControlProperty _controlProperty;
        private IScopeable _scope;
        private readonly PropertyTemplateRequestInfo _info;


        public ProcessPropertyTemplateResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        {
            // This cast requires the request to be a PropertyTemplateRequestInfo.
            _info = (PropertyTemplateRequestInfo)RequestInfo;

            ScopeContext innerScopeContext = (ScopeContext)requestInfo.RequestContext.CurrentScopeContext;

            CaseScopeContext innerScopeContextAsCaseScope = innerScopeContext as CaseScopeContext;
            if (innerScopeContextAsCaseScope == null)
            {
                _scope = innerScopeContext.CurrentScope;
            }
            else
            {
                CWorkItem workitem = null;

                if (innerScopeContextAsCaseScope.Workitem != null)
                {
                    workitem = innerScopeContextAsCaseScope.Workitem;
                }

                CProcess process = CProcessManager.getProcessInstance(requestInfo.Credential, innerScopeContextAsCaseScope.Process.Id);

                // A work item gets its own scope through ScopeableFactory; without one, the
                // process's case scope is used.
                _scope = workitem == null ? process.caseScope : ScopeableFactory.GetScopeable(process, workitem);
            }
        }

        public override void Build()
        {
            BuildResponseInfo();
            BuildContext();
            BuildValue();
        }

        protected override void BuildResponseInfo()
        {
            ResponseInfo = new ResponseValueInfo();
        }

        protected override void BuildContext()
        {
            if (_info.ControlProperty != null)
            {
                _controlProperty = _info.ControlProperty.GetControlProperty("value");
                ((ResponseValueInfo)ResponseInfo).ControlProperty = _controlProperty;
            }
        }

        protected override void BuildValue()
        {
            // Example: Xpath "docs" with FileId 12 gives "docs[id=12]"; with XpathActions "act" it
            // gives "act.docs[id=12]".
            string xpath = _info.XpathActions == null
                               ? String.Format("{0}[id={1}]", _info.Xpath, _info.FileId)
                               : String.Format("{0}.{1}[id={2}]", _info.XpathActions, _info.Xpath,
                                               _info.FileId);

            FileUploadRecord value = _scope.getXPath(xpath) as FileUploadRecord;

            var valueResult = new ArrayList();
            var row = new ArrayList();
            // A missing or non-file record still yields one empty row, so the response always
            // holds exactly one row.
            if (value != null)
            {
                row.Add(value.fileName);
                row.Add(value.getData());
            }

            valueResult.Add(row);

            ((ResponseValueInfo)ResponseInfo).Value = valueResult;
        }
    }
}
