using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    /// <summary>
    /// Represents an element of a data source
    /// </summary>
    public class DataSourceElement
    {
        /// <summary>
        /// Returns the element's type
        /// </summary>
        public DataSourceElementType ElementType { get; set; }

        /// <summary>
        /// Represents the field that holds the element's value
        /// </summary>
        public IDataSourceElementField Field { get; set; }

        /// <summary>
        /// Represents the elements connected to this element
        /// </summary>
        public List<DataSourceElement> PortToElements { get; set; }

        /// <summary>
        /// Represents the element connected from
        /// </summary>
        public DataSourceElement PortFromElement { get; set; }

        /// <summary>
        /// Represents the data source that the element belongs to
        /// </summary>
        public DataSource Parent { get; set; }

        /// <summary>
        /// Creates an element with an empty connection list and no field, parent or incoming
        /// connection; those stay null until set.
        /// </summary>
        public DataSourceElement()
        {
            // Starts with an empty list so callers can add connections without a null check.
            this.PortToElements = new List<DataSourceElement>();
        }
    }

    /// <summary>
    /// Represents a literal and its xpath
    /// </summary>
    public class DataSourceElementFieldLiteralXpath : IDataSourceElementField
    {
        /// <summary>
        /// Literal value
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Literal type
        /// </summary>
        public string ValueType { get; set; }
        /// <summary>
        /// Literal format
        /// </summary>
        public string ValueFormat { get; set; }

        /// <summary>
        /// Returns the field type
        /// </summary>
        public DataSourceElementType FieldType { get; set; }
    }

    /// <summary>
    /// Represents a field that has a Prirenor xpath, i.e. "“SDT1.Verified Address.Verified Address.11denominal11.Container.City_1”
    /// </summary>
    public class DataSourceElementFieldModelXpath : IDataSourceElementField
    {
        /// <summary>
        /// Represents the object with all the xpath references
        /// </summary>
        public PrirenorXpath PrirenorXpath { get; set; }

        /// <summary>
        /// Returns the field type
        /// </summary>
        public DataSourceElementType FieldType { get; set; }

        /// <summary>
        /// Creates a model xpath field whose xpath object already exists, so its properties can be
        /// set directly.
        /// </summary>
        public DataSourceElementFieldModelXpath()
        {
            // Prevents a null reference when Xpath or the entity ids are assigned right after
            // construction.
            this.PrirenorXpath = new PrirenorXpath();
        }
    }

    /// <summary>
    /// Holds a model xpath together with the ids of its context and related entities; both ids are
    /// Guid.Empty until set.
    /// </summary>
    public class PrirenorXpath
    {
        public string Xpath { get; set; }
        public Guid ContextEntity { get; set; }
        public Guid RelatedEntity { get; set; }
    }

    /// <summary>
    /// Describes an array value read from JSON: its xpaths, the range of items and the items found,
    /// keyed by integer index.
    /// </summary>
    internal class DataSourceJsonArrayValue : IDataSourceArrayValue
    {
        public List<String> ArrayJsonXpaths { get; set; }
        public int StartIndex { get; set; }
        public int Count { get; set; }
        public Dictionary<int, ArrayContainer> ArrayItems { get; set; }

        /// <summary>
        /// Starts with empty xpath and item collections and a start index of zero; Count is left at
        /// zero.
        /// </summary>
        public DataSourceJsonArrayValue()
        {
            this.ArrayJsonXpaths = new List<string>();
            this.StartIndex = 0;
            // Keys are integers, so adding the same index twice throws unless the indexer is used.
            this.ArrayItems = new Dictionary<int, ArrayContainer>();
        }
    }
}
