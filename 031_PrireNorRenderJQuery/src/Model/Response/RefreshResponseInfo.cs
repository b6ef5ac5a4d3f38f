/*
 * Serializable refresh response holding a render container and case info; CaseInfo starts as a new
 * ProcessControl, so it is non-null unless explicitly set to null.
 */
using System;
using PrireNor.Render.JQuery.Model.Controls;

namespace PrireNor.Render.JQuery.Model.Response
{
    [Serializable]
    public class RefreshResponseInfo : AbstractResponseInfo
    {
        private RenderControl _container;
        private ProcessControl _caseInfo = new ProcessControl();

        public RenderControl Container
        {
            get { return _container; }
            set { _container = value; }
        }

        public ProcessControl CaseInfo
        {
            get { return _caseInfo; }
            set { _caseInfo = value; }
        }
    }
}
