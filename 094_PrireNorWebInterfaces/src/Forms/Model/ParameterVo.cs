using PrireNor.Defs;
using Prirenor.Interfaces.Templates.Model;
using System.Xml.Serialization;

namespace PrireNor.Web.Interfaces.Forms.Model
{
    /// <summary>
    /// One query-form attribute, used both as a filter and as a sort column.
    /// </summary>
    public class ParameterVo
    {
        /// <summary>
        /// Value used for filtering
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// Indicates whether this attribute is included in the filters
        /// </summary>
        public bool Included { get; set; }
        /// <summary>
        /// The xPath of the attribute
        /// </summary>
        public string Xpath { get; set; }
        /// <summary>
        /// Indicates how to use the value included (btweee, greater than, between,etc)
        /// </summary>
        public ComparisonType SearchType { get; set; }
        /// <summary>
        /// Order Direction "ASC" or "DESC"
        /// </summary>
        public OrderDirection OrderType { get; set; }
        /// <summary>
        /// Xpath of the value shown to the user, which may differ from Xpath used for filtering.
        /// </summary>
        public string DisplayXpath { get; set; }
        /// <summary>
        /// Specify if this attribute must be included in the filters
        /// </summary>
        public bool IncludeInCondition { get; set; }

        /// <summary>
        /// Together with IncludeInCondition, decides whether the attribute is part of the filter.
        /// </summary>
        public bool RequiredFilterData { get; set; }

        public EElementType ElementType { get; set; }

        public Prirenor.DA.Defs.EDataType ElementSubType { get; set; }

        public string DisplayHeader { get; set; }

        public string RenderId { get; set; }
    }
}
