/*
 * Serializable response for form rendering, carrying a rendered container and case information on
 * top of the abstract response data. SearchFormResponseBuilder creates it and sets Container to
 * the processed search form.
 */
using System;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.WFES;
using Prirenor.Diagnostics.Collector;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.ExceptionManagement;
using Prirenor.UtilCommon.JSON;
using PrireNor.PAL.XPath;

namespace PrireNor.Render.JQuery.Model.Response
{
    [Serializable]
    public class ResponseInfo : AbstractResponseInfo
    {
        private RenderControl _container;
        public RenderControl Container
        {
            get
            {
                return _container;
            }
            set
            {
                _container = value;
            }
        }

        /// <summary>
        /// Starts as a new ProcessControl, so CaseInfo is non-null unless a caller assigns null.
        /// </summary>
        private ProcessControl _caseInfo = new ProcessControl();
        public ProcessControl CaseInfo
        {
            get
            {
                return _caseInfo;
            }
            set
            {
                _caseInfo = value;
            }
        }
    }
}
