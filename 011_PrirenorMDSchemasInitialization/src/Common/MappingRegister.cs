/*
 * Registers the Mapping kind through IRegister at version 0, with a Schema built on
 * Definitions.CommonMapping that has no tags or indexes.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization.Common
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
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // VirtualCollectionRegister passes the same Definitions.CommonMapping, so an edit
                // to that definition affects both kinds.
                return new Schema(Definitions.CommonMapping, tags, Indexes, Version, new I18NDefinition());
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }
}
