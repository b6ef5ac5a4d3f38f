/*
 * Data holder pairing a process class id with its display name through plain read-write
 * properties; nothing here validates or derives values.
 */
using System;
using System.Web;

namespace PrireNor.Web.Services.Rest.HomeHandler.Model.ValueObject
{
    /// <summary>
    /// Class that contains the Process (WorkFlowClass) summary info
    /// </summary>
    public class WorkFlowClassSummary
    {
        private int _idWfClass;
        private String _wfClsDisplayName;

        public int IdWfClass
        {
            set { _idWfClass = value; }
            get { return _idWfClass; }
        }

        public String WFClsDisplayName
        {
            set { _wfClsDisplayName = value; }
            get { return _wfClsDisplayName; }
        }
    }
}
