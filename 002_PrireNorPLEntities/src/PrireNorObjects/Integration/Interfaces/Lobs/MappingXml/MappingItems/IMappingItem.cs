using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.MappingItems
{
    /// <summary>
    /// Object to manage the basic necessary data to define a mapping item for a PrireNor Mapping
    /// </summary>
    /// <remarks>
    /// Non implementation dependent operations
    /// </remarks>
    public interface IMappingItem
    {
        /// <summary>
        /// Read and write; nothing here rules out null or empty.
        /// </summary>
        string Value { get; set; }
    }
}
