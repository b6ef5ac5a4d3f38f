/*
 * Defines the row-set shapes that CollectionsDataFiltered's conversions produce. DataRowSet pairs
 * Header column descriptions with RowInfo rows, paging totals and optional filters. DataRowSetEnt
 * is a lowercase-keyed variant that carries HeaderAttribute columns and plain value rows. Nearly
 * all properties have private setters filled once by the constructors. Header's descriptive fields
 * are the exception: they stay publicly settable.
 */
using PrireNor.Defs.QueryEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class DataRowSet
    {
        /// <summary>
        /// Holds one Header per grouping key. Each RowInfo's Id names the header whose Columns
        /// describe, in order, that row's Row values.
        /// </summary>
        public IEnumerable<Header> Cells { get; private set; }
        public IEnumerable<RowInfo> Rows { get; private set; }
        public int TotalPages { get; private set; }
        public int CurrentPage { get; private set; }
        public int TotalRecords { get; private set; }
        public int MaxRecords { get; private set; }
        /// <summary>
        /// Left out of the JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<FilterVO> Filters { get; private set; }

        public DataRowSet(IEnumerable<Header> cells, IEnumerable<RowInfo> rows, int totalPages, int currentPage, 
            int totalRecords, int maxRecords, List<FilterVO> filters)
        {
            Cells = cells;
            Rows = rows;
            Filters = filters;
            MaxRecords = maxRecords;
            TotalRecords = totalRecords;
            CurrentPage = currentPage;
            TotalPages = totalPages;
        }
    }

    public class DataRowSetEnt
    {
        /// <summary>
        /// Serialized under these exact names: "total" is the page count, "page" is the current
        /// page, and "records" is the record total.
        /// </summary>
        public IEnumerable<HeaderAttribute> header { get; private set; }
        public IEnumerable<object> row { get; private set; }
        public int total { get; private set; }
        public int page { get; private set; }
        public int records { get; private set; }

        /// <summary>
        /// The parameter names differ from the properties: totalPages goes to total, currentPage to
        /// page, and totalRecords to records.
        /// </summary>
        public DataRowSetEnt(IEnumerable<HeaderAttribute> cells, IEnumerable<object> rows, int totalPages, int currentPage, int totalRecords)
        {
            header = cells;
            row = rows;
            records = totalRecords;
            page = currentPage;
            total = totalPages;
        }
    }

    public class RowInfo
    {
        /// <summary>
        /// In ConvertToRowSet this is the template id, or the entity guid when the template id was
        /// empty, which matches a Header.Id.
        /// </summary>
        public Guid? Id { get; private set; }
        public IEnumerable<object> Row { get; private set; }
        public long SurrogateKey { get; private set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? GuidTemplate { get; private set; }
        /// <summary>
        /// GuidEntity is a non-nullable Guid, so it is always written whatever the null handling
        /// says.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid GuidEntity { get; private set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? GuidFavorite { get; private set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? IdCase { get; private set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string RadNumber { get; private set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? IdWorkflow { get; private set; }

        public RowInfo(Guid? id, IEnumerable<object> values, long surrogateKey, Guid? guidTemplate, int? idCase, string radNumber, 
            Guid? guidFavorite, int? idWorkflow, Guid guidEntity)
        {
            Id = id;
            Row = values;
            SurrogateKey = surrogateKey;
            GuidTemplate = guidTemplate;
            IdCase = idCase;
            GuidFavorite = guidFavorite;
            IdWorkflow = idWorkflow;
            GuidEntity = guidEntity;
            RadNumber = radNumber;
        }
    }

    /// <summary>
    /// Describes one column group, that is, the ordered column names shared by rows with the same
    /// Id.
    /// </summary>
    public class Header
    {
        public Guid Id { get; private set; }
        public IEnumerable<string> Columns { get; private set; }
        /// <summary>
        /// In ConvertToRowSet this comes from the item that supplied the kept header.
        /// </summary>
        public int Timestamp { get; private set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string DisplayName { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string FieldValue { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int DataType { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int AttributeType { get; set; }

        /// <summary>
        /// Only the id, columns and timestamp are set here. DisplayName, FieldValue and the type
        /// codes stay null or zero, and so stay out of the JSON, unless they are assigned later.
        /// </summary>
        public Header(Guid id, IEnumerable<string> columns, int timestamp)
        {
            Id = id;
            Columns = columns;
            Timestamp = timestamp;
        }
    }
}
