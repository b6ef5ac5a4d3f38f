/*
 * Holds one filtered page of entity template data and converts it into two row-set shapes. PagInf
 * supplies the paging totals that are serialized as computed properties. ConvertToRowSet groups
 * items into one Header per template id and makes one RowInfo per item. ConvertToRowSetEntity
 * keeps only the values whose key matches a HeaderAttribute. Both conversions, like serialization,
 * read PagInf, so it must be set first. ConvertToRowSetEntity also needs HeaderEntity to be
 * non-null.
 */
using PrireNor.Defs.QueryEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class CollectionsDataFiltered
    {
        [JsonProperty("entities")]
        public List<EntityTemplateData> CollectionsData { get; set; }
        public List<HeaderAttribute> HeaderEntity { get; set; }
        [JsonIgnore]
        public PaginationInf PagInf { get; set; }
        /// <summary>
        /// These private getters are serialized through JsonProperty. They read PagInf, so
        /// serializing while PagInf is null throws NullReferenceException.
        /// </summary>
        [JsonProperty("totalPages")]
        private int TotalPages { get { return PagInf.TotalPages; } }
        [JsonProperty("currentPage")]
        private int CurrentPage { get { return PagInf.ActualPage; } }
        [JsonProperty("totalRecords")]
        public int TotalRecords { get { return PagInf.TotalRecords; } }
        /// <summary>
        /// JsonIgnore takes precedence over JsonProperty, so MaxRecords, like Filters, is not
        /// written by this class. Both reach clients through the DataRowSet that ConvertToRowSet
        /// builds.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("maxRecords", NullValueHandling = NullValueHandling.Ignore)]
        public int MaxRecords { get; set; }
        [JsonIgnore]
        [JsonProperty("filters", NullValueHandling = NullValueHandling.Ignore)]
        public List<FilterVO> Filters { get; set; }

        public CollectionsDataFiltered()
        {

        }
        public CollectionsDataFiltered(List<EntityTemplateData> data, PaginationInf pagInf)
        {
            CollectionsData = data;
            PagInf = pagInf;
        }

        /// <summary>
        /// Walks CollectionsData once. For each item it derives a grouping key and records or
        /// updates the Header for that key, then adds a RowInfo whose values line up with that
        /// header's columns.
        /// </summary>
        public DataRowSet ConvertToRowSet()
        {
            var rowInfos = new List<RowInfo>();
            var headers = new Dictionary<System.Guid, Header>();

            foreach (var item in CollectionsData)
            {
                // GuidEntity is held as a string. The Guid constructor throws FormatException when
                // it is not a valid guid, and ArgumentNullException when it is null.
                var guidEntity = new System.Guid(item.GuidEntity);
                var templateId = item.Id;
                var columns = item.Data.Keys.ToList();
                // An item with no template id falls back to its entity guid as the key. For
                // example, Id = Guid.Empty with GuidEntity X gives a header and a row both keyed
                // X.
                if (templateId == System.Guid.Empty)
                {
                    templateId = guidEntity;
                }
                var header = new Header(templateId, columns, item.Timestamp);
                // The first item for a key sets the header. A later item replaces it only when the
                // stored header has no columns, so a template whose first row had empty Data takes
                // its columns from a later non-empty row.
                if (!headers.ContainsKey(templateId))
                {
                    headers.Add(templateId, header);
                }
                else
                {
                    // A Header's Id always equals its key here, so this search finds the same
                    // entry as the dictionary indexer.
                    var headerTmp = headers.Values.FirstOrDefault(r => r.Id == templateId);
                    if (headerTmp != null && !headerTmp.Columns.Any())
                    {
                        // Remove comes first because Dictionary.Add throws on a key that already
                        // exists.
                        headers.Remove(templateId);
                        headers.Add(templateId, header);
                    }
                }

                // Keys and Values of the same dictionary enumerate in matching order, so each
                // value sits at the index of its column name in the header.
                var row = item.Data.Values.ToList();
                System.Guid? guidFavorite = null;
                // The favorite guid arrives as a string and is parsed only when present. An
                // unparsable value throws FormatException.
                if (item.GuidFavorite != null)
                {
                    guidFavorite = new System.Guid(item.GuidFavorite);
                }
                rowInfos.Add(new RowInfo(templateId, row, item.SurrogateKey, item.GuidTemplate, item.IdCase, item.RadNumber, guidFavorite, item.IdWorkflow, guidEntity));
            }
            return new DataRowSet(headers.Values, rowInfos.AsEnumerable(), TotalPages, CurrentPage, TotalRecords, MaxRecords, Filters);
        }

        /// <summary>
        /// Builds a list of string rows, one per item. From each item it keeps only the entries
        /// whose key equals some HeaderAttribute's xpath or fieldValue. Values follow the item's
        /// Data order, not header order, and an item with no matching key still adds an empty row.
        /// </summary>
        public DataRowSetEnt ConvertToRowSetEntity()
        {
            var rows = new List<List<string>>();
            foreach (var item in CollectionsData)
            {
                var rowValues = new List<string>();
                foreach (var pair in item.Data)
                {
                    // This is a linear search per entry, so the cost grows with items × fields ×
                    // headers.
                    var herder = HeaderEntity.FirstOrDefault(p => p.xpath == pair.Key || p.fieldValue == pair.Key);
                    if (herder != null)
                    {
                        rowValues.Add(pair.Value);
                    }
                }
                rows.Add(rowValues);
            }
            // MaxRecords and Filters are not carried into this shape.
            return new DataRowSetEnt(HeaderEntity, rows, TotalPages, CurrentPage, TotalRecords);
        }
    }

    /// <summary>
    /// The lowercase property names are written to JSON as they are. Null strings and zero-valued
    /// ints are left out.
    /// </summary>
    public class HeaderAttribute
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string xpath { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string displayName { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string fieldValue { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int dataType { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int attributeType { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int MaxLength { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid? GuidAttribute { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid? RelatedEntity { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? MasterEntity { get; set; }
        public HeaderAttribute()
        {
        }
    }
}
