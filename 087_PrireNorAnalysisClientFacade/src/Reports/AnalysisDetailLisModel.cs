/*
 * Defines the JSON shape of a detail-list report: a table of headers and rows, where each row
 * holds its cells as object arrays so one cell can carry several values. Newtonsoft attributes fix
 * the JSON names, and the Excel writers reuse the same row and header types in memory to place and
 * fill cells.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class AnalysisDetailLisModel : IModel
    {
        public AnalysisDetailLisModel()
        {
            DetailsTable = new Table();
        }

        [JsonProperty(PropertyName = "detailsTable")]
        public Table DetailsTable { get; set; }
    }

    class Table
    {
        public Table()
        {
            Headers = new List<DetailListHeaders>();
            Rows = new List<DetailListRow>();
        }

        [JsonProperty(PropertyName = "headers")]
        public List<DetailListHeaders> Headers { get; set; }

        [JsonProperty(PropertyName = "rows")]
        public List<DetailListRow> Rows { get; set; }
    }

    class DetailListHeaders
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Ignore default handling drops the caption from the JSON when it is null; LocalizedName
        /// below behaves the same way.
        /// </summary>
        [JsonProperty(PropertyName = "caption", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Caption { get; set; }

        /// <summary>
        /// In Newtonsoft, JsonIgnore takes precedence over JsonProperty, so Order, Visible and
        /// TaskColumn stay out of the JSON; Order is the one-based column position the Excel writer
        /// uses to place a cell.
        /// </summary>
        [JsonIgnore]
        [JsonProperty(PropertyName = "order", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int Order { get; set; }

        [JsonIgnore]
        [JsonProperty(PropertyName = "visible", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool Visible { get; set; }

        [JsonProperty(PropertyName = "localizedName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string LocalizedName { get; set; }

        [JsonIgnore]
        [JsonProperty(PropertyName = "taskColumn")]
        public bool TaskColumn { get; set; }

        [JsonProperty(PropertyName = "dataType")]
        public string DataType { get; set; }
    }

    class DetailListRow
    {
        /// <summary>
        /// With a capacity, the row starts with that many cells, each a one-element array holding
        /// an empty string, so callers can replace a cell at any column index; capacity 3, for
        /// example, gives three blank cells at indexes 0 to 2. Capacity 0 gives an empty list.
        /// </summary>
        public DetailListRow(int capacity = 0)
        {
            if (capacity == 0)
            {
                Cells = new List<object[]>();
            }
            else
            {
                Cells = new List<object[]>(capacity);

                for (var i = 0; i < capacity; i++)
                {
                    var cell = new object[] { string.Empty };
                    Cells.Add(cell);
                }
            }
        }

        [JsonProperty(PropertyName = "cells")]
        public List<object[]> Cells { get; set; }

        [JsonIgnore]
        [JsonProperty(PropertyName = "caseId")]
        public int CaseId { get; set; }
    }

    class DetailListCell
    {
        [JsonProperty(PropertyName = "value")]
        public object Value { get; set; }
    }

    class TaskItem
    {
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "idWorkitem")]
        public string Id { get; set; }
    }
}
