/*
 * Holds GetAllInformation's result: a flat list of rows, each naming one script rule on one task
 * event of one process, with the case it came from.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Rules.DynamicTracer.Services.Model
{
    public class DynamicTracerAllInformationVO
    {
        public List<DynamicTracerRows> Rows { get; set; }
    }

    public class DynamicTracerRows
    {

        public string DisplayNameProcess { get; set; }

        public Guid GuidProcess { get; set; }

        public string DisplayNameTask { get; set; }

        public Guid GuidTask { get; set; }

        public string Event { get; set; }

        public string DisplayNameRule { get; set; }

        public Guid GuidRule { get; set; }
        /// <summary>
        /// Id of the case whose radNumber produced this row.
        /// </summary>
        public int IdCase { get; set; }
    }
}
