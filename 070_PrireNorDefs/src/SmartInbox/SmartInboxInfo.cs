/*
 * Plain property bags with no behavior that describe how a smart inbox is shown. SmartInboxInfo
 * holds column lists keyed by Guid, sort pairs and a list of FilterParameter entries, and each
 * FilterParameter can carry a ParameterMetadata. No collection or nested object is created by
 * default, so any of them stays null until it is assigned.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs.Settings;
using PrireNor.Defs.SmartInbox;

namespace PrireNor.Defs.SmartInbox
{
    public class SmartInboxInfo
    {
        /// <summary>
        /// Each column carries its own Order value, and nothing in these classes keeps the list
        /// sorted by it.
        /// </summary>
        public Dictionary<Guid, List<SmartInboxColumn>> CustomizedColumns { get; set; }
        public List<Tuple<string, int>> SortInfo { get; set; }
        public List<FilterParameter> Filter { get; set; }
        public bool UseDefaultColumns { get; set; }
        public bool AllowMergeColumns { get; set; }
    }

    public class SmartInboxColumn
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsSortColumn { get; set; }
        public bool IsSortAscending { get; set; }
        public bool IsMixedColumn { get; set; }
        public bool IsEntity { get; set; }
        public Guid? EntityGuid { get; set; }
        public int Order { get; set; }
        public bool IsDefaultColumn { get; set; }
    }

    public class FilterParameter
    {
        /// <summary>
        /// The values are untyped objects, so readers must cast each one to the type they expect.
        /// </summary>
        public List<object> Value { get; set; }
        public string SearchType { get; set; }
        public int? RootEntityId { get; set; }
        public bool IsRangeValue { get; set; }
        public Tuple<string, string> RangeValue { get; set; }
        public bool IsAuxiliar { get; set; }
        public string Field { get; set; }
        public bool IsLiveFilter { get; set; }
        public bool IsMixedColumn { get; set; }
        public bool UseDisplayAttribAsFilter { get; set; }
        public ParameterMetadata Metadata { get; set; }
        public bool IsCompositeFilter { get; set; }
    }

    public class ParameterMetadata
    {
        public string Xpath { get; set; }
        public int? AttributeId { get; set; }
        public int AttributeType { get; set; }
        public bool IsInternalColumn { get; set; }
    }
}
