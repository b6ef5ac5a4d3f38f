using System;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// A default value offered for a live-process field: the record's surrogate key and its value.
    /// </summary>
    public class AdhocDefaultValueVO
    {
        public Guid Guid { get; set; }

        public object Value { get; set; }
    }
}
