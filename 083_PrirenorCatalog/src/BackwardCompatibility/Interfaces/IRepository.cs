/*
 * Loads and registers a Schema per Objects type, and finds tag definitions within a type by name
 * or by Guid.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.Catalog.BackwardCompatibility.Interfaces
{
    public interface IRepository
    {
        Schema LoadSchema(Objects type);
        /// <summary>
        /// SortedList keeps the returned schemas ordered by their Objects key.
        /// </summary>
        SortedList<Objects, Schema> LoadAllSchemas();
        void RegisterSchema(Objects type, Schema def);
        TagDefinition LoadTagDefinitionByName(Objects type, string tagName);
        TagDefinition LoadTagDefinitionByGuid(Objects type, Guid id);
    }
}
