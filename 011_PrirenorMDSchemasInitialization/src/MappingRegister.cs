/*
 * Publicly registers the Mapping object type at version 0. Each Definition read returns a new
 * Schema with empty tag and index lists.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Schemas= Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    public class MappingRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.Mapping; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> indexes = new List<IndexDefinition>();

                // The first argument is an empty string, where several sibling registers pass a
                // Schemas.Definitions value.
                var schema = new Schema(string.Empty, tags, indexes, this.Version, new I18NDefinition());
                return schema;
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }

}
