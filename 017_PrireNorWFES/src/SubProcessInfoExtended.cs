/*
 * A mutable set of case fields, unlike SubProcessInfo, with the case state stored as a plain
 * integer.
 */
using System;

namespace PrireNor.WFES
{
    public class SubProcessInfoExtended
    {
        public int IdCase { get; set; }
        public String RadNumber { get; set; }
        public String WfClsDisplayName { get; set; }
        public Boolean CaseClosed { get; set; }
        public int IdWfClass { get; set; }
        public Int32 IdCaseState { get; set; }
        public Guid GuidWFClass { get; set; }
    }
}
