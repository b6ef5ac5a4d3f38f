/*
 * Plain data shapes for querying live cases. CasesRequest carries paging and optional filters,
 * every one of them settable by callers. The result types use internal setters, so only this
 * assembly fills them, and callers read them.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    public class CasesRequest
    {
        /// <summary>
        /// The group identifier is the one filter that is not nullable; the null-valued properties
        /// below act as optional filters.
        /// </summary>
        public Guid ProcessGroupId { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public DateTime? DateCreationFrom { get; set; }
        public DateTime? DateCreationTo { get; set; }
        public Guid? GuidCreatorUser { get; set; }
        public Guid? GuidAssignedUser { get; set; }
        public int? CaseState { get; set; }
        public DateTime? DateSolutionFrom { get; set; }
        public DateTime? DateSolutionTo { get; set; }
        public bool? AddAdditionalData { get; set; }
        public Guid? ProcessId { get; set; }
    }

    public class ResultHeader
    {
        public string DisplayName { get; internal set; }
        public string Name { get; internal set; }
        public EDataType Type { get; internal set; }
    }

    /// <summary>
    /// One page of a case query: a total count, the paging values echoed back, column headers, and
    /// rows held as untyped object lists.
    /// </summary>
    public class LiveCaseQueryResult
    {
        public int TotalRecords { get; internal set; }
        public int Page { get; internal set; }
        public int PageSize { get; internal set; }
        public List<ResultHeader> Headers { get; internal set; }
        public List<List<object>> Rows { get; internal set; }
    }

    public class ResultCaseNumber
    {
        public string CaseNumber { get; internal set; }
        public int IdCase { get; internal set; }
        public string GuidProcess { get; internal set; }
    }

    public class ResultCurrentTask
    {
        public int IdCase { get; internal set; }
        public int IdWorkItem { get; internal set; }
        public string TaskName { get; internal set; }
        public string ColorState { get; internal set; }
    }

    public class LiveCasesExcel
    {
        public string FileName { get; internal set; }
        public Byte[] File { get; internal set; }
    }
}
