/*
 * Classes that match the legacy JSON array stored in dimensionFilters. ConvertOldAnalysisQuery
 * deserializes that array into them and maps each item onto the current dimension filters. Each
 * item holds a dimension definition, a type and a list of selected values.
 */
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Holds the deserialized array; the conversion replaces the starting empty list with the
    /// parsed one.
    /// </summary>
    internal class OldQueryDimensionFilter
    {
        private List<OldDimension> _oldFilters;

        public OldQueryDimensionFilter()
        {
            _oldFilters = new List<OldDimension>();
        }

        public List<OldDimension> OldFilters
        {
            get { return _oldFilters; }
            set { _oldFilters = value; }
        }
    }

    internal class OldDimension
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "dimension")]
        public OldDimensionDefinition DimensionDefinition { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// A missing "values" key leaves this empty list in place, so the conversion adds no values
        /// for that dimension.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "values")]
        public List<OldDimensionValues> Values { get; set; } = new List<OldDimensionValues>();
    }

    internal class OldDimensionValues
    {
        /// <summary>
        /// An id of 0 marks the empty-value choice; the conversion turns it into IncludeEmptyValues
        /// instead of a value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "path")]
        public string Path { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "needToExpand")]
        public bool NeedToExpand { get; set; }
    }

    internal class OldDimensionDefinition
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        /// <summary>
        /// When true, the conversion labels the dimension "user-defined" whatever its text is.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "isAdministrable")]
        public bool IsAdministrable { get; set; }
    }
}
