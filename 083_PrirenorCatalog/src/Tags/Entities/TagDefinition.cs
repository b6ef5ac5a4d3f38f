using System;
using Prirenor.Catalog.Tags.Interfaces;

namespace Prirenor.Catalog.Tags.Entities
{
    /// <summary>
    /// Base for every tag kind. Source holds the xpath that locates the value; subclasses decide
    /// how the raw text is turned into an IValue.
    /// </summary>
    public abstract class TagDefinition
    {

        public Guid Id { get; set; }
        public String Name { get; set; }
        public Objects ObjectType { get; set; }
        public String Source { get; set; }
        /// <summary>
        /// Stays null when no data type is set; several subclasses assign it directly in their
        /// constructors.
        /// </summary>
        public Type DataType { get; set; }
        public TagType Type { get; set; }

        /// <summary>
        /// Create a new tag definition
        /// <param name="id">Tag Id</param>
        /// <param name="name">Tag name</param>
        /// <param name="source">xpath to the value </param>
        /// <param name="type">Tag Type</param>
        /// </summary>
        public TagDefinition(Guid id, String name, String source, TagType type)
        {
            Id = id;
            Name = name;
            Source = source;
            Type = type;
        }

        /// <summary>
        /// Sets the CLR type from the index data type when one is given.
        /// </summary>
        public TagDefinition(Guid id, String name, String source, TagType type, IndexDataType dataType)
        {
            Id = id;
            Name = name;
            Source = source;
            Type = type;
            SetDataType(dataType);
        }

        /// <summary>
        /// set the data type
        /// </summary>
        /// <param name="dataType"></param>
        private void SetDataType(IndexDataType dataType)
        {
            // Only Numeric and String are mapped; any other value leaves DataType unchanged.
            if (dataType == IndexDataType.Numeric)
            {
                DataType = typeof(Double);
            }
            else if (dataType == IndexDataType.String)
            {
                DataType = typeof(String);
            }
        }

        /// <summary>
        /// Resolves a value based on the tag type, excepts are not supported
        /// </summary>
        /// <param name="value">Value to resolve</param>
        /// <returns></returns>
        public abstract IValue Resolve(string value);

    }
}
